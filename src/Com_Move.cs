/*
 * Selector that runs the one movement child picked from the move state in NPC_Param. The inherited
 * Com_Selector.Update runs the services and the decorator check before calling the UpdateList
 * defined here.
 */
using SelroZa;

public class Com_Move : Com_Selector
{
    //---------------------------------------------------
    // 移動ステートの列挙体
    //---------------------------------------------------
    public enum ESTATE
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Values 0 to 9 are positions in m_lstOrderNodeList, so the ten movement children must be
        /// added in this order.
        /// </summary>
        eDEFAULT,
        eCUBE_MOVE,
        eALLY_AREA_MOVE,
        eENEMY_AREA_MOVE,
        eDEFENCE_ALLY_AREA,
        eESCAPE,
        ePUSH_AND_MOVE,
        eARROW_MOVE,
        ePUSH_AND_MOVE_RUSH_VER,
        ePLAYER_ESCAPE_RUSH_VER,
    }

    public Com_Move(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
        base(ref cChara, ref cParam, "Move", ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：タイプ
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eMOVE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：移動ステートに応じたノードを実行
    //--------------------------------------------------------------
    public override void UpdateList()
    {
        // With the move state at eNONE no child runs on this pass.
        if (m_cParam.m_eMoveState != ESTATE.eNONE)
        {
            m_lstOrderNodeList[(int)m_cParam.m_eMoveState].Update();
        }
    }
}
