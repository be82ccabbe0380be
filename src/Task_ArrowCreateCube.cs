/*
 * Turns the NPC toward the first arrow in m_lstArrows and stops its movement on the first tick. It
 * then starts input action 6 once every m_fWaitTime seconds, m_nGimmickCount times in total,
 * before finishing. If the NPC is in any of the four attack states on the first tick, it finishes
 * at once instead. Reset clears the counts and empties the arrow list, so the list must hold an
 * arrow again before the next run.
 */
using UnityEngine;

/// <summary>
/// 矢印キューブ作成タスククラス
/// </summary>
public class Task_ArrowCreateCube : Task_Base
{
    /// <summary>
    /// キューブを何個生成するか
    /// </summary>
    private int m_nCreateCount = 0;

    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_bInitFlag = false;

    /// <summary>
    /// 生成キューブ待機タイム
    /// </summary>
    private float m_fWaitTime = 0.5f;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    public Task_ArrowCreateCube(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent)
        : base(ref cChara, ref cParam, ref cParent)
    {
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public override void Update()
    {
        if(m_bInitFlag == false)
        {
            //自分自身の座標
            Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
            //目的地の座標
            Vector3 vTargetPosition = m_cParam.m_lstArrows[0].GetSelfTrans().localPosition;
            //目標値までのベクトル
            Vector3 vSubtract = vTargetPosition - vSelfPosition;
            //正規化
            Vector3 vNormalize = vSubtract.normalized;
            // そのベクトルの向きを方向列挙定数に製
            EMOVE_DIRECTION eMoveDirec = EMOVE_DIRECTION.eNONE;
            CharacterUtil.GetDirection(ref vNormalize, ref eMoveDirec);
            m_cSelf.m_eDirection = eMoveDirec;

            m_cSelf.m_vAxis.x = 0.0f;
            m_cSelf.m_vAxis.y = 0.0f;

            m_bInitFlag = true;

            // The count is copied once at init. For example, 3 gives three presses, each after
            // more than 0.5 s of accumulated time, and Finish on the tick after the third press.
            m_nCreateCount = m_cParam.m_nGimmickCount;

            if(m_cSelf.m_eState == global::ECHARA_ANIM_TYPE.eATTACK || m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE ||
                m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN || m_cSelf.m_eState == global::ECHARA_ANIM_TYPE.eATTACK_RUN)
            {
                // An NPC that is already attacking ends the task before any cube is created.
                Finish();
            }
        }
        else
        {
            // A count of zero finishes on the tick after init without pressing anything.
            if(m_nCreateCount <= 0)
            {
                //終了
                Finish();
            }
            else
            {
                //キューブ生成処理
                m_fDeltaTime += GlobalParam.s_DeltaTime;
                // The comparison is strict and the timer restarts from zero after each press, so
                // presses are spaced slightly more than m_fWaitTime apart.
                if(m_fDeltaTime > m_fWaitTime)
                {
                    m_cSelf.m_cInputActions[6].Start(m_cSelf);
                    m_fDeltaTime = 0.0f;
                    --m_nCreateCount;
                }
            }
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_bInitFlag = false;
        m_nCreateCount = 0;
        m_cParam.m_nGimmickCount = 0;
        m_cParam.m_lstArrows.Clear();
    }
}
