/*
 * Base for looping composites: once the current child index reaches the last child, it is set back
 * to the first, so the children repeat.
 */
using SelroZa;

public class Com_Loop : Composite_Base
{
    public Com_Loop(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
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
        return ECOM_TYPE.eLOOP;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        base.Update();
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：最後のノードなら先頭に戻す
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        // Only the wrap happens here. With three children, index 2 becomes 0 while indexes 0 and 1
        // are left unchanged, and the result is true either way.
        if (m_nCurrentIndex == m_lstOrderNodeList.Count - 1)
        {
            m_nCurrentIndex = 0;
        }

        return true;
    }
}
