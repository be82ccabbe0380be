/*
 * Timeline actor for a spawned effect. It registers under eEFFECT only when OnCreateEffect is
 * called. StartActor does not register it, and sets m_cOriginParent to the effect manager's root
 * transform. Update applies the interpolated position, scale and angle. SetActive plays or stops
 * the EffectRoot, and StopTimeline(true) stops an effect that is still alive. GetEffectActor finds
 * an actor by track id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimelineEventEffectActor : TimelineEventActorBase
{
    /// <summary>
    /// Set from the id passed to OnCreateEffect.
    /// </summary>
    public int m_nEffectId;

    Vector3Lerp m_cPos = new Vector3Lerp();
    Vector3Lerp m_cScale = new Vector3Lerp();
    Vector3Lerp m_cAngle = new Vector3Lerp();
    EffectRoot m_cEffectRoot;

    /// <summary>
    /// エフェクト生成時
    /// </summary>
    public void OnCreateEffect(int nID)
    {
        // Registration and fetching the EffectRoot happen here, so OnCreateEffect must run before
        // SetActive or StopTimeline, which use m_cEffectRoot.
        TimelineEventManager.RegisterEventActor<TimelineEventEffectActor>(LANROLIA.ECOMMAND_TYPE.eEFFECT, this);
        m_cEffectRoot = GetComponent<EffectRoot>();
        m_nEffectId = nID;
    }

    /// <summary>
    /// Sets the original parent and does not register; registering is done by OnCreateEffect.
    /// </summary>
    protected override void StartActor()
    {
        // 本来は子オブジェクトの予定
        m_cOriginParent = EffectManager.GetRootTrans();
    }

    void OnDestroy()
    {
        TimelineEventManager.UnregisterEventActor<TimelineEventEffectActor>(LANROLIA.ECOMMAND_TYPE.eEFFECT, this);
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

    public override void SetActive(bool bActive)
    {
        if (bActive)
        {
            m_cEffectRoot.Play();
        }
        else
        {
            m_cEffectRoot.Stop();
        }
    }

    public override void PlayTimeline()
    {
        base.PlayTimeline();
    }

    public override void StopTimeline(bool bReset)
    {
        base.StopTimeline(bReset);
        // The IsAlive check means only an effect that is still running is stopped on reset.
        if (bReset && m_cEffectRoot.IsAlive())
        {
            // 表示中のエフェクトをキャンセルする場合は、リコールする
            m_cEffectRoot.Stop();
        }
    }

    /// <summary>
    /// Returns the first playable entry whose m_nTrackId matches, or null. Every playable entry
    /// must be a TimelineEventEffectActor, since the result of the 'as' cast is used without a null
    /// check.
    /// </summary>
    public static TimelineEventEffectActor GetEffectActor(ref List<TimelineEventActorBase> lstActorList, int nTrackID)
    {
        for (int i = 0; i < lstActorList.Count; ++i)
        {
            if (lstActorList[i].IsPlayableActor() == false)
            {
                continue;
            }

            TimelineEventEffectActor cEffectActor = lstActorList[i] as TimelineEventEffectActor;
            if (cEffectActor.m_nTrackId == nTrackID)
            {
                return cEffectActor;
            }
        }

        return null;
    }
}
