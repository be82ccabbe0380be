/*
 * Steers a cube-mode enemy between two task slots, attack at 0 and move at 1, driven by two
 * decorators registered in EDEC_LIST order. Each tick CheckDecorator picks attack when the
 * "reached the push position" check succeeds, and otherwise picks move. When it picks move, it
 * writes the target position captured on the first Update back into m_cParam. After an attack,
 * CheckNextIndex always falls through to move. Reset clears the capture flag so the next run
 * captures m_cParam.m_vTargetPos afresh.
 */
using UnityEngine;


/// <summary>
/// キューブモードの敵が使用
/// ターゲットがキューブを押すまで相手へ移動
/// ターゲットがキューブを押した後は一回だけキューブの背面に移動
/// </summary>
public class Com_PushAndMove : Com_Loop
{
    private enum EDEC_LIST
    {
        eNONE = -1,

        eMOVE_TO_FROM_CUBE, //押すブロックの場所に着いたか
        eMOVE_COMP,         //移動アニメションが終了したか
    }

    private enum ETASK_LIST
    {
        eNONE = -1,

        eATTACK,
        eMOVE,
    }

    /// <summary>
    /// Set on the first Update after construction or Reset; guards the single capture of the target
    /// position.
    /// </summary>
    private bool m_bInitFlag = false;
    /// <summary>
    /// Copy of m_cParam.m_vTargetPos taken once per run, so other nodes may overwrite the shared
    /// value and this class can restore it.
    /// </summary>
    private Vector3 m_vTargetPos = GlobalParam.vZero;

    public Com_PushAndMove(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
        : base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
        //親のポインタ入れとく
        Composite_Base cCom = this;

        //決定
        Dec_MoveToFormCobe cDec_MoveToFormCube = new Dec_MoveToFormCobe(ref cChara, ref cParam, ref cInfo);
        Dec_MoveComplete cDec_MoveComp = new Dec_MoveComplete(ref cChara, ref cParam, ref cInfo);

        Dec_None cDec_None = new Dec_None(ref cChara, ref cParam, ref cInfo);

        //攻撃
        Task_Attack cAttack = new Task_Attack(ref cChara, ref cParam, ref cCom);
        cAttack.SetDec(cDec_None);
        //移動
        Task_Move cMove = new Task_Move(ref cChara, ref cParam, ref cCom);
        cMove.SetDec(cDec_None);


        // Index 0 is the push-position check and index 1 the move-completion check, matching
        // EDEC_LIST.
        AddDecorator(cDec_MoveToFormCube);
        AddDecorator(cDec_MoveComp);

        // Order-node indices: 0 attack, 1 move. CheckDecorator and CheckNextIndex use these
        // literal values.
        AddTask(cAttack);
        AddTask(cMove);
    }

    public override ECOM_TYPE GetComType()
    {
        // GetComposite looks composites up by this value, so this class is found as eSEND_POINT.
        return ECOM_TYPE.eSEND_POINT;
    }

    public override bool CheckDecorator()
    {
        if (m_listDecorators[(int)EDEC_LIST.eMOVE_TO_FROM_CUBE].CheckIsSuccess())
        {
            m_nCurrentIndex = 0;
        }
        else
        {
            // Not at the push position: move, and restore the captured destination so Task_Move
            // heads back toward it.
            m_nCurrentIndex = 1;
            //プレイヤーをはじき終えたので移動先をポインタに記録
            m_cParam.m_vTargetPos = m_vTargetPos;
        }

        //押し終わったか？
        if(!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
        {
            // The index chosen above stays set even when this returns false.
            return false;
        }

        return true;
    }

    public override bool CheckNextIndex()
    {
        if(m_nCurrentIndex == 0)
        {
            // Once the attack node has advanced, go to move; from move the index stays at 1.
            m_nCurrentIndex = 1;
        }

        return true;
    }

    public override void Update()
    {
        base.Update();

        // The capture runs after base.Update, so it records m_cParam.m_vTargetPos as it stands
        // after this composite's first tick.
        if(!m_bInitFlag)
        {
            m_bInitFlag = true;
            m_vTargetPos = m_cParam.m_vTargetPos;
        }
    }

    public override void Reset()
    {
        base.Reset();
        m_bInitFlag = false;
    }

}//public class Com_PushAndMove : Com_Loop
