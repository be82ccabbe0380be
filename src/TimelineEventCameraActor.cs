/*
 * Moves the timeline camera and plays clips on it. It registers as the eCAMERA actor, and each
 * frame Update applies the interpolated position, angle and scale from the SetMove* calls. The x
 * component of the scale track sets the camera's field of view, not the transform scale.
 * PlayTimeline saves the current camera type, local pose and field of view, and StopTimeline(true)
 * puts them back, stops any clip, and restarts the battle camera if that was the saved type.
 */
using UnityEngine;

public class TimelineEventCameraActor : TimelineEventActorBase
{
    /// <summary>
    /// Camera type saved in PlayTimeline; StopTimeline(true) reads it and then sets it back to
    /// eMIN.
    /// </summary>
    CameraManager.ECAMETA_TYPE	m_ePreCameraType;
    /// <summary>
    /// Field of view saved in PlayTimeline and written back to the camera by StopTimeline(true).
    /// </summary>
    float   	m_fDefaultFov = 0.0f;
    Vector3Lerp	m_cPos = new Vector3Lerp();
    Vector3Lerp	m_cAngle = new Vector3Lerp();
    Vector3Lerp	m_cScale = new Vector3Lerp();
    Animation	m_cAnimation;
    /// <summary>
    /// Not null only while a clip started by PlayAnimation is running; Update and StopTimeline
    /// clear it.
    /// </summary>
    AnimationState	m_cAnimationState;

    Vector3		m_vStartPos = GlobalParam.vZero;
    Vector3		m_vStartAngle = GlobalParam.vZero;

    protected override void StartActor()
    {
        TimelineEventManager.RegisterEventActor<TimelineEventCameraActor>(LANROLIA.ECOMMAND_TYPE.eCAMERA, this);
        // The Animation must be on this same GameObject, because PlayAnimation and StopTimeline
        // use it without a null check.
        m_cAnimation = GetComponent<Animation>();
    }

    void OnDestroy()
    {
        TimelineEventManager.UnregisterEventActor<TimelineEventCameraActor>(LANROLIA.ECOMMAND_TYPE.eCAMERA, this);
    }

    void Update()
    {
        Vector3? vPos = GetLerp(ref m_cPos);
        Vector3? vScale = GetLerp(ref m_cScale);
        Vector3? vAngle = GetLerpAngle(ref m_cAngle);

        if (vPos != null) transform.localPosition = vPos.Value;
        if (vAngle != null) transform.localEulerAngles = vAngle.Value;
        // Only x is used: a scale track from (60,0,0) to (30,0,0) narrows the field of view from
        // 60 to 30, and y and z are ignored.
        if (vScale != null)
            CameraManager.GetCamera().fieldOfView = vScale.Value.x;

        // Once normalizedTime reaches 1, the first pass of the clip is over, so the Animation is
        // stopped and the state dropped.
        if (m_cAnimationState != null && m_cAnimationState.normalizedTime >= 1.0f)
        {
            m_cAnimation.Stop();
            m_cAnimationState = null;
        }
    }

    /// <summary>
    /// The start angle is applied at once. An interpolation from Time.time starts only when vNext
    /// is given, and then fMoveTime must have a value or .Value throws.
    /// </summary>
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
        // Sets the field of view from the x component, as Update does during the interpolation.
        CameraManager.GetCamera().fieldOfView = vStart.x;

        if (vNext.HasValue)
        {
            m_cScale.m_vNext = vNext.Value;
            m_cScale.m_fChangeTime = fMoveTime.Value;
            m_cScale.m_fStartTime = Time.time;
            m_cScale.m_cCurve = cCurve;
        }
    }

    public override void PlayAnimation(string strClipName)
    {
        // PlayNow starts the clip at once; Update watches the returned state to find the end of
        // the clip.
        m_cAnimationState = m_cAnimation.PlayQueued(strClipName, QueueMode.PlayNow);
    }

    public override void PlayTimeline()
    {
        base.PlayTimeline();
        // Saved before the timeline moves anything, so a reset can return to the state from before
        // playback.
        m_ePreCameraType = CameraManager.GetCurrentCameraType();
        m_vStartPos = transform.localPosition;
        m_vStartAngle = transform.localEulerAngles;

        m_fDefaultFov = CameraManager.GetCamera().fieldOfView;
    }

    public override void StopTimeline(bool bReset)
    {
        base.StopTimeline(bReset);

        if (bReset)
        {
            m_cAnimation.Stop();
            m_cAnimationState = null;
            transform.localPosition = m_vStartPos;
            transform.localEulerAngles = m_vStartAngle;
            CameraManager.GetCamera().fieldOfView = m_fDefaultFov;
            m_fDefaultFov = 0.0f;

            // Only a saved battle camera type is restarted; for any other type the camera manager
            // is left as it is.
            switch (m_ePreCameraType)
            {
                case CameraManager.ECAMETA_TYPE.eBATTLE:
                    CameraManager.StartBattleCamera();
                    break;
                default:
                    break;
            }
            m_ePreCameraType = CameraManager.ECAMETA_TYPE.eMIN;
        }
    }
}
