// Stand-in for Unity (UnityEngine): ParticleSystem; its modules write through to it, play state and particle count are worked out from Time.time, duration/loop and Unity's default rate and lifetime (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode { Constant = 0 }
	public enum ParticleSystemGradientMode { Color = 0 }

	public class ParticleSystem : Component
	{
		// 設定(モジュールから書く)。既定値は Unity と同じ
		float m_fDuration = 5f;
		bool m_bLoop = true;
		MinMaxGradient m_cStartColor = new MinMaxGradient { mode = ParticleSystemGradientMode.Color, color = Color.white };
		bool m_bStartRotation3D;
		MinMaxCurve m_cStartRotationX, m_cStartRotationY, m_cStartRotationZ;
		bool m_bEmissionEnabled = true;
		SkinnedMeshRenderer m_cShapeSkinnedMeshRenderer;
		/// <summary>パーティクルの寿命(秒)・毎秒の放出数・最大数(ゲームは変えないので Unity の既定値のまま)</summary>
		const float START_LIFETIME = 5f, RATE_OVER_TIME = 10f;
		/// <summary>
		/// These values are fixed here, whereas Unity lets main.maxParticles, main.startLifetime
		/// and emission.rateOverTime be changed.
		/// </summary>
		const int MAX_PARTICLES = 1000;

		// 再生状態: システム内の時計 = m_fClockBase + (動いていれば Time.time - m_fClockFrom)
		bool m_bPlayed, m_bStopped, m_bClockRunning;
		float m_fClockBase, m_fClockFrom;
		/// <summary>放出が終わる時計の時刻(Play で duration/loop から決め、Stop で縮める)</summary>
		float m_fEmitEnd;
		/// <summary>Clear した時計の時刻(それより前に出たものは消えた)</summary>
		float m_fClearAt;
		/// <summary>SetParticles で置いたパーティクルの消える時計の時刻</summary>
		List<float> m_lstSetDeath = new List<float>();

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }

		float Clock { get { return m_fClockBase + (m_bClockRunning ? Time.time - m_fClockFrom : 0f); } }

		public int particleCount
		{
			get
			{
				float t = Clock;
				int n = 0;
				if (m_bEmissionEnabled)
				{
					float fFrom = Math.Max(Math.Max(0f, t - START_LIFETIME), m_fClearAt);
					float fTo = Math.Min(t, m_fEmitEnd);
					if (fTo > fFrom) n = (int)(RATE_OVER_TIME * (fTo - fFrom));
				}
				foreach (var f in m_lstSetDeath) if (f > t) n++;
				return Math.Min(n, MAX_PARTICLES);
			}
		}
		bool AliveSelf { get { return (m_bEmissionEnabled && Clock < m_fEmitEnd) || particleCount > 0; } }
		public bool isPlaying { get { return m_bClockRunning && !m_bStopped && AliveSelf; } }

		IEnumerable<ParticleSystem> Systems(bool bWithChildren)
		{
			if (!bWithChildren || gameObject == null) return new[] { this };
			return gameObject.GetComponentsInChildren<ParticleSystem>(true);
		}

		void Restart()
		{
			m_bPlayed = true;
			m_bStopped = false;
			m_fClockBase = 0f;
			m_fClockFrom = Time.time;
			m_fEmitEnd = m_bLoop ? float.PositiveInfinity : m_fDuration;
			m_fClearAt = 0f;
			m_lstSetDeath.Clear();
		}

		/// <summary>止まっていれば最初から、一時停止中なら続きから</summary>
		public void Play()
		{
			// Children are always included, as Unity's Play() does by default; there is no
			// overload here that takes withChildren.
			foreach (var ps in Systems(true))
			{
				if (ps.isPlaying) continue;
				if (ps.m_bPlayed && !ps.m_bStopped && !ps.m_bClockRunning) ps.m_fClockFrom = Time.time;
				else ps.Restart();
				ps.m_bClockRunning = true;
			}
		}
		/// <summary>放出を止める(出ているパーティクルは寿命まで残る)</summary>
		public void Stop()
		{
			foreach (var ps in Systems(true))
			{
				if (!ps.m_bPlayed || ps.m_bStopped) continue;
				ps.m_bStopped = true;
				ps.m_fEmitEnd = Math.Min(ps.m_fEmitEnd, ps.Clock);
			}
		}
		public void Clear()
		{
			foreach (var ps in Systems(true))
			{
				ps.m_fClearAt = ps.Clock;
				ps.m_lstSetDeath.Clear();
			}
		}
		/// <summary>パーティクルが残っているか、まだ放出するか</summary>
		public new bool IsAlive()
		{
			foreach (var ps in Systems(true)) if (ps.AliveSelf) return true;
			return false;
		}
		/// <summary>t 秒進めて一時停止する</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (var ps in Systems(withChildren))
			{
				float fNow = ps.Clock;
				if (restart || !ps.m_bPlayed || (ps.m_bClockRunning && !ps.m_bStopped && !ps.AliveSelf))
				{
					ps.Restart();
					fNow = 0f;
				}
				ps.m_bClockRunning = false;
				ps.m_fClockBase = fNow + t;
			}
		}
		/// <summary>放出中に loop/duration が変わったとき: ループを外せば今の周回の終わりで止まる</summary>
		void UpdateEmitEnd()
		{
			float t = Clock;
			if (!m_bPlayed || m_bStopped || t >= m_fEmitEnd) return;
			m_fEmitEnd = m_bLoop ? float.PositiveInfinity : Math.Max(m_fDuration, (float)Math.Ceiling(t / m_fDuration) * m_fDuration);
		}
		/// <summary>今のパーティクルを、渡したうち先頭 size 個に置き換える</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			float t = Clock;
			m_fClearAt = t;
			m_lstSetDeath.Clear();
			for (int i = 0; i < size && i < particles.Length; i++)
			{
				if (particles[i].m_fRemainingLifetime > 0f) m_lstSetDeath.Add(t + particles[i].m_fRemainingLifetime);
			}
		}

		/// <summary>
		/// Only the remaining lifetime is kept, and not publicly; Unity's Particle also carries
		/// position, velocity, colour and more.
		/// </summary>
		public struct Particle
		{
			/// <summary>残り寿命(既定 0 = 死んでいる)</summary>
			internal float m_fRemainingLifetime;
		}

		/// <summary>
		/// Only the Constant mode and a constant value exist, while Unity's MinMaxCurve also has
		/// curve and random-between modes.
		/// </summary>
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode { get; set; }
			public float constant { get; set; }
		}

		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode { get; set; }
			public Color color { get; set; }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_cSystem;
			internal MainModule(ParticleSystem cSystem) { m_cSystem = cSystem; }

			public float duration { get { return m_cSystem.m_fDuration; } set { m_cSystem.m_fDuration = value; m_cSystem.UpdateEmitEnd(); } }
			public bool loop { get { return m_cSystem.m_bLoop; } set { m_cSystem.m_bLoop = value; m_cSystem.UpdateEmitEnd(); } }
			public MinMaxGradient startColor { get { return m_cSystem.m_cStartColor; } set { m_cSystem.m_cStartColor = value; } }
			public bool startRotation3D { get { return m_cSystem.m_bStartRotation3D; } set { m_cSystem.m_bStartRotation3D = value; } }
			/// <summary>Unity と同じく startRotationZ と同じもの</summary>
			public MinMaxCurve startRotation { get { return startRotationZ; } set { startRotationZ = value; } }
			public MinMaxCurve startRotationX { get { return m_cSystem.m_cStartRotationX; } set { m_cSystem.m_cStartRotationX = value; } }
			public MinMaxCurve startRotationY { get { return m_cSystem.m_cStartRotationY; } set { m_cSystem.m_cStartRotationY = value; } }
			public MinMaxCurve startRotationZ { get { return m_cSystem.m_cStartRotationZ; } set { m_cSystem.m_cStartRotationZ = value; } }
		}

		/// <summary>
		/// Only enabled exists here; Unity's EmissionModule also has rateOverTime, bursts and more.
		/// </summary>
		public struct EmissionModule
		{
			readonly ParticleSystem m_cSystem;
			internal EmissionModule(ParticleSystem cSystem) { m_cSystem = cSystem; }

			public bool enabled { get { return m_cSystem.m_bEmissionEnabled; } set { m_cSystem.m_bEmissionEnabled = value; } }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_cSystem;
			internal ShapeModule(ParticleSystem cSystem) { m_cSystem = cSystem; }

			public SkinnedMeshRenderer skinnedMeshRenderer { get { return m_cSystem.m_cShapeSkinnedMeshRenderer; } set { m_cSystem.m_cShapeSkinnedMeshRenderer = value; } }
		}
	}
}
