// Stand-in for Unity (UnityEngine.Video): VideoPlayer keeping its url and audio targets; a url video plays for the length its MP4 header (mvhd) gives, on game time (nothing is shown or heard).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		bool m_bPlaying;
		float m_fStartTime, m_fLength;
		/// <summary>音声トラック → 出力先</summary>
		Dictionary<ushort, AudioSource> m_dicAudioTargets = new Dictionary<ushort, AudioSource>();

		public string url { get; set; } = "";
		/// <summary>再生を始めてから動画の長さがたつまで再生中</summary>
		public bool isPlaying { get { return m_bPlaying && Time.time - m_fStartTime < m_fLength; } }

		public void Play()
		{
			m_bPlaying = true;
			m_fStartTime = Time.time;
			m_fLength = ReadLength(url);
		}
		public void Stop() { m_bPlaying = false; }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { m_dicAudioTargets[trackIndex] = source; }

		/// <summary>MP4 の mvhd(ムービーヘッダー)の duration / timescale 秒。読めなければ 0</summary>
		static float ReadLength(string strUrl)
		{
			byte[] a = File.Exists(strUrl) ? File.ReadAllBytes(strUrl) : new byte[0];
			int n = Encoding.Latin1.GetString(a).IndexOf("mvhd", StringComparison.Ordinal);
			if (n < 0) return 0f;
			// version 1 は日時と duration が 64 ビット
			bool bV1 = a[n + 4] == 1;
			int nScale = n + (bV1 ? 24 : 16);
			ulong nDuration = bV1 ? BinaryPrimitives.ReadUInt64BigEndian(a.AsSpan(nScale + 4)) : BinaryPrimitives.ReadUInt32BigEndian(a.AsSpan(nScale + 4));
			return (float)nDuration / BinaryPrimitives.ReadUInt32BigEndian(a.AsSpan(nScale));
		}
	}
}
