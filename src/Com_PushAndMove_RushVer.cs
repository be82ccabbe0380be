/*
 * Runs a rush-mode enemy through three order nodes: move at 0, an attack sequence at 1 and a 2.0f
 * wait at 2. A small ESTATE flag keeps the push-position check from re-triggering while the attack
 * or wait is in progress. In eDEFAULT, reaching the push position zeroes the movement axis,
 * switches to the attack sequence and enters eWAIT. Otherwise the enemy keeps moving toward the
 * target position captured on the first Update. CheckNextIndex then goes attack, wait, back to
 * move, resetting the wait node each time so its timer starts over. SetBeforeRigorTime changes the
 * pause inside the attack sequence.
 */
using UnityEngine;

/// <summary>
/// キューブモードの敵が使用
/// ターゲットがキューブを押すまで相手へ移動
/// ラッシュモード専用
/// 専用ボタンは停止して押す
/// </summary>
public class Com_PushAndMove_RushVer : Com_Loop
{
    private enum EDEC_LIST
    {
        eNONE = -1,

        eMOVE_TO_FROM_CUBE, //押すブロックの場所に着いたか
        eMOVE_COMP,         //移動アニメションが終了したか
    }

    /// <summary>
    /// Values double as order-node indices, matching the AddTask/AddComposite order in the
    /// constructor.
    /// </summary>
    private enum EORDER_LIST
    {
        eNONE = -1,

        eMOVE,          //移動
        eATTACK,        //ためた後に強い押し出し
        eWAIT,
    }

    /// <summary>
    /// eWAIT blocks re-selection in CheckDecorator while the attack sequence or the trailing wait
    /// runs.
    /// </summary>
    private enum ESTATE
    {
        eNONE = -1,

        eDEFAULT,
        eWAIT,
    }

    private bool m_bInitFlag = false;
    private Vector3 m_vTargetPos = GlobalParam.vZero;
    /// <summary>
    /// Starts as eNONE but the constructor sets eDEFAULT; Reset also restores eDEFAULT.
    /// </summary>
    private ESTATE m_eState = ESTATE.eNONE;

    public Com_PushAndMove_RushVer(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
        : base(ref cChara, ref cParam, /*マクロを使用しない*/"ラッシュモード 移動しながらキューブ押す",ref cParent, ref cRoot, ref cInfo)
    {
        //親のポインタ入れとく
        Composite_Base cCom = this;

        //決定
        Dec_MoveToFormCobe cDec_MoveToFormCube = new Dec_MoveToFormCobe(ref cChara, ref cParam, ref cInfo);
        Dec_MoveComplete cDec_MoveComp = new Dec_MoveComplete(ref cChara, ref cParam, ref cInfo);

        Dec_None cDec_None = new Dec_None(ref cChara, ref cParam, ref cInfo);

        //移動

        Task_Move cMove = new Task_Move(ref cChara, ref cParam, ref cCom);
        Task_Wait cTask_Wait = new Task_Wait(ref cChara, ref cParam, ref cCom, 2.0f);

        //**************
        //攻撃シーケンス
        Composite_Base cCom_Attack_Sequence = new Com_Sequence(ref cChara, ref cParam, "AttackSequence", ref cCom, ref cRoot, ref cInfo);

        //サービス
        Service_Base cSer_ResetAxis = new Ser_ResetAxis(ref cChara, ref cParam, ref cCom_Attack_Sequence, ref cInfo, 0.0f);

        Task_Attack cAttack = new Task_Attack(ref cChara, ref cParam, ref cCom_Attack_Sequence);
        Task_PlayChargeMortion cTask_Anm = new Task_PlayChargeMortion(ref cChara, ref cParam, ref cCom_Attack_Sequence);
        Task_StopChargeMotion cTask_AfterAnm = new Task_StopChargeMotion(ref cChara, ref cParam, ref cCom_Attack_Sequence);
        // Attack sequence task index 1; SetBeforeRigorTime finds this wait by that index.
        Task_Wait cTask_AfterAnm_Wait = new Task_Wait(ref cChara, ref cParam, ref cCom_Attack_Sequence, 1.5f);



        cCom_Attack_Sequence.AddService(cSer_ResetAxis);
        // Task order inside the sequence: 0 start charge animation, 1 wait 1.5f, 2 stop charge, 3
        // attack.
        cCom_Attack_Sequence.AddTask(cTask_Anm);

        //最後の押し出し
        
        cCom_Attack_Sequence.AddTask(cTask_AfterAnm_Wait);
        cCom_Attack_Sequence.AddTask(cTask_AfterAnm);
        cCom_Attack_Sequence.AddTask(cAttack);

        cTask_Anm.SetDec(cDec_None);
        cTask_AfterAnm.SetDec(cDec_None);
        cAttack.SetDec(cDec_None);


        cMove.SetDec(cDec_None);

        AddDecorator(cDec_MoveToFormCube);
        AddDecorator(cDec_MoveComp);

        // Order-node indices: 0 move, 1 attack sequence, 2 wait, matching EORDER_LIST.
        AddTask(cMove);
        AddComposite(cCom_Attack_Sequence);
        AddTask(cTask_Wait);

        m_eState = ESTATE.eDEFAULT;
    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.ePUSH_AND_MOVE_RUSH_VER;
    }

    public override bool CheckDecorator()
    {
        switch (m_eState)
        {

            //通常時
            case ESTATE.eDEFAULT:

                if (m_listDecorators[(int)EDEC_LIST.eMOVE_TO_FROM_CUBE].CheckIsSuccess())
                {
                    // Arrived: stop movement input and lock into eWAIT so later ticks do not
                    // re-select until CheckNextIndex releases it.
                    m_nCurrentIndex   = (int)EORDER_LIST.eATTACK;
                    m_eState          = ESTATE.eWAIT;

                    m_cSelf.m_vAxis.x = 0;  //移動軸リセット
                    m_cSelf.m_vAxis.y = 0;

                }
                else
                {
                    // Not yet at the push position: keep moving and restore the captured
                    // destination into the shared parameter.
                    m_nCurrentIndex = (int)EORDER_LIST.eMOVE;

                    //プレイヤーをはじき終えたので移動先をポインタに記録
                    m_cParam.m_vTargetPos = m_vTargetPos;
                }

                break;


            //*********アニメション中
            case ESTATE.eWAIT:

                // No selection while waiting; only the move-completion check below still applies.
                break;
        }


        //押し終わったか？
        if (!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
        {
            // Returning false reports failure even if an index was chosen above.
            return false;
        }

        return true;
    }

    public override bool CheckNextIndex()
    {
        //押し出しから待機
        if(m_nCurrentIndex == (int)EORDER_LIST.eATTACK)
        {
            // Clears the axis again as the attack finishes so the enemy stays still during the
            // trailing wait.
            m_cSelf.m_vAxis.x = 0;  //移動軸リセット
            m_cSelf.m_vAxis.y = 0;
            m_eState = ESTATE.eWAIT;
            m_nCurrentIndex = (int)EORDER_LIST.eWAIT;


        }

        //待機から押し出しに戻す(初期に戻す)
        else if (m_nCurrentIndex == (int)EORDER_LIST.eWAIT)
        {
            // Back to the start: eDEFAULT lets CheckDecorator choose between move and attack
            // again.
            m_eState          = ESTATE.eDEFAULT;
            m_nCurrentIndex   = (int)EORDER_LIST.eMOVE;

            //使ったらリセット
            m_lstOrderNodeList[(int)EORDER_LIST.eWAIT].Reset();

        }

        // From the move slot nothing changes here; CheckDecorator alone moves the index off move.
        return true;
    }


    public override void Update()
    {
        base.Update();

        if (!m_bInitFlag)
        {
            m_bInitFlag = true;
            m_vTargetPos = m_cParam.m_vTargetPos;
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_eState = ESTATE.eDEFAULT;
        m_bInitFlag = false;
    }

    /// <summary>
    /// 移動したあと立ち止まる時間を変更する
    /// </summary>
    /// <param name="fTime"></param>
    public void SetBeforeRigorTime(float fTime)
    {
        //押し出しシーケンスを探す
        Task_Wait wait = m_listComposites[0].m_listTasks[(int)EORDER_LIST.eATTACK] as Task_Wait;

        if (wait != null)
        {
            wait.SetWaitTime(fTime);
        }
    }


}//public class Com_PushAndMove_RushVer : Com_Loop
