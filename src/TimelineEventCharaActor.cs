/*
 * Runs a character during a timeline. PlayTimeline finds a child Animator, builds a table from
 * clip-name hash to clip index, and swaps in a private override controller with root motion turned
 * off. It also turns off the collider, makes the rigidbody kinematic and pauses the Character,
 * unless the object is a boss robot. PlayAnimation switches between two override states, so each
 * new clip cross-fades from the one playing. StopTimeline always undoes those swaps, and with a
 * reset also restores the saved pose. Update applies the interpolated position, scale and angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimelineEventCharaActor : TimelineEventActorBase
{
    /// <summary>
    /// Paired by index with ANIM_TABLE: state i plays whatever clip is put in the override slot
    /// ANIM_TABLE[i].
    /// </summary>
    readonly string[] STATE_TABLE = new string[2]{ "TimelineState_00", "TimelineState_01" };
    readonly string[] ANIM_TABLE = new string[2] { "TimelineAnimation_00", "TimelineAnimation_01" };

    Vector3Lerp m_cPos = new Vector3Lerp();
    Vector3Lerp m_cScale = new Vector3Lerp();
    Vector3Lerp m_cAngle = new Vector3Lerp();
    Animator m_cAnimator;
    Rigidbody m_cRigidBody;
    Collider m_cCollider;
    Transform m_cTransform;

    /// <summary>
    /// Collider and kinematic flags from before playback; StopTimeline restores them whether or not
    /// it resets.
    /// </summary>
    bool m_bColliderActive;
    bool m_bRigidbodyIsKinematic;

    [SerializeField]
    AnimatorOverrideController m_cOverrideController;

    /// <summary>
    /// When true, no Character is fetched and pausing is skipped, so GetNode may only be used when
    /// this is false.
    /// </summary>
    [SerializeField]
    bool m_bBossRobot;

    RuntimeAnimatorController m_cOriginRuntimeController;
    bool m_bApplyRootMotion;
    /// <summary>
    /// Key is string.GetHashCode of a clip name, value is that clip's index; on duplicate keys the
    /// first clip is kept.
    /// </summary>
    Dictionary<int,int> m_dicOriginAnimClipTable = new Dictionary<int, int>();
    Character m_cCharacter;
    bool m_bPause;

    Vector3 m_vStartPos = GlobalParam.vZero;
    Vector3 m_vStartAngle = GlobalParam.vZero;
    Vector3 m_vStartScale = GlobalParam.vZero;

    protected override void StartActor()
    {
        TimelineEventManager.RegisterEventActor<TimelineEventCharaActor>(LANROLIA.ECOMMAND_TYPE.eCHARA, this);
        m_cRigidBody = GetComponent<Rigidbody>();
        m_cCollider = GetComponent<Collider>();
        m_cTransform = transform;

        if (m_bBossRobot == false)
        {
            m_cCharacter = GetComponent<Character>();
        }

        // Each actor gets its own copy, so the clip slots written in PlayAnimation change the copy
        // and not the asset set in the inspector.
        m_cOverrideController = Instantiate( m_cOverrideController ) as AnimatorOverrideController;
    }

    void OnDestroy()
    {
        TimelineEventManager.UnregisterEventActor<TimelineEventCharaActor>(LANROLIA.ECOMMAND_TYPE.eCHARA, this);
    }

    void Update()
    {
        Vector3? vPos = GetLerp(ref m_cPos);
        Vector3? vScale = GetLerp(ref m_cScale);
        Vector3? vAngle = GetLerpAngle(ref m_cAngle);

        if (vPos != null) transform.localPosition = vPos.Value;
        if (vScale != null) transform.localScale = vScale.Value;
        if (vAngle != null) transform.localEulerAngles = vAngle.Value;
    }

    public override void PlayAnimation(string strAnimName)
    {
        // m_cAnimator is only set in PlayTimeline, so before that, or with no child Animator, the
        // call does nothing.
        if (m_cAnimator == null)
        {
            return;
        }
        int nAnimatorIndex = 0;
        var cStateInfo = m_cAnimator.GetCurrentAnimatorStateInfo( 0 );
        AnimationClip[] clips = m_cOriginRuntimeController.animationClips;

        int id = Animator.StringToHash(STATE_TABLE[0]);
        // Uses the state that is not playing. If TimelineState_00 is current, the clip goes into
        // TimelineAnimation_01 and the 0.1 s cross-fade goes to TimelineState_01, so the playing
        // clip is not replaced during the fade.
        if (cStateInfo.shortNameHash == id)
        {
            nAnimatorIndex = 1;
        }

        int nAnimIndex = strAnimName.GetHashCode();
        // strAnimName must name a clip found when the table was built; otherwise the dictionary
        // indexer throws KeyNotFoundException.
        int nClipIndex = m_dicOriginAnimClipTable[ nAnimIndex ];

        // アニメーションクリップを入れ替える.
        m_cOverrideController[ANIM_TABLE[nAnimatorIndex]] = clips[nClipIndex];
        m_cAnimator.CrossFade(STATE_TABLE[nAnimatorIndex], 0.1f);
    }

    public override void SetMoveAngle(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
    {
        m_cAngle.m_vStart = vStart;
        transform.localEulerAngles = vStart;

        if (vNext.HasValue)
        {
            m_cAngle.m_vNext = vNext.Value;
            m_cAngle.m_fChangeTime = fMoveTime.Value;
            m_cAngle.m_fStartTime = Time.time;
            m_cAngle.m_cCurve = cCurve;
        }
    }

    public override void SetMovePosition(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
    {
        m_cPos.m_vStart = vStart;
        transform.localPosition = vStart;

        if (vNext.HasValue)
        {
            m_cPos.m_vNext = vNext.Value;
            m_cPos.m_fChangeTime = fMoveTime.Value;
            m_cPos.m_fStartTime = Time.time;
            m_cPos.m_cCurve = cCurve;
        }
    }

    public override void SetMoveScale(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
    {
        m_cScale.m_vStart = vStart;
        transform.localScale = vStart;

        if (vNext.HasValue)
        {
            m_cScale.m_vNext = vNext.Value;
            m_cScale.m_fChangeTime = fMoveTime.Value;
            m_cScale.m_fStartTime = Time.time;
            m_cScale.m_cCurve = cCurve;
        }
    }

    public override void PlayTimeline()
    {
        base.PlayTimeline();

        // Animator 取得.
        m_cAnimator = GetComponentInChildren<Animator>();
        
        // Animator あれば OverrideController 取得.
        if ( m_cAnimator != null )
        {
            AnimationClip[] clips = m_cAnimator.runtimeAnimatorController.animationClips;
            // If the Animator already uses an override controller, clip names come from its base
            // controller. Otherwise the base of this actor's override copy is set to the
            // Animator's controller.
            var controller = m_cAnimator.runtimeAnimatorController as AnimatorOverrideController;

            if (controller != null)
            {
                clips = controller.runtimeAnimatorController.animationClips;
            }
            else
            {
                m_cOverrideController.runtimeAnimatorController = m_cAnimator.runtimeAnimatorController;
            }

            // Cleared on each play so the table matches the Animator found this time.
            m_dicOriginAnimClipTable.Clear();
            for (int i = 0; i < clips.Length; ++i)
            {
                int key = clips[i].name.GetHashCode();
                if (m_dicOriginAnimClipTable.ContainsKey( key ) == false)
                {
                    m_dicOriginAnimClipTable.Add(key, i);
                }
            }

            // コントローラ, 上付き保存.
            m_cOriginRuntimeController = m_cAnimator.runtimeAnimatorController;

        }

        // Pose saved for StopTimeline(true).
        m_vStartPos = m_cTransform.localPosition;
        m_vStartAngle = m_cTransform.localEulerAngles;
        m_vStartScale = m_cTransform.localScale;

        // SEタイムライン中は当たり判定を切る
        if (m_cCollider != null)
        {
            // Only checks for a Collider, so any object with a Collider must also have a
            // Rigidbody.
            m_bColliderActive = m_cCollider.enabled;
            m_bRigidbodyIsKinematic = m_cRigidBody.isKinematic;
            m_cRigidBody.isKinematic = true;
            m_cCollider.enabled = false;
        }

        if (m_cAnimator != null)
        {
            // Animatorパラメータ初期化.
            AnimationManager.DefaultAnimatorParameter(m_cAnimator);

            // OverrideController 割り込み.
            m_cAnimator.runtimeAnimatorController = m_cOverrideController;

            // Saved before being forced off, and written back in StopTimeline.
            m_bApplyRootMotion = m_cAnimator.applyRootMotion;
            // RootMotionはオフ.
            m_cAnimator.applyRootMotion = false;
        }

        if (m_bBossRobot == false)
        {
            // The earlier pause state is kept so StopTimeline restores it, and does not just
            // unpause.
            m_bPause = m_cCharacter.IsPause();
            m_cCharacter.SetPause(true);
        }
    }

    public override void StopTimeline(bool bReset )
    {
        base.StopTimeline( bReset );

        // A reset only restores the pose and Animator parameters; the steps below run on every
        // stop.
        if (bReset)
        {
            // 位置入れ直し.
            m_cTransform.localPosition = m_vStartPos;
            m_cTransform.localEulerAngles = m_vStartAngle;
            m_cTransform.localScale = m_vStartScale;

            // Animatorパラメータ初期化.
            if (m_cAnimator != null)
            {
                AnimationManager.DefaultAnimatorParameter(m_cAnimator);
            }
        }
        
        // 当たり判定を戻す.
        if (m_cCollider != null)
        {
            m_cCollider.enabled = m_bColliderActive;
            m_cRigidBody.isKinematic = m_bRigidbodyIsKinematic;
        }
        
        if (m_cAnimator != null)
        {
            // OverrideController 元に戻す.
            m_cAnimator.runtimeAnimatorController = m_cOriginRuntimeController;
            // RootMotion変更前に戻す.
            m_cAnimator.applyRootMotion = m_bApplyRootMotion;
        }
        // Cleared after the restore so a stale value is not kept until the next PlayTimeline.
        m_bApplyRootMotion = false;

        if (m_bBossRobot == false)
        {
            m_cCharacter.SetPause(m_bPause);
            m_bPause = false;
        }
    }


    /// <summary>
    /// Passes the request to the Character component, which exists only when m_bBossRobot is false.
    /// </summary>
    public Transform GetNode(Character.ECHARA_TRANSFORM eNode)
    {
        return m_cCharacter.GetTransform(eNode);
    }
}
