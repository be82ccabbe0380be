/*
 * Runs position tweens by hand each frame rather than through DOTween tweens. A caller creates an
 * entry with SetTweenPosition, keeps the returned integer handle, registers callbacks and starts
 * it with PlayTweenPosition. Update then advances each playing entry by GlobalParam.s_DeltaTime
 * times its time scale, maps progress through the serialized curve, lerps the transform, and fires
 * update and completion callbacks. All entries sit in one static list that every static call
 * searches by handle. Stopping or completing only flags an entry, and the next Update removes it,
 * while the battle notifications clear the list and restart handle numbering.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DOTweenManager : ManagerBase<DOTweenManager>
{
	[SerializeField]
	private AutoPlay m_AutoPlay;

	[SerializeField]
	private AnimationCurve m_cTweenPositionCurve = new AnimationCurve();

	/// <summary>
	/// Time of the curve's last key, cached once so Update can clamp progress to the curve's range.
	/// </summary>
	private float m_fMaxAnimationCurveTime;

	public DOTweenManager() { }


	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eDOTWEEN;
	}

	protected override void DoAwake()
	{
		DOTween.defaultAutoPlay = ManagerBase<DOTweenManager>.Instance.m_AutoPlay; //< 자동재생끄기
		s_Sequence = DOTween.Sequence();
		s_nRequestHandle = 0;
		s_lstTweenPositionList.Clear();
		// Requires the curve to have at least one key.
		m_fMaxAnimationCurveTime = m_cTweenPositionCurve.keys[m_cTweenPositionCurve.length - 1].time;
	}

	void Update()
	{
		// 정리
		for (int nIndex = s_lstTweenPositionList.Count - 1; nIndex >= 0; nIndex--)
		{
			if (s_lstTweenPositionList[nIndex].m_bRemove)
			{
				s_lstTweenPositionList.RemoveAt(nIndex);
			}
		}

		int nLoopCount = 0;

		for (int nIndex = 0; nIndex < s_lstTweenPositionList.Count; nIndex++)
		{
			nLoopCount++;
			if (s_lstTweenPositionList[nIndex].m_bRemove) continue;
			if (s_lstTweenPositionList[nIndex].m_bPlay)
			{
				// Returns rather than continues, so a zero or negative delta freezes every
				// remaining entry for this frame and fires no callbacks.
				if (GlobalParam.s_DeltaTime <= 0.0f) return;

				// 경과 시간 누적
				s_lstTweenPositionList[nIndex].m_fElapsedTime += GlobalParam.s_DeltaTime * s_lstTweenPositionList[nIndex].m_fTimeScale;

				//< 진행도 계산
				float fRate = s_lstTweenPositionList[nIndex].m_fElapsedTime / s_lstTweenPositionList[nIndex].m_fTime;

				// 입력값이 너무 커지면 마지막 커브의 값을 반환해버린다. 그걸 피하기 위함
				if (m_fMaxAnimationCurveTime < fRate)
				{
					// Because fRate is clamped here, the completion check below is reached only if
					// the curve's last key is at time 1 or later.
					fRate = m_fMaxAnimationCurveTime;
				}

				// 속도 계산
				float fCurveRate = m_cTweenPositionCurve.Evaluate(fRate);

				// 위치 업데이트
				float fSqrMagnitude = (s_lstTweenPositionList[nIndex].m_vStartPos - s_lstTweenPositionList[nIndex].m_vEndPos).sqrMagnitude;
				// When start and end lie within about 0.03 units of each other, the transform is
				// left untouched but the callbacks still run.
				if (fSqrMagnitude > 0.001f)
				{
					s_lstTweenPositionList[nIndex].m_cTrans.position = Vector3.Lerp(s_lstTweenPositionList[nIndex].m_vStartPos, s_lstTweenPositionList[nIndex].m_vEndPos, fCurveRate);
				}

				for (int nEvtListCount = 0; nEvtListCount < s_lstTweenPositionList[nIndex].m_onUpdate.Count; nEvtListCount++)
				{
					s_lstTweenPositionList[nIndex].m_onUpdate[nEvtListCount]();
				}

				if (fRate >= 1.0f)
				{
					for (int nEvtListCount = 0; nEvtListCount < s_lstTweenPositionList[nIndex].m_onComplete.Count; nEvtListCount++)
					{
						s_lstTweenPositionList[nIndex].m_onComplete[nEvtListCount]();
					}
					// Callbacks may have emptied the list, for example through
					// AllStopTweenPosition, so the index is checked again before the entry is
					// flagged.
					if (s_lstTweenPositionList.Count > nIndex)
					{
						s_lstTweenPositionList[nIndex].m_bRemove = true;
						s_lstTweenPositionList[nIndex].m_bPlay = false;
					}
				}
			}
		}

	}

	// 필요 시 스태틱으로 전역관리
	public static Sequence s_Sequence = null;
	/// <summary>
	/// Handle counter. The first tween after a reset gets 1, so handles repeat after each battle
	/// notification.
	/// </summary>
	private static int s_nRequestHandle = 0;

	#region Tween Position
	/// <summary>
	/// One tween entry. m_bRemove marks it for removal on the next Update, and m_bPlay gates
	/// progress.
	/// </summary>
	private class TweeenData
	{
		public Transform m_cTrans;
		public Vector3 m_vStartPos = GlobalParam.vZero;
		public Vector3 m_vEndPos = GlobalParam.vZero;
		public float m_fTime;
		public float m_fTimeScale = 1.0f;
		public float m_fElapsedTime;
		public int m_nRequestHandle;
		public bool m_bPlay;
		public bool m_bRemove;
		public List<System.Action> m_onUpdate = new List<System.Action>();
		public List<System.Action> m_onStop = new List<System.Action>();
		public List<System.Action> m_onComplete = new List<System.Action>();
		public List<System.Action> m_onPrepend = new List<System.Action>();
	}
	static private List<TweeenData> s_lstTweenPositionList = new List<TweeenData>();

	/// <summary>
	/// The entry is created stopped and Update ignores it until PlayTweenPosition is called. The
	/// vectors are copied into the entry.
	/// </summary>
	public static int SetTweenPosition(Transform cTrans, ref Vector3 vStartPos, ref Vector3 vEndPos, float fTime)
	{
		s_nRequestHandle++;
		TweeenData data = new TweeenData();
		data.m_cTrans = cTrans;
		data.m_fTime = fTime;
		data.m_vStartPos = vStartPos;
		data.m_vEndPos = vEndPos;
		data.m_nRequestHandle = s_nRequestHandle;
		s_lstTweenPositionList.Add(data);
		return s_nRequestHandle;
	}

	public static void PlayTweenPosition(int nHandle)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;

		// Restarts from zero and resets the time scale to 1, so call SetTimeScaleTweenPosition
		// after this, not before.
		tween.m_fElapsedTime = 0.0f;
		tween.m_bPlay = true;
		tween.m_fTimeScale = 1.0f;
		// Prepend callbacks run right away, before the first frame of movement.
		for (int nEvtListCount = 0; nEvtListCount < tween.m_onPrepend.Count; nEvtListCount++)
		{
			tween.m_onPrepend[nEvtListCount]();
		}
	}
	public static void SetTimeScaleTweenPosition(int nHandle, float fTimeScale)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;
		tween.m_fTimeScale = fTimeScale;
	}

	public static void RegisterTweenPositionCallback_Update(int nHandle, System.Action onUpdate)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;
		tween.m_onUpdate.Add(onUpdate);
	}
	public static void RegisterTweenPositionCallback_Stop(int nHandle, System.Action onStop)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;
		tween.m_onStop.Add(onStop);
	}
	public static void RegisterTweenPositionCallback_Prepend(int nHandle, System.Action onPrepend)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;
		tween.m_onPrepend.Add(onPrepend);
	}
	public static void RegisterTweenPositionCallback_Complete(int nHandle, System.Action onCpmplete)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null) return;
		tween.m_onComplete.Add(onCpmplete);
	}

	/// <summary>
	/// Linear search. It also returns entries already flagged for removal until Update purges them.
	/// </summary>
	private static TweeenData GetTweenData(int nHandle)
	{
		for (int nIndex = 0; nIndex < s_lstTweenPositionList.Count; nIndex++)
		{
			if (s_lstTweenPositionList[nIndex].m_nRequestHandle == nHandle)
			{
				return s_lstTweenPositionList[nIndex];
			}
		}
		return null;
	}

	public static bool IsContain(int nHandle)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween == null)
		{
			return false;
		}
		return true;
	}

	public static void SetTweenTime(int nHandle, float fTime)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null) tween.m_fTime = fTime;
	}
	public static void ChangePos(int nHandle, ref Vector3 vStartPos, ref Vector3 vEndPos)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null)
		{
			tween.m_vEndPos = vEndPos;
			tween.m_vStartPos = vStartPos; 
		}
	}

	public static float GetTweenTime(int nHandle)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null) return tween.m_fTime;
		return 0.0f;
	}
	public static float GetElapsedTweenTime(int nHandle)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null) return tween.m_fElapsedTime;
		return 0.0f;
	}
	public static void SetElapsedTweenTime(int nHandle, float fTime)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null) tween.m_fElapsedTime = fTime;
	}
	public static float GetRemainTweenTime(int nHandle)
	{
		TweeenData tween = GetTweenData(nHandle);
		if (tween != null) return tween.m_fTime - tween.m_fElapsedTime;
		return 0.0f;
	}

	/// <summary>
	/// Only the first entry with a matching handle gets its stop callbacks and the removal flag.
	/// m_bPlay is left set, but Update skips flagged entries.
	/// </summary>
	public static void StopTweenPosition(ref int nHandle)
	{
		for (int nIndex = 0; nIndex < s_lstTweenPositionList.Count; nIndex++)
		{
			if (s_lstTweenPositionList[nIndex].m_nRequestHandle == nHandle)
			{
				for (int nEvtListCount = 0; nEvtListCount < s_lstTweenPositionList[nIndex].m_onStop.Count; nEvtListCount++)
				{
					s_lstTweenPositionList[nIndex].m_onStop[nEvtListCount]();
				}
				s_lstTweenPositionList[nIndex].m_bRemove = true;
				break;
			}
		}

		// The caller's handle is invalidated even when no entry matched.
		nHandle = -1;
	}

	public static void AllStopTweenPosition()
	{
		for (int nIndex = 0; nIndex < s_lstTweenPositionList.Count; nIndex++)
		{
			// Handles start at 1, so every entry's stop callbacks run before the list is emptied
			// at once.
			if(s_lstTweenPositionList[nIndex].m_nRequestHandle >= 0)
			{
				for (int nEvtListCount = 0; nEvtListCount < s_lstTweenPositionList[nIndex].m_onStop.Count; nEvtListCount++)
				{
					s_lstTweenPositionList[nIndex].m_onStop[nEvtListCount]();
				}
			}

		}
		s_lstTweenPositionList.Clear();
	}

	public static bool IsPlaying(int nHandle)
	{
		for (int nIndex = 0; nIndex < s_lstTweenPositionList.Count; nIndex++)
		{
			// An entry stopped with StopTweenPosition keeps m_bPlay set, so it still counts as
			// playing until the next Update removes it.
			if (s_lstTweenPositionList[nIndex].m_nRequestHandle == nHandle && s_lstTweenPositionList[nIndex].m_bPlay)
			{
				return true;
			}
		}
		return false;
	}
	#endregion


	/// <summary>
	/// Drops all entries without firing their stop or complete callbacks, here and in the two
	/// notifications below.
	/// </summary>
	public override void OnFinishBattleNotify()
	{
		s_nRequestHandle = 0;
		s_lstTweenPositionList.Clear();
	}
	public override void OnEndBattleSceneNotify()
	{
		s_nRequestHandle = 0;
		s_lstTweenPositionList.Clear();
	}
	public override void OnRestartBattleSceneNotify()
	{
		s_nRequestHandle = 0;
		s_lstTweenPositionList.Clear();
	}
}
