/*
 * Loop composite that, once started, moves toward a target and attacks a cube on the way. It
 * switches to a normal state when movement is done, then attacks nearby opponents and waits.
 * CheckDecorator and CheckNextIndex read m_listDecorators and m_lstOrderNodeList by the EDEC_LIST
 * and EORDER_LIST values. The constructor registers none, so those lists need entries in that
 * order before the first tick. The first Update captures the target and enters eMOVE_TO_GOAL_POS;
 * Reset returns everything to eNONE.
 */
using UnityEngine;

/// <summary>
/// 敵　障害物があった時　XZどちらか一つに動きを制限
/// ターゲットからの距離を求める
/// 離れる方に制限
/// </summary>
public class Com_Whale : Com_Loop
{
    public enum ESTATE
    {
        eNONE = -1,

        eMOVE_TO_GOAL_POS,   //目標座標まで移動中
        eNORMAL,             //通常
    }

    /// <summary>
    /// 決定
    /// </summary>
    private enum EDEC_LIST
    {
        /// <summary>
        /// Indices into m_listDecorators; the list must be filled in exactly this order.
        /// </summary>
        eMOVE_COMP = 0,
        eMOVE_TO_CUBE,      //キューブへの移動
        eCHECK_ENEMY,       //敵
        eIS_WHALE,          //障害物
    }

    private enum EORDER_LIST
    {
        /// <summary>
        /// Indices into m_lstOrderNodeList: 0 move, 1 attack, 2 player attack, 3 wait.
        /// </summary>
        eMOVE = 0,
        eATTACK,            //攻撃
        ePLAYER_ATTACK,     //敵攻撃
        eWAIT,              //待機
    }


    private bool m_bInitFlag        = false;
    private Vector3 m_vTargetPos    = GlobalParam.vZero;
    /// <summary>
    /// eNONE until the first Update, so CheckDecorator falls through and returns true on the very
    /// first tick.
    /// </summary>
    private ESTATE m_eState         = ESTATE.eNONE;

    public Com_Whale(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eWHALE;
    }

    public override void Update()
    {
        base.Update();

        // Initialises after base.Update, so state and target take effect from the second tick.
        if(!m_bInitFlag)
        {
            m_eState    = ESTATE.eMOVE_TO_GOAL_POS;
            m_vTargetPos = m_cParam.m_vTargetPos;
            m_bInitFlag = true;
        }

    }

    /// <summary>
    /// 決定チェック
    /// </summary>
    public override bool CheckDecorator()
    {

        switch (m_eState)
        {

            case ESTATE.eMOVE_TO_GOAL_POS:
                //キューブへの移動判定
                if(m_listDecorators[(int)EDEC_LIST.eMOVE_TO_CUBE].CheckIsSuccess())
                {
                    // Returns before the target restore below, so during a cube attack the shared
                    // target position keeps whatever another node wrote.
                    m_nCurrentIndex = (int)EORDER_LIST.eATTACK;

                    return true;
                }

                //移動完了判定
                else if(!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
                {
                    // Movement check failed: switch permanently, until Reset, to the normal state
                    // and wait.
                    m_eState = ESTATE.eNORMAL;
                    m_nCurrentIndex = (int)EORDER_LIST.eWAIT;
                }

                // Restores the target captured on the first Update for the move node.
                m_cParam.m_vTargetPos = m_vTargetPos;

                break;

            case ESTATE.eNORMAL:
                //プレイヤーが近くにいて攻撃可能
                if(m_listDecorators[(int)EDEC_LIST.eCHECK_ENEMY].CheckIsSuccess())
                {
                    // No return here: the obstacle check below still runs and can turn the tick
                    // into a failure.
                    m_nCurrentIndex = (int)EORDER_LIST.ePLAYER_ATTACK;
                }

                //障害物が前方にある
                if(!m_listDecorators[(int)EDEC_LIST.eIS_WHALE].CheckIsSuccess())
                {
                    // A failed obstacle check makes the whole tick fail.
                    return false;
                }
                break;
        }

        return true;
    }

    public override bool CheckNextIndex()
    {
        switch (m_eState)
        {

            case ESTATE.eMOVE_TO_GOAL_POS:

                // After a cube attack, resume moving; other indices are left unchanged.
                if(m_nCurrentIndex == (int)EORDER_LIST.eATTACK)
                {
                    m_nCurrentIndex = (int)EORDER_LIST.eMOVE;
                }

                break;


            case ESTATE.eNORMAL:

                // After attacking a player, go to the wait slot; from wait the index stays until
                // CheckDecorator changes it.
                if (m_nCurrentIndex == (int)EORDER_LIST.ePLAYER_ATTACK)
                {
                    m_nCurrentIndex = (int)EORDER_LIST.eWAIT;
                }

                break;
        }

        return true;
    }

    public override void Reset()
    {
        base.Reset();

        m_vTargetPos    = GlobalParam.vZero;
        m_eState        = ESTATE.eNONE;
        m_bInitFlag     = false;
    }

    public override bool IsMoveStopTimeChange()
    {
        // True only while waiting in the normal state; every other combination reports false.
        if(m_eState == ESTATE.eNORMAL && m_nCurrentIndex == (int)EORDER_LIST.eWAIT)
        {
            return true;
        }

        return false;
    }

}//class Com_Whale : Com_Loop
