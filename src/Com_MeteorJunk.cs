/*
 * Looping node that moves to a cube and attacks it. It keeps the first target position it saw in
 * NPC_Param and writes that position back whenever the move check passes or the loop wraps. Update
 * captures the position after the first base.Update. CheckDecorator switches to the attack child
 * as soon as the move-to-cube decorator succeeds. CheckNextIndex steps through the two children
 * and restores the target on each wrap.
 */
using UnityEngine;
using SelroZa;

public class Com_MeteorJunk : Com_Loop
{
    //---------------------------------------------------
    // Decoratorの格納用列挙体
    //---------------------------------------------------
    private enum DEC_LIST
    {
        /// <summary>
        /// There is no eNONE here, so eMOVE_COMP is index 0 and eMOVE_TO_CUBE is index 1 in
        /// m_listDecorators.
        /// </summary>
        eMOVE_COMP,//移動完了したかどうか
        eMOVE_TO_CUBE,//キューブへ移動したかどうか
    }

    //---------------------------------------------------
    // タスクリスト列挙体
    //---------------------------------------------------
    private enum TASK_LIST
    {
        eMOVE,//移動
        eATTACK,//攻撃
    }

    private bool m_bInitFlag = false;
    /// <summary>
    /// Copy of m_cParam.m_vTargetPos taken on the first Update; it is used to put the shared target
    /// back.
    /// </summary>
    private Vector3 m_vTargetPos = GlobalParam.vZero;

    public Com_MeteorJunk(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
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
        return ECOM_TYPE.eMETEOR;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        base.Update();

        //最初の目標位置を保持
        if (!m_bInitFlag)
        {
            // The copy is taken after base.Update has run once, so it holds whatever the target
            // was at the end of that first pass.
            m_vTargetPos = m_cParam.m_vTargetPos;
            m_bInitFlag = true;
        }
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：デコレイターの成否
    // 関　数：デコレイター処理
    //--------------------------------------------------------------
    public override bool CheckDecorator()
    {
        if (m_listDecorators[(int)DEC_LIST.eMOVE_TO_CUBE].CheckIsSuccess())
        {
            // Reaching the cube takes priority: the attack child is chosen and the move check is
            // skipped.
            m_nCurrentIndex = (int)TASK_LIST.eATTACK;
            return true;
        }

        if (!m_listDecorators[(int)DEC_LIST.eMOVE_COMP].CheckIsSuccess())
        {
            return false;
        }

        // Every passing check restores the first target position in the shared parameters.
        m_cParam.m_vTargetPos = m_vTargetPos;
        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：次のノードへ進め、最後なら先頭に戻す
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        // Unlike Com_Loop, this advances the index itself. With two children, 0 becomes 1, and 1
        // becomes 2, which equals the count, so it wraps to 0 and the target is restored.
        m_nCurrentIndex++;
        if (m_nCurrentIndex == m_lstOrderNodeList.Count)
        {
            m_nCurrentIndex = 0;
            m_cParam.m_vTargetPos = m_vTargetPos;
        }

        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：リセット処理
    //--------------------------------------------------------------
    public override void Reset()
    {
        base.Reset();
        m_vTargetPos = GlobalParam.vZero;
        // Clearing the flag makes the next Update capture the target again.
        m_bInitFlag = false;
    }
}
