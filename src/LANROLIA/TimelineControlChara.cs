/*
 * Manages character objects for timeline tracks in a static table keyed by track name. Each
 * CharaData pairs a scene instance with its TimelineControlCharaActor, which receives motion
 * commands. It also holds three interpolations that Update advances every frame. The SetMove
 * methods apply a start value at once and, given a target, arm an interpolation. PlayTimeline and
 * StopTimeline reset transforms, interpolations and motions across all entries. Lookups by an
 * unknown name do nothing or return null, and RenameTrack can re-key an entry to its instance's
 * name.
 */
using System.Collections.Generic;
using LANROLIA;
using UnityEngine;

namespace LANROLIA {
	public class CharaData {
		public GameObject m_cInstance;
		public TimelineControlCharaActor m_cCharaActor;
		public TrackActorData m_cTrackActor;
		public Vector3Lerp m_cPos = new Vector3Lerp();
		public Vector3Lerp m_cScale = new Vector3Lerp();
		public Vector3Lerp m_cAngle = new Vector3Lerp();		// オイラー角
	}

	public class TimelineControlChara : TimelineControlBase {
		/// <summary>
		/// Shared by all calls and keyed by track name. Every lookup checks ContainsKey first, so
		/// unknown names never throw here.
		/// </summary>
		static Dictionary<string, CharaData> s_dicCharaTrack = new Dictionary<string, CharaData>();

		/// <summary>
		/// Set in Awake to this component's transform and exposed through GetCharaRoot.
		/// </summary>
		Transform m_cCharaRoot;
		GameObject m_cIKRoot;

		#region MonoBehaviour

		private void Awake() {
			RegisterControl(ECOMMAND_TYPE.eCHARA, this);
			m_cCharaRoot = this.transform;
		}

		#endregion

		public static TimelineControlChara GetInstance() {
			return GetInstance<TimelineControlChara>(ECOMMAND_TYPE.eCHARA);
		}

		/// <summary>
		/// Unlike the camera, the scale interpolation here drives localScale directly.
		/// </summary>
		private void Update() {
			foreach (KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				CharaData cChara = cPair.Value;
				var cTransform = cChara.m_cInstance.transform;

				// 補間
				Vector3? vPos = GetLerp(ref cChara.m_cPos);
				Vector3? vScale = GetLerp(ref cChara.m_cScale);
				Vector3? vAngle = GetLerpAngle(ref cChara.m_cAngle);

				if (vPos != null) {
					cTransform.localPosition = (Vector3) vPos;
				}

				if (vScale != null) {
					cTransform.localScale = (Vector3) vScale;
				}

				if (vAngle != null) {
					cTransform.localEulerAngles = (Vector3) vAngle;
				}
			}
		}

		void LateUpdate() {
			foreach (KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				CharaData cChara = cPair.Value;
				Transform cTransform = cChara.m_cInstance.transform;
			}
		}

		public static void RequestCharaModel(TrackActorData cTrack, string strPath) {
		}

		public static void HideChara(TrackActorData cTrack) {
			if(!s_dicCharaTrack.ContainsKey(cTrack.m_strTrackName)) {
				return;
			}

			s_dicCharaTrack[cTrack.m_strTrackName].m_cInstance.SetActive(false);
		}

		public static void ShowChara(TrackActorData cTrack) {
			if(!s_dicCharaTrack.ContainsKey(cTrack.m_strTrackName)) {
				return;
			}

			s_dicCharaTrack[cTrack.m_strTrackName].m_cInstance.SetActive(true);
		}

		/// <summary>
		/// 自身以外のキャラクターオブジェクトを取得
		/// </summary>
		public static TimelineControlCharaActor GetTargetChara(TimelineControlCharaActor cActor) {
			// Returns the first entry whose actor differs from the argument. For characters A and
			// B, passing A returns B. With more than two characters, the result depends on
			// dictionary enumeration order. It returns null when the table is empty or holds only
			// the caller.
			TimelineControlCharaActor cTargetActor = null;
			foreach(KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				if (cPair.Value.m_cCharaActor != cActor) {
					cTargetActor = cPair.Value.m_cCharaActor;
					break;
				}
			}
			
			return cTargetActor;
		}
		public override void DeleteActor(TrackActorData cActor) {
			// 生き残っていれば殺す
			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}
			
			GameObject cInstance = s_dicCharaTrack[cActor.m_strTrackName].m_cInstance;
			// Destroy takes effect at the end of the frame. The entry is removed now, so later
			// lookups in this frame already miss it.
			Object.Destroy (cInstance);
			s_dicCharaTrack.Remove (cActor.m_strTrackName);
		}

		public override void AllDeleteActor() {
			foreach (KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				// Motion is stopped before the instance is destroyed. The table is cleared only
				// after the loop, because changing a Dictionary during foreach throws.
				cPair.Value.m_cCharaActor.StopMotion();
				Object.Destroy(cPair.Value.m_cInstance);
			}
			s_dicCharaTrack.Clear();
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		public override void PlayAnimation(TrackBehaviourData cTrack, string strAnimationName) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}

			TimelineControlCharaActor cCharaActor = s_dicCharaTrack[cActor.m_strTrackName].m_cCharaActor;
			// A missing name is ignored. Otherwise the clip is handed to the actor's PlayMotion
			// with a fixed 0.1f second argument.
			cCharaActor.PlayMotion(strAnimationName, 0.1f);
		}

		/// <summary>
		/// キャラクターの座標設定
		/// </summary>
		public override void SetMovePosition(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}

			CharaData cChara = s_dicCharaTrack[cActor.m_strTrackName];
			cChara.m_cPos.m_vStart = vStart;
			// The start value is applied at once, so the character jumps there even without a
			// target.
			cChara.m_cInstance.transform.localPosition = vStart;

			if (vNext != null) {
				cChara.m_cPos.m_vNext = (Vector3) vNext;
				// When vNext is given, fMoveTime must also be given. Casting a null float? throws
				// InvalidOperationException.
				cChara.m_cPos.m_fChangeTime = (float) fMoveTime;
				cChara.m_cPos.m_fStartTime = Time.time;
				cChara.m_cPos.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// キャラクターのスケール設定
		/// </summary>
		public override void SetMoveScale(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}

			CharaData cChara = s_dicCharaTrack[cActor.m_strTrackName];
			cChara.m_cScale.m_vStart = vStart;
			// The start value is applied to localScale immediately, and Update then eases the same
			// localScale toward vNext.
			cChara.m_cInstance.transform.localScale = vStart;

			if (vNext != null) {
				cChara.m_cScale.m_vNext = (Vector3) vNext;
				cChara.m_cScale.m_fChangeTime = (float) fMoveTime;
				cChara.m_cScale.m_fStartTime = Time.time;
				cChara.m_cScale.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// キャラクターの角度設定
		/// </summary>
		public override void SetMoveAngle(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}

			CharaData cChara = s_dicCharaTrack[cActor.m_strTrackName];
			cChara.m_cAngle.m_vStart = vStart;
			cChara.m_cInstance.transform.localEulerAngles = vStart;

			if (vNext != null) {
				// Setting the start time from Time.time measures the interpolation from the frame
				// of this call.
				cChara.m_cAngle.m_fStartTime = Time.time;
				cChara.m_cAngle.m_vNext = (Vector3) vNext;
				cChara.m_cAngle.m_fChangeTime = (float) fMoveTime;
				cChara.m_cAngle.m_cCurve = cCurve;
			}
		}

		public override void SetActive(TrackBehaviourData cTrack, bool bActive) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return;
			}
			CharaData cChara = s_dicCharaTrack[cActor.m_strTrackName];
			cChara.m_cInstance.SetActive(bActive);
		}

		public override Transform GetTrans(TrackBaseData cTrack) {
			var strName = GetActorTrackName(cTrack);
			if (!s_dicCharaTrack.ContainsKey(strName)) {
				return null;
			}
			CharaData cChara = s_dicCharaTrack[strName];
			return cChara.m_cInstance.transform;
		}

		/// <summary>
		/// リセット
		/// </summary>
		public override void PlayTimeline() {
			// Starting playback returns every character to its track's stored transform and stops
			// its motion.
			AllCharaReset();
		}
		public override void StopTimeline(){
			// Replaces all three interpolations, which drops any movement in progress, and stops
			// each character's motion.
			foreach (KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				CharaData cChara = cPair.Value;
				cChara.m_cPos = new Vector3Lerp();
				cChara.m_cScale = new Vector3Lerp();
				cChara.m_cAngle = new Vector3Lerp();
				cChara.m_cCharaActor.StopMotion();
			}
		}
		/// <summary>
		/// Pause and replay leave characters untouched.
		/// </summary>
		public override void PauseTimeline() {
		}
		public override void ReplayTimeline() {
		}
		public static CharaData GetCharaData(int nTrackID) {
			// A linear scan by track id that returns the first match, or null.
			foreach (KeyValuePair<string, CharaData> pair in s_dicCharaTrack) {
				if (pair.Value.m_cTrackActor.m_nTrackId == nTrackID) {
					return pair.Value;
				}
			}
			return null;
		}
		public static CharaData GetCharaData(TrackBaseData cTrack) {
			// Resolves the actor track name from the track first, then looks it up. Returns null
			// if that name is absent.
			string str = GetActorTrackName(cTrack);
			if (!s_dicCharaTrack.ContainsKey(str)) {
				return null;
			}
			CharaData cChara = s_dicCharaTrack[str];

			return cChara;
		}
		/// <summary>
		/// キャラクターリセット
		/// </summary>
		public static void AllCharaReset() {
			foreach (KeyValuePair<string, CharaData> cPair in s_dicCharaTrack) {
				CharaData cChara = cPair.Value;
				Transform cTransform = cChara.m_cInstance.transform;
				
				// Restores the transform from the character's track actor data through
				// TimelineControlUtil, then stops its motion.
				TimelineControlUtil.ResetTransform(cChara.m_cTrackActor, cTransform);

				cChara.m_cCharaActor.StopMotion();
			}
		}

		public override GameObject GetTrackActorFromGameObject(TrackActorData cActor) {
			if (!s_dicCharaTrack.ContainsKey(cActor.m_strTrackName)) {
				return null;
			}
			GameObject cChara = s_dicCharaTrack[cActor.m_strTrackName].m_cInstance;
			return cChara;
		}
		/// <summary>
		/// 作成時のトラック名から、現在のトラック名に変更する。
		/// TimelineControlCharaActorのInitialize前にロードするとエラーになる
		/// </summary>
		public static string RenameTrack(TrackBaseData cTrack) {
			// Moves the entry from its track name to its instance's name. For example, key
			// "Track1" with instance "CharaA" becomes key "CharaA". Returns the new key, or an
			// empty string if the old name is absent. If another entry already uses the instance
			// name, Add throws after the old key has already been removed.
			var strbefore = GetActorTrackName(cTrack);
			if (!s_dicCharaTrack.ContainsKey(strbefore)) {
				return string.Empty;
			}
			CharaData cChara = s_dicCharaTrack[strbefore];
			s_dicCharaTrack.Remove(strbefore);
			var strafter = cChara.m_cInstance.name;
			s_dicCharaTrack.Add(strafter, cChara);
			return strafter;
		}

		public static Transform GetCharaRoot() {
			// Depends on Awake having run, since GetInstance and m_cCharaRoot are both set up
			// there.
			return GetInstance().m_cCharaRoot;
		}
	}
}
