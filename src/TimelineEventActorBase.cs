/*
 * Base MonoBehaviour for objects driven by a timeline. Awake and Start call virtual hooks. Start
 * records the object's starting parent, using the current scene object when the object had none,
 * and disables the component unless it was already marked playable. PlayableActor and PlayTimeline
 * turn play on, and StopTimeline turns it off and clears the track ID. Protected helpers step
 * Vector3Lerp and FloatLerp records over time, returning null while a record is inactive and
 * resetting it once the move is done.
 */
using UnityEngine;

public class TimelineEventActorBase : MonoBehaviour
{
	/// <summary>
	/// The value StopTimeline writes to m_nTrackId.
	/// </summary>
	private const int UNDEFINE_TRACK_ID = -1;

	protected int m_nTrackId;

	protected bool m_bPlayableActor;

	protected bool m_bNotOriginParent;

	protected Transform m_cOriginParent;

	private void Awake()
	{
		AwakeActor();
	}

	private void Start()
	{
		// The parent is recorded here, so a call to AddEventPointRoot before Start would be
		// recorded as the starting parent.
		m_cOriginParent = base.transform.parent;
		m_bNotOriginParent = m_cOriginParent == null;
		if (m_bNotOriginParent && ManagerBase<ScrapDollSceneManager>.IsInstance)
		{
			SceneObject currentSceneObject = ScrapDollSceneManager.GetCurrentSceneObject();
			m_cOriginParent = currentSceneObject.transform;
		}
		StartActor();
		// An actor made playable before Start stays enabled.
		if (!m_bPlayableActor)
		{
			base.enabled = false;
		}
	}

	protected virtual void AwakeActor()
	{
	}

	protected virtual void StartActor()
	{
	}

	public virtual void OnDestroyActor()
	{
	}

	public int GetTrackID()
	{
		return m_nTrackId;
	}

	public bool IsPlayableActor()
	{
		return m_bPlayableActor;
	}

	public void PlayableActor(int nTrackId)
	{
		m_bPlayableActor = true;
		m_nTrackId = nTrackId;
	}

	public virtual void PlayTimeline()
	{
		m_bPlayableActor = true;
		base.enabled = true;
	}

	public virtual void AddEventPointRoot(Transform cRoot)
	{
		base.transform.SetParent(cRoot);
	}

	/// <summary>
	/// An object that started with no parent ends up detached, even though m_cOriginParent may hold
	/// the scene object.
	/// </summary>
	public virtual void RemoveEventPointRoot()
	{
		base.transform.SetParent(m_cOriginParent);
		if (m_bNotOriginParent)
		{
			base.transform.SetParent(null);
		}
	}

	public virtual void StopTimeline(bool bReset)
	{
		base.enabled = false;
		m_bPlayableActor = false;
		m_nTrackId = -1;
	}

	public virtual void PauseTimeline()
	{
	}

	public virtual void ReplayTimeline()
	{
	}

	public virtual void PlayAnimation(string strClipName)
	{
	}

	public virtual void SetMovePosition(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
	{
	}

	public virtual void SetMoveScale(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
	{
	}

	public virtual void SetMoveAngle(ref Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null)
	{
	}

	public virtual void SetActive(bool bActive)
	{
	}

	/// <summary>
	/// Inactive while m_fStartTime ≤ 0. Once the elapsed time exceeds m_fChangeTime, or the start
	/// and end values are about equal, it returns the end value and replaces the record. Otherwise
	/// each axis uses its own optional curve. LerpAngle takes the short way round: 350 to 10 at t =
	/// 0.5 gives 360, not 180.
	/// </summary>
	protected Vector3? GetLerpAngle(ref Vector3Lerp cData)
	{
		if (cData.m_fStartTime > 0f)
		{
			float num = Time.time - cData.m_fStartTime;
			if (num > cData.m_fChangeTime)
			{
				Vector3 vNext = cData.m_vNext;
				cData = new Vector3Lerp();
				return vNext;
			}
			if (EqualsMoveValue(ref cData.m_vStart, ref cData.m_vNext))
			{
				Vector3 vNext2 = cData.m_vNext;
				cData = new Vector3Lerp();
				return vNext2;
			}
			float num2 = num / cData.m_fChangeTime;
			float num3 = num2;
			float num4 = num2;
			float num5 = num2;
			if (cData.m_cCurve != null)
			{
				num3 = cData.m_cCurve[0].Evaluate(num2);
				num4 = cData.m_cCurve[1].Evaluate(num2);
				num5 = cData.m_cCurve[2].Evaluate(num2);
			}
			return new Vector3(Mathf.LerpAngle(cData.m_vStart.x, cData.m_vNext.x, num3), Mathf.LerpAngle(cData.m_vStart.y, cData.m_vNext.y, num4), Mathf.LerpAngle(cData.m_vStart.z, cData.m_vNext.z, num5));
		}
		return null;
	}

	/// <summary>
	/// Same steps as GetLerpAngle with plain Lerp. Going from (0,0,0) to (10,0,0) over 2 seconds,
	/// 0.5 seconds elapsed gives t = 0.25 and x = 2.5.
	/// </summary>
	protected Vector3? GetLerp(ref Vector3Lerp cData)
	{
		if (cData.m_fStartTime > 0f)
		{
			float num = Time.time - cData.m_fStartTime;
			if (num > cData.m_fChangeTime)
			{
				Vector3 vNext = cData.m_vNext;
				cData = new Vector3Lerp();
				return vNext;
			}
			if (EqualsMoveValue(ref cData.m_vStart, ref cData.m_vNext))
			{
				Vector3 vNext2 = cData.m_vNext;
				cData = new Vector3Lerp();
				return vNext2;
			}
			float num2 = num / cData.m_fChangeTime;
			float num3 = num2;
			float num4 = num2;
			float num5 = num2;
			if (cData.m_cCurve != null)
			{
				num3 = cData.m_cCurve[0].Evaluate(num2);
				num4 = cData.m_cCurve[1].Evaluate(num2);
				num5 = cData.m_cCurve[2].Evaluate(num2);
			}
			return new Vector3(Mathf.Lerp(cData.m_vStart.x, cData.m_vNext.x, num3), Mathf.Lerp(cData.m_vStart.y, cData.m_vNext.y, num4), Mathf.Lerp(cData.m_vStart.z, cData.m_vNext.z, num5));
		}
		return null;
	}

	/// <summary>
	/// Same rules for a float, with a single curve.
	/// </summary>
	protected static float? GetLerpFloat(ref FloatLerp cData)
	{
		if (cData.m_fStartTime > 0f)
		{
			float num = Time.time - cData.m_fStartTime;
			if (num > cData.m_fChangeTime)
			{
				float fNext = cData.m_fNext;
				cData = new FloatLerp();
				return fNext;
			}
			if (Mathf.Approximately(cData.m_fStart, cData.m_fNext))
			{
				float fNext2 = cData.m_fNext;
				cData = new FloatLerp();
				return fNext2;
			}
			float num2 = num / cData.m_fChangeTime;
			if (cData.m_cCurve != null)
			{
				num2 = cData.m_cCurve.Evaluate(num2);
			}
			return Mathf.Lerp(cData.m_fStart, cData.m_fNext, num2);
		}
		return null;
	}

	/// <summary>
	/// Compares each component with Mathf.Approximately.
	/// </summary>
	protected bool EqualsMoveValue(ref Vector3 vStart, ref Vector3 vNext)
	{
		if (Mathf.Approximately(vStart.x, vNext.x) && Mathf.Approximately(vStart.y, vNext.y) && Mathf.Approximately(vStart.z, vNext.z))
		{
			return true;
		}
		return false;
	}
}
