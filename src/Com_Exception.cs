/*
 * Selector for exceptional situations. It runs the child picked from the exception state in
 * NPC_Param, and resets the whole tree from the root when no exception is set.
 */
using SelroZa;

public class Com_Exception : Com_Selector
{
    //---------------------------------------------------
    // 例外ステートの列挙体
    //---------------------------------------------------
    public enum ESTATE
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Values 0 to 3 are positions in m_lstOrderNodeList, so the children must be added in this
        /// order.
        /// </summary>
        eJUNK_METEOR,//隕石
        eWHALE_POS,//クジラの位置
        eDODGE,//回避
        ePUSH_CHARA,//キャラクターを押す
    }

    public Com_Exception(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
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
        return ECOM_TYPE.eEXCEPTION;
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
    // 戻り値：なし
    // 関　数：例外ステートに応じたノードを実行
    //          ステートが無ければルートをリセット
    //--------------------------------------------------------------
    public override void UpdateList()
    {
        if (m_cParam.m_eExceptionState != ESTATE.eNONE)
        {
            m_lstOrderNodeList[(int)m_cParam.m_eExceptionState].Update();
        }
        else
        {
            // With no exception state the whole tree is reset from the root instead of running a
            // child.
            m_cRootConposite.ResetComposite();
        }
    }
}
