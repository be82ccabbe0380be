/*
 * Drives a single camera from timeline tracks. RegisterCamera binds the camera on this component's
 * GameObject to the first track that asks, and ignores later calls until DeleteActor releases it.
 * Each SetMove method applies its start value at once. When a target is given, it also arms an
 * interpolation in CameraData, which Update advances every frame. Every public entry point returns
 * early while no camera is registered.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LANROLIA {
	/// <summary>
	/// Per-track camera state. The three Vector3Lerp fields hold in-progress interpolations for
	/// position, Euler angles and scale.
	/// </summary>
	public class CameraData {
		public GameObject m_cInstance;
		public Camera m_cCamera;
		public TrackActorData m_cTrackActor;
		public Animation m_cAnimation;
		public Vector3Lerp m_cPos = new Vector3Lerp();
		public Vector3Lerp m_cAngle = new Vector3Lerp();
		public Vector3Lerp m_cScale = new Vector3Lerp();
	}

	public class TimelineControlCamera : TimelineControlBase {
		private const float MOTION_PLAY_INTERVAL = 0.00f;

		private const float DEFAULT_FOV = 22.0f;

		/// <summary>
		/// Shared by all calls. Null means no track owns the camera.
		/// </summary>
		private static CameraData s_cCameraTrack = null;

		private Vector3 m_vPos = GlobalParam.vZero;
		private Quaternion m_qRot = GlobalParam.qIdentity;
		/// <summary>
		/// A 180° turn about Y, applied last by CalcPlayRot.
		/// </summary>
		private Quaternion m_cUnityRot = Quaternion.Euler(0.0f, -180.0f, 0.0f);

		#region MonoBehaviour

		private void Awake() {
			RegisterControl(ECOMMAND_TYPE.eCAMERA, this);
		}

		#endregion

		public static TimelineControlCamera GetInstance() {
			return GetInstance<TimelineControlCamera>(ECOMMAND_TYPE.eCAMERA);
		}

		private void Update() {
			if (s_cCameraTrack == null) {
				return;
			}

			CameraData cCamera = s_cCameraTrack;
			Transform cTransform = cCamera.m_cInstance.transform;

			// 補間
			Vector3? vPos = GetLerp(ref cCamera.m_cPos);
			Vector3? vScale = GetLerp(ref cCamera.m_cScale);
			Vector3? vAngle = GetLerpAngle(ref cCamera.m_cAngle);

			// A null interpolation result leaves that property as it is for this frame.
			if (vPos != null) {
				cTransform.localPosition = (Vector3) vPos;
			}

			if (vAngle != null) {
				cTransform.localEulerAngles = (Vector3) vAngle;
			}

			// 視野角
			if (vScale != null) {
				// The x component of the scale interpolation drives the field of view. For
				// example, a scale target of (30,1,1) eases the FOV toward 30. SetMoveScale, by
				// contrast, writes its start value straight to localScale.
				cCamera.m_cCamera.fieldOfView = ((Vector3) vScale).x;
			}
		}

		private Vector3 CalcPlayPos(Vector3 vPos) {
			// Rotates the point by m_qRot, then offsets it by m_vPos. With the default identity
			// rotation and zero offset, the point comes back unchanged.
			return m_qRot * vPos + m_vPos;
		}

		private Quaternion CalcPlayRot(Quaternion qRot) {
			// Appends the 180° yaw. With the default m_qRot, an identity input yields a rotation
			// whose forward axis points along -Z.
			return m_qRot * qRot * m_cUnityRot;
		}
		
		public static void RegisterCamera(TrackActorData cTrack) {
			if (s_cCameraTrack != null) {
				return;
			}

			s_cCameraTrack = new CameraData();
			s_cCameraTrack.m_cInstance = GetInstance().gameObject;
			s_cCameraTrack.m_cCamera = s_cCameraTrack.m_cInstance.GetComponent<Camera>();
			s_cCameraTrack.m_cTrackActor = cTrack;
			s_cCameraTrack.m_cAnimation = s_cCameraTrack.m_cCamera.GetComponent<Animation>();
		}

		public override void SetMovePosition(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if(s_cCameraTrack == null) {
				return;
			}

			s_cCameraTrack.m_cPos.m_vStart = vStart;
			// The start value is applied immediately, so the camera jumps there even when no
			// target follows.
			s_cCameraTrack.m_cInstance.transform.localPosition = vStart;

			if (vNext != null) {
				s_cCameraTrack.m_cPos.m_vNext = (Vector3) vNext;
				// When vNext is given, fMoveTime must also be given. Casting a null float? to
				// float throws InvalidOperationException.
				s_cCameraTrack.m_cPos.m_fChangeTime = (float) fMoveTime;
				// Interpolation time is measured from the frame of this call.
				s_cCameraTrack.m_cPos.m_fStartTime = Time.time;
				s_cCameraTrack.m_cPos.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// カメラの角度設定
		/// </summary>
		public override void SetMoveAngle(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null,
			float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if (s_cCameraTrack == null) {
				return;
			}

			s_cCameraTrack.m_cAngle.m_vStart = vStart;
			s_cCameraTrack.m_cInstance.transform.localEulerAngles = vStart;

			if (vNext != null) {
				s_cCameraTrack.m_cAngle.m_fStartTime = Time.time;
				s_cCameraTrack.m_cAngle.m_vNext = (Vector3) vNext;
				s_cCameraTrack.m_cAngle.m_fChangeTime = (float) fMoveTime;
				s_cCameraTrack.m_cAngle.m_cCurve = cCurve;
			}
		}

		/// <summary>
		/// スケールを設定
		/// </summary>
		public override void SetMoveScale(TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null,
			float? fMoveTime = null, AnimationCurve[] cCurve = null) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if (s_cCameraTrack == null) {
				return;
			}

			s_cCameraTrack.m_cScale.m_vStart = vStart;
			s_cCameraTrack.m_cInstance.transform.localScale = vStart;

			if (vNext != null) {
				s_cCameraTrack.m_cScale.m_fStartTime = Time.time;
				s_cCameraTrack.m_cScale.m_vNext = (Vector3) vNext;
				s_cCameraTrack.m_cScale.m_fChangeTime = (float) fMoveTime;
				s_cCameraTrack.m_cScale.m_cCurve = cCurve;
			}
		}

		public override void PlayAnimation(TrackBehaviourData cTrack, string strClipName) {
			if (s_cCameraTrack == null) {
				return;
			}

			// QueueMode.PlayNow starts the clip immediately instead of waiting behind clips
			// already queued.
			s_cCameraTrack.m_cAnimation.PlayQueued(strClipName, QueueMode.PlayNow);
		}

		public override void SetActive(TrackBehaviourData cTrack, bool bActive) {
			TrackActorData cActor = cTrack.m_cActorTrack;

			if (s_cCameraTrack == null) {
				return;
			}
			
			s_cCameraTrack.m_cInstance.SetActive(bActive);
		}

		public override Transform GetTrans(TrackBaseData cTrack) {
			var strName = GetActorTrackName(cTrack);
			if (s_cCameraTrack == null) {
				return null;
			}

			return s_cCameraTrack.m_cInstance.transform;
		}

		public override void AllDeleteActor() {
			// Passes the registered actor so that DeleteActor's identity check succeeds. When
			// nothing is registered, it passes null and DeleteActor returns early.
			DeleteActor(s_cCameraTrack != null ? s_cCameraTrack.m_cTrackActor : null);
		}

		public override void DeleteActor(TrackActorData cActor) {
			if(s_cCameraTrack == null) {
				return;
			}

			// Only the track that registered the camera can release it. This is a reference
			// comparison.
			if(s_cCameraTrack.m_cTrackActor != cActor) {
				return;
			}

			// Restores a fixed default pose and FOV before releasing the camera, so the next
			// RegisterCamera starts from a known state.
			s_cCameraTrack.m_cInstance.transform.localPosition = new Vector3(0.0f, 3.0f, -5.0f);
			s_cCameraTrack.m_cInstance.transform.localEulerAngles = new Vector3(10.0f, 0.0f, 0.0f);
			s_cCameraTrack.m_cInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			s_cCameraTrack.m_cCamera.fieldOfView = DEFAULT_FOV;

			s_cCameraTrack = null;
		}

		/// <summary>
		/// The argument is ignored. Every caller gets the one shared CameraData, or null.
		/// </summary>
		public static CameraData GetCameraData(TrackBaseData cTrack) {
			if(s_cCameraTrack == null) {
				return null;
			}

			return s_cCameraTrack;
		}

		public static void CameraReset() {
			if (s_cCameraTrack == null) {
				return;
			}

			Transform cTrans = s_cCameraTrack.m_cInstance.transform;
			
			// Restores the transform from the registered track actor's data through
			// TimelineControlUtil.
			TimelineControlUtil.ResetTransform(s_cCameraTrack.m_cTrackActor, cTrans);

		}


		public override void PlayTimeline() {
			if (s_cCameraTrack == null) {
				return;
			}

			CameraReset();
		}

		public override void StopTimeline(){
			if (s_cCameraTrack == null) {
				return;
			}

			// Drops any in-progress position and angle interpolation. The scale interpolation, and
			// with it any FOV easing, is left as it is.
			s_cCameraTrack.m_cPos = new Vector3Lerp();
			s_cCameraTrack.m_cAngle = new Vector3Lerp();
		}

		public override void PauseTimeline() {
			// nop.
		}

		public override GameObject GetTrackActorFromGameObject(TrackActorData cActor) {
			if (s_cCameraTrack == null) {
				return null;
			}
			GameObject cCamera = s_cCameraTrack.m_cInstance;
			return cCamera;
		}
	}
}
