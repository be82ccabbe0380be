/*
 * Moves a scene object under timeline control. On start the actor registers with
 * TimelineEventManager under the object command type, and it unregisters when destroyed. The Set*
 * overrides snap the transform to a start value and, when a next value is given, arm one of three
 * Vector3Lerp tracks stamped with Time.time. Update samples each track through GetLerp or
 * GetLerpAngle and writes only the values that come back non-null. PlayTimeline snapshots the
 * local transform and active flag, and StopTimeline clears the tracks and, when asked to reset,
 * restores that snapshot.
 */
using UnityEngine;

/// <summary>
/// 背景参照ID（タイムラインで動かす背景オブジェクトの種類）
/// </summary>
public enum EBGREFID
{
	eNONE = 0,
}

/// <summary>
/// タイムラインで動かすオブジェクト
/// 同じ種類（m_eObjectType）のオブジェクトトラックに割り当てられる
/// </summary>
public class TimelineEventObjectActor : TimelineEventActorBase
{
	public EBGREFID m_eObjectType = EBGREFID.eNONE;

	Vector3Lerp m_cPos = new Vector3Lerp();
	Vector3Lerp m_cScale = new Vector3Lerp();
	Vector3Lerp m_cAngle = new Vector3Lerp();

	Vector3 m_vStartPos = GlobalParam.vZero;
	Vector3 m_vStartAngle = GlobalParam.vZero;
	Vector3 m_vStartScale = GlobalParam.vOne;
	bool m_bStartActive = true;

	protected override void StartActor()
	{
		TimelineEventManager.RegisterEventActor<TimelineEventObjectActor>(LANROLIA.ECOMMAND_TYPE.eOBJECT, this);
	}

	void OnDestroy()
	{
		TimelineEventManager.UnregisterEventActor<TimelineEventObjectActor>(LANROLIA.ECOMMAND_TYPE.eOBJECT, this);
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

	public override void SetMovePosition(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
	{
		m_cPos.m_vStart = vStart;
		transform.localPosition = vStart;

		if (vNext.HasValue)
		{
			m_cPos.m_vNext = vNext.Value;
			// fMoveTime must have a value whenever vNext does, because .Value on an empty nullable
			// throws InvalidOperationException.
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

	public override void SetActive(bool bActive)
	{
		gameObject.SetActive(bActive);
	}

	public override void PlayTimeline()
	{
		base.PlayTimeline();

		// 再生前の状態を保存
		m_vStartPos = transform.localPosition;
		m_vStartAngle = transform.localEulerAngles;
		m_vStartScale = transform.localScale;
		// activeSelf is the object's own flag, not its state in the hierarchy, which matches what
		// gameObject.SetActive restores in StopTimeline.
		m_bStartActive = gameObject.activeSelf;
	}

	public override void StopTimeline(bool bReset)
	{
		base.StopTimeline(bReset);

		// Replacing the three tracks discards whatever motion the Set* calls armed, whether or not
		// the transform is reset below.
		m_cPos = new Vector3Lerp();
		m_cScale = new Vector3Lerp();
		m_cAngle = new Vector3Lerp();

		if (bReset)
		{
			// 再生前の状態に戻す
			transform.localPosition = m_vStartPos;
			transform.localEulerAngles = m_vStartAngle;
			transform.localScale = m_vStartScale;
			gameObject.SetActive(m_bStartActive);
		}
	}
}
