/*
 * Selector that runs exactly one attack child on each Update, chosen by the attack state held in
 * the shared NPC_Param.
 */
using SelroZa;

public class Com_Attack : Com_Selector
{
    //---------------------------------------------------
    // 攻撃ステートの列挙体
    //---------------------------------------------------
    public enum ESTATE
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Values 0 to 3 are positions in m_lstOrderNodeList, so the attack children must be added
        /// in this order.
        /// </summary>
        eNORMAL_ATTACK,//通常攻撃
        eCREATE_ATTACK,//キューブ生成して攻撃
        ePETIT_ATTACK,//プチ攻撃
        eATTACK_RUSH,//ラッシュ攻撃
    }

    public Com_Attack(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo, string strName = "Attack") :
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
        return ECOM_TYPE.eATTACK;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        // Services run before the decorator check. A failed check resets the whole tree from the
        // root and skips the child for this frame.
        UpdateService();

        if (!CheckDecorator())
        {
            m_cRootConposite.ResetComposite();
            return;
        }

        //攻撃ステートに応じたノードを実行
        if (m_cParam.m_eAttackState != ESTATE.eNONE)
        {
            // The state value is used directly as the list position; with eNONE no child runs,
            // though the services and decorator check above have already run.
            m_lstOrderNodeList[(int)m_cParam.m_eAttackState].Update();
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
