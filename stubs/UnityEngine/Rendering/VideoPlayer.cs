// Stand-in for Unity (UnityEngine.Video): VideoPlayer keeping its url and audio targets; a url video's length is unknown without decoding, so it plays until Stop (nothing is shown or heard).
using System.Collections.Generic;

namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		bool m_bPlaying;
		/// <summary>音声トラック → 出力先</summary>
		Dictionary<ushort, AudioSource> m_dicAudioTargets = new Dictionary<ushort, AudioSource>();

		public string url { get; set; } = "";
		public bool isPlaying { get { return m_bPlaying; } }

		public void Play() { m_bPlaying = true; }
		public void Stop() { m_bPlaying = false; }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { m_dicAudioTargets[trackIndex] = source; }
	}
}
