/*
 * Plays sound effects for timeline tracks on the AudioSource components of this GameObject.
 * RegisterSE loads a clip per track name and binds it to a source. SetActive starts or stops that
 * track, PauseTimeline saves each source's time and ReplayTimeline resumes from it. Play, Stop and
 * the delete calls silence sources and clear their clips. All of this state lives in a static
 * table keyed by track name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
	/// <summary>
	/// Per-track record; m_fPauseTime holds the position saved by PauseTimeline and is zero
	/// otherwise.
	/// </summary>
	public class AudioSEData
	{
		public int m_nSeID;
		public AudioClip m_cAudioClip;
		public TrackActorData m_cTrackActor;
		public SelroZa.SoundSEInfo m_cInfo;
		public AudioSource m_cAudioSource;
		public float m_fPauseTime;
	}

	public class TimelineControlSE : TimelineControlBase
	{
		private static Transform s_cSoundRoot = null;

		private static Dictionary<string, AudioSEData> s_dicAudioTable = new Dictionary<string, AudioSEData>();

		#region UnityMethod
		// Use this for initialization
		void Awake()
		{
			RegisterControl( ECOMMAND_TYPE.eSE, this );

			s_cSoundRoot = transform;

			m_aAudioSources = GetComponents<AudioSource>();
		}
		#endregion

		#region Accessor
		public static new TimelineControlSE GetInstance()
		{
			return GetInstance<TimelineControlSE>( ECOMMAND_TYPE.eSE );
		}
		#endregion

		private AudioSource[] m_aAudioSources;

		/// <summary>
		/// A track name already in the table is rejected with an error log. GetFreeAudioSource
		/// calls GetInstance, so the SE controller must have run Awake before any registration.
		/// </summary>
		static public void RegisterSE( TrackActorData cTrack, SelroZa.SoundSEInfo cInfo )
		{
			if( s_dicAudioTable.ContainsKey( cTrack.m_strTrackName ) )
			{
				Debug.LogError( "[RegisterSE] 既に登録済みです。" );
				return;
			}

			string strPath = SoundManager.SE_FOLDER_PATH + cInfo.filename;

			int nIndex = s_dicAudioTable.Count;

			AudioSEData cData = new AudioSEData();
			cData.m_cAudioClip  = Resources.Load<AudioClip>( strPath );
			cData.m_cTrackActor = cTrack;
			cData.m_cInfo = cInfo;
			cData.m_nSeID = cInfo.id;
			cData.m_cAudioSource = GetFreeAudioSource( nIndex );

			s_dicAudioTable.Add( cTrack.m_strTrackName, cData );
		}

		/// <summary>
		/// Returns the first source, in component order, that no registered entry uses. When all
		/// are taken, it falls back to the source at nIndex, the count of entries registered before
		/// this one, so two tracks can then share a source.
		/// </summary>
		private static AudioSource GetFreeAudioSource( int nIndex )
		{
			AudioSource[] aSources = GetInstance().m_aAudioSources;
			foreach( var cSource in aSources )
			{
				bool bUsed = false;
				foreach( var j in s_dicAudioTable.Values )
				{
					if( j.m_cAudioSource == cSource ) { bUsed = true; }
				}
				if( !bUsed ) { return cSource; }
			}
			return aSources[nIndex];
		}

		#region TimelineControlBase
		public override void SetActive( TrackBehaviourData cTrack, bool bActive )
		{
			TrackActorData cActor = cTrack.m_cActorTrack;

			if( !s_dicAudioTable.ContainsKey( cActor.m_strTrackName ) )
			{
				Debug.LogError( "[RegisterSE] 再生エラー" );
				return;
			}

			AudioSEData cData = s_dicAudioTable[cActor.m_strTrackName];

			if( bActive )
			{
				cData.m_cAudioSource.loop = cData.m_cInfo.loop;
				cData.m_cAudioSource.volume = cData.m_cInfo.max_volume;
				cData.m_cAudioSource.clip = cData.m_cAudioClip;
				cData.m_cAudioSource.Play();

				// time is set after Play so the clip starts from its beginning.
				cData.m_cAudioSource.time = 0.0f;
			}
			else
			{
				cData.m_cAudioSource.Stop();
				cData.m_cAudioSource.clip = null;
			}
			cData.m_fPauseTime = 0.0f;
		}

		public override void PlayTimeline()
		{
			foreach( var j in s_dicAudioTable.Values )
			{
				j.m_fPauseTime = 0.0f;
				j.m_cAudioSource.Stop();
				j.m_cAudioSource.clip = null;
			}
		}
		public override void StopTimeline()
		{
			foreach( var j in s_dicAudioTable.Values )
			{
				j.m_fPauseTime = 0.0f;
				j.m_cAudioSource.Stop();
				j.m_cAudioSource.clip = null;
			}
		}
		public override void PauseTimeline()
		{
			foreach( var j in s_dicAudioTable.Values )
			{
				j.m_fPauseTime = j.m_cAudioSource.time;
				// A source that is not playing loses its clip here, which is how ReplayTimeline
				// knows to skip it.
				if( !j.m_cAudioSource.isPlaying ) { j.m_cAudioSource.clip = null; }
				j.m_cAudioSource.Stop();
			}
		}
		public override void ReplayTimeline()
		{
			foreach( var j in s_dicAudioTable.Values )
			{
				if( j.m_cAudioSource.clip == null ) { j.m_fPauseTime = 0.0f; continue; }
				j.m_cAudioSource.Play();
				// Seeks to the saved position after playback has started.
				j.m_cAudioSource.time = j.m_fPauseTime;
				j.m_fPauseTime = 0.0f;
			}
		}
		public override void AllDeleteActor()
		{
			foreach( var j in s_dicAudioTable.Values )
			{
				j.m_cAudioSource.Stop();
				j.m_cAudioSource.clip = null;
			}
			s_dicAudioTable.Clear();
		}

		public override void DeleteActor( TrackActorData cActor )
		{
			if( !s_dicAudioTable.ContainsKey( cActor.m_strTrackName ) )
			{
				return;
			}
			s_dicAudioTable[cActor.m_strTrackName].m_cAudioSource.Stop();
			s_dicAudioTable[cActor.m_strTrackName].m_cAudioSource.clip = null;
			s_dicAudioTable.Remove( cActor.m_strTrackName );
		}
		#endregion

		public static int GetSEID( TrackActorData cTrack )
		{
			if( !s_dicAudioTable.ContainsKey( cTrack.m_strTrackName ) )
			{
				return 0;
			}

			return s_dicAudioTable[cTrack.m_strTrackName].m_nSeID;
		}
	}
}
