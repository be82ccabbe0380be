/*
 * Animates Unity's global Time.timeScale from the timeline. SetTimeScale applies a scale at once
 * and, when a next value is given, stores the start, target, duration, curve and start time in
 * m_cTimeLerp; Update then writes each non-null value from GetLerpFloat to Time.timeScale.
 */
using UnityEngine;

namespace LANROLIA
{
	public class TimelineControlTime : TimelineControlBase
	{
		[SerializeField,Range(0.0f, 2.0f)]
		private float m_fTimeScale = 1.0f;
		public static float TimeScale
		{
			get { return GetInstance().m_fTimeScale; }
			set { GetInstance().m_fTimeScale = value; }
		}

		private FloatLerp m_cTimeLerp = new FloatLerp();

		#region UnityMethod
		// Use this for initialization
		void Awake()
		{
			RegisterControl( ECOMMAND_TYPE.eTIME, this );
		}
		#endregion

		#region Accessor
		public static new TimelineControlTime GetInstance()
		{
			return GetInstance<TimelineControlTime>( ECOMMAND_TYPE.eTIME );
		}
		#endregion

		// Update is called once per frame
		void Update()
		{
			float? fTimeScale = GetLerpFloat( ref m_cTimeLerp );

			if( fTimeScale != null )
			{
				Time.timeScale = fTimeScale.Value;
			}
		}

		#region TimelineControlBase
		public override void PlayTimeline()
		{
			base.PlayTimeline();
		}
		public override void StopTimeline()
		{
			base.StopTimeline();
		}
		public override void ReplayTimeline()
		{
			base.ReplayTimeline();
		}
		public override void PauseTimeline()
		{
			base.PauseTimeline();
		}

		public override GameObject GetTrackActorFromGameObject( TrackActorData cActor )
		{
			return gameObject;
		}
		#endregion

		/// <summary>
		/// Replaces the lerp state on each call, so a pending change is dropped even when
		/// fNextScale is null; in that case only m_fStart is set, and fMoveTime and cCurve are
		/// ignored.
		/// </summary>
		public void SetTimeScale( float fScale, float? fNextScale, float fMoveTime, AnimationCurve cCurve )
		{
			m_cTimeLerp	= new FloatLerp();

			if( fNextScale != null )
			{
				m_cTimeLerp.m_fStartTime	= Time.time;
				m_cTimeLerp.m_fChangeTime	= fMoveTime;
				m_cTimeLerp.m_fNext			= fNextScale.Value;
				m_cTimeLerp.m_cCurve		= cCurve;
			}

			m_cTimeLerp.m_fStart = fScale;

			Time.timeScale = fScale;
		}
	}
}
