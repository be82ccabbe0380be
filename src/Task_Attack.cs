/*
 * Starts the push input once and holds it for m_cParam.m_fFinishPushTime seconds. Finish then
 * stops the input, zeroes the axis and advances the parent composite. Reset ends a press that is
 * still in progress with the input action's Finish and clears the attack flag and state in the
 * params.
 */
using UnityEngine;

/// <summary>
/// 攻撃タスクのクラス
/// </summary>
public class Task_Attack : Task_Base
{
    /// <summary>
    /// ボタン離しまでの時間
    /// NPCではm_cParam.m_fFinishPushTime使います
    /// </summary>
    private float m_fFinishTime = 0.0f;

    /// <summary>
    /// 攻撃フラグ
    /// </summary>
    private bool m_bAttackFlag = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    public Task_Attack(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent)
        : base(ref cChara, ref cParam, ref cParent)
    { }

    /// <summary>
    /// 同期
    /// </summary>
    public override void Update()
    {
        //アドレスが一緒だったら自分の位置から向きを生成
        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;
        int nTargetX = BattleUtility.RoundToInt(m_cParam.m_vTargetPos.x);
        int nTargetY = BattleUtility.RoundToInt(m_cParam.m_vTargetPos.z);
        Vector3 vSubtract = GlobalParam.vZero;

        Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
        // When the NPC already stands on the target tile, the cube position is used as the aim
        // instead of the target position.
        if (nSelfX == nTargetX && nSelfY == nTargetY)
        {
            //目標値までのベクトル
            vSubtract = m_cParam.m_vCubePosition - vSelfPosition;
        }
        else
        {
            //目標値までのベクトル
            vSubtract = m_cParam.m_vTargetPos - vSelfPosition;
        }

        //正規化
        Vector3 vNormalize = vSubtract.normalized;
        m_cSelf.m_vAxis.x = vNormalize.x;
        m_cSelf.m_vAxis.y = vNormalize.z;

        m_cSelf.m_vAxis = m_cParam.m_vAxis;

        if(m_bAttackFlag == false)
        {
            m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Start(m_cSelf);
            // The hold time is latched when the press starts, so later changes to the param do not
            // affect this press.
            m_fFinishTime = m_cParam.m_fFinishPushTime;
            m_bAttackFlag = true;
        }

        m_fDeltaTime += GlobalParam.s_DeltaTime;

        // The comparison is strict, so a hold time of 0 ends on the first tick with a positive
        // delta.
        if (m_fDeltaTime > m_fFinishTime)
        {
            Finish();
        }

    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public override void Finish()
    {
        // Unlike Task_Base.Finish, this does not set m_bFinishFlag, so GetFinishFlag stays false
        // for this task.
        m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Stop(m_cSelf);
        m_cSelf.m_vAxis = GlobalParam.vZero2;
        m_bAttackFlag = false;
        m_cParentCom.CheckNextIndex();
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        if(m_bAttackFlag == true)
        {
            // Used only when Reset arrives mid-press, when Finish was never called to stop the
            // input.
            m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish(m_cSelf);
        }

        m_bAttackFlag = false;
        m_cParam.m_bAttackFlag = false;
        m_cParam.m_eAttackState = Com_Attack.ESTATE.eNONE;
        base.Reset();
    }
}
