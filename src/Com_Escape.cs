/*
 * Looping node that makes an NPC flee, pushes a cube whenever the cube decorator succeeds, and
 * then returns to fleeing. CheckDecorator can switch the child to the push task. It fails the node
 * when the goal decorator reports failure. CheckNextIndex keeps the flee child running by
 * reporting false while it is current, and sends any other child back to fleeing.
 */
using SelroZa;

public class Com_Escape : Com_Loop
{
    //---------------------------------------------------
    // Decoratorの格納用列挙体
    //---------------------------------------------------
    private enum EDEC_LIST
    {
        eNONE = -1,//無効値

        /// <summary>
        /// eNONE is -1, so these values index m_listDecorators from 0, in this order.
        /// </summary>
        eCHECK_CUBE,//キューブを確認
        eGOAL,//到着したかどうか
        eCHECK_AROUND_SPEED_ITEM,//周囲のスピードアイテムを確認
    }

    //---------------------------------------------------
    // ステートの列挙体
    //---------------------------------------------------
    private enum ESTATE
    {
        eNONE = -1,//無効値

        eESCAPE,//逃げる
        eCUBE_PUSH,//キューブを押す
    }

    //---------------------------------------------------
    // タスクリスト列挙体
    //---------------------------------------------------
    private enum ETASK_LIST
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Positions in m_lstOrderNodeList: flee is 0, cube push is 1, item skip is 2.
        /// </summary>
        eESCAPE,//逃げる
        eCUBE_PUSH,//キューブを押す
        eSKIP_ITEM,//アイテムを飛ばす
    }

    private Service_Base m_cEscapePoint;
    private ESTATE m_eState = ESTATE.eNONE;

    public Com_Escape(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
        base(ref cChara, ref cParam, "Escape", ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：タイプ
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eESCAPE;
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
    // 戻り値：デコレイターの成否
    // 関　数：デコレイター処理
    //--------------------------------------------------------------
    public override bool CheckDecorator()
    {
        //キューブがあれば押す
        if (m_listDecorators[(int)EDEC_LIST.eCHECK_CUBE].CheckIsSuccess())
        {
            // The push child is selected before the goal test, so it stays selected even on a pass
            // where the node then fails.
            m_nCurrentIndex = (int)ETASK_LIST.eCUBE_PUSH;
        }

        if (!m_listDecorators[(int)EDEC_LIST.eGOAL].CheckIsSuccess())
        {
            return false;
        }

        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：そのノードごとの処理終了条件を満たしているかチェック
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        switch (m_nCurrentIndex)
        {
            case (int)ETASK_LIST.eESCAPE:
                // Reporting false while fleeing keeps the index on the flee child.
                return false;
            case (int)ETASK_LIST.eCUBE_PUSH:
                m_nCurrentIndex = (int)ETASK_LIST.eESCAPE;
                return true;
            default:
                // Any other index, including eSKIP_ITEM, goes back to fleeing and reports true.
                m_nCurrentIndex = (int)ETASK_LIST.eESCAPE;
                return true;
        }
    }
}
