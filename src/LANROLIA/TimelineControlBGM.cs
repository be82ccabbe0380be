/*
 * Plays background music for timeline tracks through one AudioSource on this component.
 * RegisterBgm loads a clip from Resources and stores it in a static table keyed by track name.
 * SetActive looks up that entry to start or stop playback. The pause and replay pair carry the
 * playback position between them in m_fPauseTime. The table is static, so its entries outlive a
 * single instance until AllDeleteActor clears it or DeleteActor removes one track.
 */
using System.Collections.Generic;
using LANROLIA;
using UnityEngine;

namespace LANROLIA {
	public class TimelineControlBGM : TimelineControlBase {
		private static Transform s_cSoundBgmRoot = null;

		// 音管理
		private AudioSource m_cAudioSource;

		/// <summary>
		/// Keyed by track name. A second RegisterBgm for the same name is rejected with an error
		/// and does not overwrite the entry.
		/// </summary>
		private static Dictionary<string, AudioBGMData> s_dicAudioTable = new Dictionary<string, AudioBGMData>();

		private float m_fPauseTime;

		#region MonoBehaviour

		private void Awake() {
			RegisterControl(ECOMMAND_TYPE.eBGM, this);
			s_cSoundBgmRoot = this.transform;

			m_cAudioSource = GetComponent<AudioSource>();
		}

		#endregion

		public static TimelineControlBGM GetInstance() {
			return GetInstance<TimelineControlBGM>(ECOMMAND_TYPE.eBGM);
		}

		public static void RegisterBgm(TrackActorData cTrack, SelroZa.SoundBGMInfo cInfo) {
			if (s_dicAudioTable.ContainsKey(cTrack.m_strTrackName)) {
				Debug.LogError("[RegisterBgm] 既に登録済みです。");
				return;
			}

			// For folder "a" and filename "b" this loads "sound/bgm/a/b". The entry is added even
			// if Resources.Load finds no clip and returns null.
			string strFilePath = cInfo.folder + "/" + cInfo.filename;
			AudioBGMData cSound = new AudioBGMData();
			cSound.m_cAudioClip = Resources.Load<AudioClip>("sound/bgm/" + strFilePath);
			cSound.m_cTrackActor = cTrack;
			cSound.m_cInfo = cInfo;
			cSound.m_nBgmID = cInfo.id;

			s_dicAudioTable.Add(cTrack.m_strTrackName, cSound);
		}

		public override void SetActive(TrackBehaviourData cTrack, bool bActive) {
			TrackActorData cActor = cTrack.m_cActorTrack;
			if (!s_dicAudioTable.ContainsKey(cActor.m_strTrackName)) {
				Debug.LogError("[RegisterBgm] 再生エラー");
				return;
			}

			AudioBGMData cData = s_dicAudioTable[cActor.m_strTrackName];

			if (bActive) {
				m_cAudioSource.loop = cData.m_cInfo.loop;
				m_cAudioSource.volume = cData.m_cInfo.max_volume;
				m_cAudioSource.clip = cData.m_cAudioClip;
				m_cAudioSource.Play();
				// Time is set after Play, so the clip always restarts from the beginning, even if
				// the same clip was already playing.
				m_cAudioSource.time = 0;
			} else {
				m_cAudioSource.Stop();
				m_cAudioSource.clip = null;
			}

			// Cleared on both branches so a later ReplayTimeline cannot resume from a position
			// left by an earlier pause.
			m_fPauseTime = 0.0f;
		}

		public override void PlayTimeline() {
			m_fPauseTime = 0.0f;
			GetInstance().m_cAudioSource.Stop();
			GetInstance().m_cAudioSource.clip = null;
		}

		public override void StopTimeline() {
		}

		public override void PauseTimeline() {
			m_fPauseTime = m_cAudioSource.time;
			// A source that was already stopped loses its clip, so ReplayTimeline takes its
			// null-clip early return instead of restarting a track that was not playing.
			if( !m_cAudioSource.isPlaying ) { m_cAudioSource.clip = null; }
			m_cAudioSource.Stop();
		}

		public override void ReplayTimeline() {
			if( m_cAudioSource.clip == null ) { m_fPauseTime = 0.0f; return; }
			m_cAudioSource.Play();
			m_cAudioSource.time = m_fPauseTime;
			m_fPauseTime = 0.0f;
		}

		public override void AllDeleteActor() {
			s_dicAudioTable.Clear();
			GetInstance().m_cAudioSource.Stop();
			GetInstance().m_cAudioSource.clip = null;
		}

		public override void DeleteActor(TrackActorData cActor) {
			if (!s_dicAudioTable.ContainsKey(cActor.m_strTrackName)) {
				return;
			}
			s_dicAudioTable.Remove(cActor.m_strTrackName);
		}

		/// <summary>
		/// Returns 0 for a track that was never registered or has been deleted.
		/// </summary>
		public static int GetBgmID(TrackActorData cTrack) {
			if (!s_dicAudioTable.ContainsKey(cTrack.m_strTrackName)) {
				return 0;
			}
			return s_dicAudioTable[cTrack.m_strTrackName].m_nBgmID;
		}
	}
}
