// Stand-in for Unity (UnityEngine): AudioSource, AudioClip and AudioListener keeping what is set; playback time runs from Time.unscaledTime, nothing is heard.
namespace UnityEngine
{
	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2 }

	/// <summary>音声クリップ(波形のデータはないので長さ 0 秒)</summary>
	public class AudioClip : Object
	{
		/// <summary>サンプル位置と秒の換算に使う周波数</summary>
		internal const int FREQUENCY = 44100;

		AudioDataLoadState m_eLoadState = AudioDataLoadState.Unloaded;

		public float length { get { return 0f; } }
		public AudioDataLoadState loadState { get { return m_eLoadState; } }
		/// <summary>読むデータはないのですぐ読み込み済みになる</summary>
		public bool LoadAudioData()
		{
			m_eLoadState = AudioDataLoadState.Loaded;
			return true;
		}
	}

	public class AudioListener : Behaviour { }

	/// <summary>
	/// 再生位置 = m_fStartPos + (Time.unscaledTime - m_fStartTime)。ループなら Stop まで、
	/// そうでなければクリップの長さまで再生中。
	/// </summary>
	public class AudioSource : Behaviour
	{
		AudioClip m_cClip;
		bool m_bPlaying;
		float m_fStartTime, m_fStartPos;
		float m_fVolume = 1f;

		/// <summary>Unity と同じく 0～1 に収める</summary>
		public float volume { get { return m_fVolume; } set { m_fVolume = Mathf.Clamp01(value); } }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>別のクリップにすると再生は止まる</summary>
		public AudioClip clip
		{
			get { return m_cClip; }
			set
			{
				if (ReferenceEquals(m_cClip, value)) return;
				Stop();
				m_cClip = value;
			}
		}

		float Position() { return m_fStartPos + (Time.unscaledTime - m_fStartTime); }

		/// <summary>
		/// Because AudioClip.length is always 0 here, a source that doesn't loop never reports
		/// playing, whereas in Unity it stays playing until the clip ends.
		/// </summary>
		public bool isPlaying { get { return m_bPlaying && m_cClip != null && (loop || Position() < m_cClip.length); } }

		public float time
		{
			get
			{
				if (m_cClip == null) return 0f;
				if (!m_bPlaying) return m_fStartPos;
				float p = Position(), fLen = m_cClip.length;
				if (loop) return fLen > 0f ? p % fLen : 0f;
				return p < fLen ? p : 0f;
			}
			set
			{
				m_fStartPos = m_cClip != null ? Mathf.Clamp(value, 0f, m_cClip.length) : 0f;
				m_fStartTime = Time.unscaledTime;
			}
		}
		public int timeSamples
		{
			get { return (int)(time * AudioClip.FREQUENCY); }
			set { time = value / (float)AudioClip.FREQUENCY; }
		}

		/// <summary>頭から再生する(止めたあとに time を設定していればそこから)</summary>
		public void Play()
		{
			if (m_cClip == null) return;
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (m_bPlaying) m_fStartPos = 0f;
			m_bPlaying = true;
			m_fStartTime = Time.unscaledTime;
		}
		public void Stop()
		{
			m_bPlaying = false;
			m_fStartPos = 0f;
		}
	}
}
