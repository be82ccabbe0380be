/*
 * Selector whose single active child is picked from the dodge state in NPC_Param. The inherited
 * Com_Selector.Update runs the services and the decorator check, then calls the UpdateList defined
 * here.
 */
using SelroZa;

public class Com_Dodge : Com_Selector
{
    //---------------------------------------------------
    // 回避ステートの列挙体
    //---------------------------------------------------
    public enum ESTATE
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Values 0 to 2 index m_lstOrderNodeList, so the dodge children must be added in this
        /// order.
        /// </summary>
        eESCAPE_ONLY,//逃げるだけ
        eCUBE_CRUSH,//キューブを壊す
        eBEHIND_ESCAPE,//後ろへ逃げる
    }

    public Com_Dodge(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
        base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：タイプ
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eDODGE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        // Com_Selector.Update reaches UpdateList only after CheckDecorator passes; a failure
        // resets the tree from the root instead.
        base.Update();
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：回避ステートに応じたノードを実行
    //--------------------------------------------------------------
    public override void UpdateList()
    {
        // When the dodge state is eNONE no child runs and, unlike Com_Exception, the root is left
        // alone.
        if (m_cParam.m_eDodgeState != ESTATE.eNONE)
        {
            m_lstOrderNodeList[(int)m_cParam.m_eDodgeState].Update();
        }
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：リセット処理
    //--------------------------------------------------------------
    public override void Reset()
    {
        base.Reset();
    }
}
