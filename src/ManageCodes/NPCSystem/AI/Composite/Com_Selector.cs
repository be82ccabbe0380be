/*
 * Behaviour-tree selector. Each Update runs the node's services, checks its decorators and, on
 * success, hands over to UpdateList. Com_Move, Com_Dodge and Com_Exception override UpdateList to
 * run the one child picked from a state in NPC_Param.
 */
using UnityEngine;
using SelroZa;

public class Com_Selector : Composite_Base
{
    //--------------------------------------------------------------
    // 引　数： 移動先座標、移動キャラクター、NPCキャラクター状態管理クラス
    //          親Nodeクラス、行動パターン情報マスター
    //
    // 戻り値： なし
    // 関　数： 生成処理
    //--------------------------------------------------------------
    public Com_Selector(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) : 
        base(ref cChara, ref cParam, strName , ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eSELECTIOR;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：  更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        // Services run first, before any decorator is checked.
        UpdateService();

        if (!CheckDecorator())
        {
            // A failed check resets the whole tree from the root rather than just this node, and
            // no child runs this frame.
            m_cRootConposite.ResetComposite();
            return;
        }

        UpdateList();
    }
}
