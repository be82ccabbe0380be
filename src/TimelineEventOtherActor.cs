/*
 * Timeline actor with no transform of its own. It drives the global Time.timeScale with a float
 * interpolation and runs scripted events by id. SetTimeScale sets the scale at once and can start
 * an interpolation that Update applies each frame. OnEventFunc breaks enemies into junk, plays the
 * camera shake clip, or seats the small boss in the boss cockpit.
 */
using UnityEngine;

public class TimelineEventOtherActor : TimelineEventActorBase
{
    /// <summary>
    /// Replaced with a new object on each SetTimeScale call.
    /// </summary>
    FloatLerp m_cTimeLerp = new FloatLerp();
    protected override void StartActor()
    {
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        float? fTimeScale = GetLerpFloat(ref m_cTimeLerp);
        if(fTimeScale.HasValue)
        {
            Time.timeScale = fTimeScale.Value;
        }
    }

    public override void PlayTimeline()
    {
        base.PlayTimeline();
    }

    public override void StopTimeline(bool bReset)
    {
        base.StopTimeline(bReset);
    }

    public void SetTimeScale(float fScale, float? fNextScale, float? fMoveTime, AnimationCurve cCurve)
    {
        // A new FloatLerp so earlier settings are not kept. It interpolates only when both the
        // next scale and the time are given: (1, 0.2, 0.5) sets 1 at once, then moves toward 0.2
        // over 0.5 s. That time is measured with Time.time, which itself follows timeScale.
        m_cTimeLerp = new FloatLerp();
        if(fNextScale.HasValue && fMoveTime.HasValue)
        {
            m_cTimeLerp.m_fStartTime = Time.time;
            m_cTimeLerp.m_fChangeTime = fMoveTime.Value;
            m_cTimeLerp.m_fNext = fNextScale.Value;
            m_cTimeLerp.m_cCurve = cCurve;
        }

        m_cTimeLerp.m_fStart = fScale;
        Time.timeScale = fScale;
    }

    public void OnEventFunc(int nEventID, ref float[] afEventParams, ref int[] anEventParams)
    {
        switch((LANROLIA.EEVENT_ID)nEventID)
        {
        case LANROLIA.EEVENT_ID.eENEMY_DESTROY:
            {
                // ばらばらにするロボット設定.
                int[] anPercentageTable = new int[] {50,30,20};
                EOBJECT_TYPE[] aeJunkTable = new EOBJECT_TYPE[] { EOBJECT_TYPE.eJUNK_NUT, EOBJECT_TYPE.eJUNK_SCREW, EOBJECT_TYPE.eJUNK_TV };
                // Each int parameter is a chara actor id. Every actor gets 50 junk objects at its
                // world position, and the type is the aeJunkTable entry at the index Lottery
                // returns. Two ids give 100 objects.
                for(int i=0; i<anEventParams.Length; ++i)
                {
                    TimelineEventCharaActor cActor = TimelineEventManager.GetCharaActor(anEventParams[i]);
                    Vector3 vPos = cActor.transform.position;
                    for(int j=0; j<50; ++j)
                    {
                        int nIndex = GameParamUtil.Lottery(ref anPercentageTable);
                        JunkObject cJunk = JunkManager.CreateJunk(aeJunkTable[nIndex], ref vPos, 10.0f, 200.0f, 10.0f, 100.0f);
                        cJunk.SetNotPickup();
                    }
                }
            }

            break;

        case LANROLIA.EEVENT_ID.eCAMERA_SHAKE:
            // Plays the clip through the camera actor, whose Update stops the Animation when the
            // clip ends.
            TimelineEventManager.GetCameraActor().PlayAnimation("cammt_earthquake_01");
            break;

        case LANROLIA.EEVENT_ID.eBOSS_COCKPIT_IN:
            {
                BossCharacter cBoss = EnemyManager.GetBossCharcter();
                Character cSmallBoss = EnemyManager.GetSmallBossCharacter();
                // The parent is set first, so the rotation and position below are local to the
                // cockpit node.
                cSmallBoss.GetSelfTrans().SetParent(cBoss.GetNodeTransfrom(Character.ECHARA_TRANSFORM.eCOCKPIT));
                cSmallBoss.GetSelfTrans().localEulerAngles = new Vector3(0, 0, 90);
                cSmallBoss.GetSelfTrans().localPosition = new Vector3(-0.3f, 0,0);
            }
            break;
        }
    }
}
