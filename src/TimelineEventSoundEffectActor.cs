/*
 * Plays one sound effect per actor: SetActive(true) plays m_nSoundEffectId and keeps the handle,
 * and SetActive(false) or StopTimeline stops it.
 */
using UnityEngine;

public class TimelineEventSoundEffectActor : TimelineEventActorBase
{
    public int m_nSoundEffectId;
    /// <summary>
    /// -1 means no sound effect started by this actor is being held.
    /// </summary>
    int m_nHandle = -1;

    protected override void StartActor()
    {
        TimelineEventManager.RegisterEventActor<TimelineEventSoundEffectActor>(LANROLIA.ECOMMAND_TYPE.eSE, this);
    }

    void OnDestroy()
    {
        TimelineEventManager.UnregisterEventActor<TimelineEventSoundEffectActor>(LANROLIA.ECOMMAND_TYPE.eSE, this);
    }

    public override void SetActive(bool bActive)
    {
        if (bActive)
        {
            m_nHandle = SoundManager.PlaySE((SoundLabel.ESEID)m_nSoundEffectId);
        }
        else
        {
            SoundManager.StopSE(m_nHandle);
            m_nHandle = -1;
        }
    }

    public override void PlayTimeline()
    {
        base.PlayTimeline();
    }

    public override void StopTimeline(bool bReset)
    {
        base.StopTimeline(bReset);
        SoundManager.StopSE(m_nHandle);
        m_nHandle = -1;
    }
}
