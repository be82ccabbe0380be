using UnityEngine;

/// <summary>
/// 移動しない攻撃をするタスクのクラス
/// </summary>
public class Task_Attack_NotMove : Task_Base
{
    /// <summary>
    /// 攻撃フラグ
    /// </summary>
    bool m_bAttackFlag = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    public Task_Attack_NotMove(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent)
        : base(ref cChara, ref cParam, ref cParent)
    { }

    /// <summary>
    /// 同期
    /// </summary>
    public override void Update()
    {
        // This is a two-frame press: the first Update starts the push, and the next one stops it
        // and finishes.
        if (m_bAttackFlag == false)
        {
            m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Start(m_cSelf);
            m_bAttackFlag = true;
        }
        else
        {
            m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Stop(m_cSelf);
            Finish();
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public override void Finish()
    {
        m_cParentCom.CheckNextIndex();
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        // Finish leaves m_bAttackFlag set. Only this Reset sends the task back to the start step.
        m_bAttackFlag = false;
    }
}
