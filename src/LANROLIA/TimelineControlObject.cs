/*
 * Drives the transforms of timeline object actors held in a static table keyed by track name. The
 * SetMove overrides snap one channel (position, scale or Euler angle) to its start value. When a
 * target is given, they also store the target, duration, start time and curves in that channel's
 * interpolation state. Update asks the base helpers for each channel's current value every frame
 * and writes non-null results to the local transform. PlayTimeline resets transforms from first
 * keys, StopTimeline drops pending interpolation, and the delete methods destroy instances and
 * remove their entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
	public class TimelineControlObject : TimelineControlBase
	{
		[SerializeField]
		private ObjectPoolManager m_cObjectPoolManager;

		private Transform m_cObjectRoot;

		/// <summary>
		/// Static, so every instance of this controller shares the table and it outlives any one of
		/// them; lookups return early, null or 0 when a name is absent.
		/// </summary>
		private static Dictionary<string, ObjectData> s_dicObjectTrack = new Dictionary<string, ObjectData>();

		#region UnityMethod
		// Use this for initialization
		void Awake()
		{
			RegisterControl( ECOMMAND_TYPE.eOBJECT, this );

			m_cObjectRoot = transform;
		}
		#endregion

		#region Accessor
		public static new TimelineControlObject GetInstance()
		{
			return GetInstance<TimelineControlObject>( ECOMMAND_TYPE.eOBJECT );
		}
		#endregion

		// Update is called once per frame
		void Update()
		{
			// All three channels are evaluated before any is applied, and a null result leaves
			// that part of the transform unchanged for this frame.
			foreach( KeyValuePair<string, ObjectData> pair in s_dicObjectTrack )
			{
				ObjectData cData = pair.Value;
				Transform cTrans = cData.m_cInstance.transform;

				Vector3? vPos	 = GetLerp( ref cData.m_cPos );
				Vector3? vScale	 = GetLerp( ref cData.m_cScale );
				Vector3? vAngle	 = GetLerpAngle( ref cData.m_cAngle );

				if( vPos != null )
				{
					cTrans.localPosition = vPos.Value;
				}
				if( vScale != null )
				{
					cTrans.localScale = vScale.Value;
				}
				if( vAngle != null )
				{
					cTrans.localEulerAngles = vAngle.Value;
				}
			}
		}

		public static void RequestObjectModel( TrackActorData cTrack, string strPath )
		{
		}

		public override void DeleteActor( TrackActorData cActor )
		{
			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}

			GameObject cInstance = s_dicObjectTrack[cActor.m_strTrackName].m_cInstance;
			Destroy( cInstance );
			s_dicObjectTrack.Remove( cActor.m_strTrackName );
		}

		public override void AllDeleteActor()
		{
			foreach( KeyValuePair<string, ObjectData> pair in s_dicObjectTrack )
			{
				Destroy( pair.Value.m_cInstance );
			}

			s_dicObjectTrack.Clear();
		}

		/// <summary>
		/// When vNext is given, fMoveTime must be given too, because its Value is read in that
		/// branch and a null would throw InvalidOperationException. Without vNext, only the start
		/// value is stored and written to the transform, and earlier target fields stay in place.
		/// SetMoveScale and SetMoveAngle follow the same steps for their channels.
		/// </summary>
		public override void SetMovePosition( TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null )
		{
			TrackActorData cActor = cTrack.m_cActorTrack;

			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			ObjectData cData = s_dicObjectTrack[cActor.m_strTrackName];
			cData.m_cPos.m_vStart = vStart;

			cData.m_cInstance.transform.localPosition = vStart;

			if( vNext != null )
			{
				cData.m_cPos.m_vNext		= vNext.Value;
				cData.m_cPos.m_fChangeTime	= fMoveTime.Value;
				cData.m_cPos.m_fStartTime	= Time.time;
				cData.m_cPos.m_cCurve		= cCurve;
			}
		}
		public override void SetMoveScale( TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null )
		{
			TrackActorData cActor = cTrack.m_cActorTrack;

			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			ObjectData cData = s_dicObjectTrack[cActor.m_strTrackName];
			cData.m_cScale.m_vStart = vStart;

			cData.m_cInstance.transform.localScale = vStart;

			if( vNext != null )
			{
				cData.m_cScale.m_vNext		= vNext.Value;
				cData.m_cScale.m_fChangeTime = fMoveTime.Value;
				cData.m_cScale.m_fStartTime	= Time.time;
				cData.m_cScale.m_cCurve		= cCurve;
			}
		}
		public override void SetMoveAngle( TrackBehaviourData cTrack, Vector3 vStart, Vector3? vNext = null, float? fMoveTime = null, AnimationCurve[] cCurve = null )
		{
			TrackActorData cActor = cTrack.m_cActorTrack;

			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			ObjectData cData = s_dicObjectTrack[cActor.m_strTrackName];
			cData.m_cAngle.m_vStart = vStart;

			cData.m_cInstance.transform.localEulerAngles = vStart;

			if( vNext != null )
			{
				cData.m_cAngle.m_fStartTime	= Time.time;
				cData.m_cAngle.m_vNext	= vNext.Value;
				cData.m_cAngle.m_fChangeTime	= fMoveTime.Value;
				cData.m_cAngle.m_cCurve		= cCurve;
			}
		}

		public override void SetActive( TrackBehaviourData cTrack, bool bActive )
		{
			TrackActorData cActor = cTrack.m_cActorTrack;

			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			ObjectData cData = s_dicObjectTrack[cActor.m_strTrackName];

			cData.m_cInstance.SetActive( bActive );
		}

		/// <summary>
		/// Keys by GetActorTrackName rather than m_strTrackName, so the resolved name must match
		/// the table key, which may be one assigned by RenameTrack.
		/// </summary>
		public override Transform GetTrans( TrackBaseData cTrack )
		{
			string strKey = GetActorTrackName( cTrack );
			if( !s_dicObjectTrack.ContainsKey( strKey ) )
			{
				return null;
			}

			ObjectData cData = s_dicObjectTrack[strKey];

			return cData.m_cInstance.transform;
		}

		/// <summary>
		/// For each entry, TimelineControlUtil.ResetTransform applies the first key of each
		/// behaviour track of m_cTrackActor; it does nothing when that actor is null.
		/// </summary>
		public static void AllCharaReset()
		{
			foreach( KeyValuePair<string, ObjectData> pair in s_dicObjectTrack )
			{
				ObjectData cData = pair.Value;
				Transform cTrans = cData.m_cInstance.transform;

				TimelineControlUtil.ResetTransform( cData.m_cTrackActor, cTrans );
			}
		}

		#region TimelineControlBase
		public override void PlayTimeline()
		{
			AllCharaReset();
		}
		public override void StopTimeline()
		{
			foreach( KeyValuePair<string, ObjectData> pair in s_dicObjectTrack )
			{
				ObjectData cData = pair.Value;

				// New Vector3Lerp instances discard every stored start, target, duration and
				// curve; the transforms keep their current values because nothing here writes
				// them.
				cData.m_cPos   = new Vector3Lerp();
				cData.m_cScale = new Vector3Lerp();
				cData.m_cAngle = new Vector3Lerp();
			}
		}
		public override void PauseTimeline()
		{
		}
		public override void ReplayTimeline()
		{
		}

		public override GameObject GetTrackActorFromGameObject( TrackActorData cActor )
		{
			if( !s_dicObjectTrack.ContainsKey( cActor.m_strTrackName ) )
			{
				return null;
			}

			GameObject cInstance = s_dicObjectTrack[cActor.m_strTrackName].m_cInstance;

			return cInstance;
		}
		#endregion

		/// <summary>
		/// Re-keys an entry from the resolved track name to its instance's GameObject name and
		/// returns that key, or an empty string when the old key is absent. The old key is removed
		/// first, so keeping the same name works, but Add throws ArgumentException if another entry
		/// already holds the new name.
		/// </summary>
		public static string RenameTrack( TrackBaseData cTrack )
		{
			string strKey = GetActorTrackName( cTrack );

			if( !s_dicObjectTrack.ContainsKey( strKey ) )
			{
				return string.Empty;
			}
			ObjectData cData = s_dicObjectTrack[strKey];
			s_dicObjectTrack.Remove( strKey );

			string strName = cData.m_cInstance.name;

			s_dicObjectTrack.Add( strName, cData );

			return strName;
		}

		public static int GetObjectType( TrackActorData cTrack )
		{
			if( !s_dicObjectTrack.ContainsKey( cTrack.m_strTrackName ) )
			{
				return 0;
			}

			return s_dicObjectTrack[cTrack.m_strTrackName].m_nObjectType;
		}
	}
}
