// Stand-in for Unity (UnityEngine): legacy Animation with its clips and AnimationStates, timed from Time.time; no pose is computed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only StopAll is defined here, while Unity's PlayMode also has StopSameLayer, which stops
	/// only the states on the played state's layer.
	/// </summary>
	public enum PlayMode { StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	/// <summary>アニメーションクリップ(カーブのデータはない。長さはコントローラーのデータにあればその値、無ければ 1 秒)</summary>
	public class AnimationClip : Object
	{
		internal float m_fLength = 1f;
		public float length { get { return m_fLength; } }
	}

	/// <summary>エンジン側の実体への参照。実体が消えると null と等しくなる</summary>
	public class TrackedReference
	{
		internal bool m_bDead;

		static bool IsNull(TrackedReference r) { return ReferenceEquals(r, null) || r.m_bDead; }
		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !(x == y); }
		public override bool Equals(object o) { return o is TrackedReference && this == (TrackedReference)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static implicit operator bool(TrackedReference exists) { return !IsNull(exists); }
	}

	/// <summary>
	/// クリップ 1 本の再生状態。time = m_fTime + (Time.time - m_fMark) × speed(m_fMark より前はまだ始まっていない)。
	/// ループしないものは終わりで止まり、time は長さのまま残る(normalizedTime は 1 で止まる)。
	/// </summary>
	public sealed class AnimationState : TrackedReference
	{
		readonly Animation m_cOwner;
		readonly string m_strName;
		readonly AnimationClip m_cClip;
		bool m_bEnabled;
		float m_fSpeed = 1f;
		float m_fTime, m_fMark;

		internal AnimationState(Animation cOwner, string strName, AnimationClip cClip)
		{
			m_cOwner = cOwner;
			m_strName = strName;
			m_cClip = cClip;
		}

		public string name { get { return m_strName; } }
		public AnimationClip clip { get { return m_cClip; } }
		public float length { get { return m_cClip.length; } }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed
		{
			get { return m_fSpeed; }
			set { Rebase(); m_fSpeed = value; }
		}
		public bool enabled
		{
			get { return m_bEnabled && Time.time >= m_fMark && !Finished(); }
			set
			{
				if (value == m_bEnabled) return;
				Rebase();
				m_bEnabled = value;
				if (value) m_fMark = Time.time;
			}
		}
		public float time
		{
			get
			{
				float t = RawTime();
				// A clip that stops at its end keeps its time at its length in this stub, whereas
				// Unity resets time to the start of the clip when a Once clip stops.
				return StopsAtEnd() && t > length ? length : t;
			}
			set { m_fTime = value; m_fMark = Math.Max(m_fMark, Time.time); }
		}
		public float normalizedTime
		{
			get { return time / length; }
			set { time = value * length; }
		}

		float RawTime()
		{
			if (!m_bEnabled || Time.time < m_fMark) return m_fTime;
			return m_fTime + (Time.time - m_fMark) * m_fSpeed;
		}
		/// <summary>今の時間を基準に取り直す(まだ始まっていなければそのまま)</summary>
		void Rebase()
		{
			if (Time.time < m_fMark) return;
			m_fTime = RawTime();
			m_fMark = Time.time;
		}
		WrapMode Effective()
		{
			if (wrapMode != WrapMode.Default) return wrapMode;
			return m_cOwner.wrapMode != WrapMode.Default ? m_cOwner.wrapMode : WrapMode.Once;
		}
		/// <summary>終わりに来たら自分で止まるか(Once/Clamp)</summary>
		bool StopsAtEnd() { return Effective() == WrapMode.Once; }
		bool Finished() { return StopsAtEnd() && RawTime() >= length; }

		/// <summary>自分で止まる時刻(止まらなければ +∞、止まっていれば -∞)</summary>
		internal float EndTime()
		{
			if (!m_bEnabled) return float.NegativeInfinity;
			if (!StopsAtEnd() || m_fSpeed <= 0f) return float.PositiveInfinity;
			return m_fMark + Math.Max(0f, length - m_fTime) / m_fSpeed;
		}
		internal bool Active { get { return m_bEnabled && Time.time < EndTime(); } }

		/// <summary>fStart の時刻から fTime の位置で再生する</summary>
		internal void Start(float fTime, float fStart)
		{
			m_bEnabled = true;
			m_fTime = fTime;
			m_fMark = fStart;
			weight = 1f;
		}
		/// <summary>止めて頭に戻す</summary>
		internal void Stop()
		{
			m_bEnabled = false;
			m_fTime = 0f;
			m_fMark = Time.time;
		}
	}

	/// <summary>旧式のアニメーション。クリップを名前で持ち、再生状態を AnimationState で答える</summary>
	public class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_cClip;
		WrapMode m_eWrapMode;
		/// <summary>持っているクリップ(ステート名, クリップ)。Instantiate で引き継ぐ</summary>
		List<KeyValuePair<string, AnimationClip>> m_lstClips = new List<KeyValuePair<string, AnimationClip>>();
		// 実行時の状態(readonly は Instantiate で複製されない)。m_lstStates は m_lstClips と同じ並び
		readonly List<AnimationState> m_lstStates = new List<AnimationState>();
		readonly List<AnimationState> m_lstQueued = new List<AnimationState>();

		public AnimationClip clip { get { return m_cClip; } set { m_cClip = value; } }
		public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }

		List<AnimationState> States()
		{
			for (int i = m_lstStates.Count; i < m_lstClips.Count; i++)
			{
				m_lstStates.Add(new AnimationState(this, m_lstClips[i].Key, m_lstClips[i].Value));
			}
			return m_lstStates;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (var s in States()) { if (s.name == name) return s; }
				return null;
			}
		}
		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
		public int GetClipCount() { return States().Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			int n = States().FindIndex(s => s.name == newName);
			if (n >= 0) RemoveAt(n);
			m_lstClips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
		}
		public void RemoveClip(AnimationClip clip)
		{
			var lst = States();
			for (int i = lst.Count - 1; i >= 0; i--) { if (lst[i].clip == clip) RemoveAt(i); }
		}
		void RemoveAt(int n)
		{
			m_lstStates[n].m_bDead = true;
			m_lstStates.RemoveAt(n);
			m_lstClips.RemoveAt(n);
		}

		public bool isPlaying
		{
			get
			{
				foreach (var s in States()) { if (s.enabled) return true; }
				foreach (var s in m_lstQueued) { if (s.enabled) return true; }
				return false;
			}
		}

		/// <summary>既定のクリップを再生する(再生中なら巻き戻さない)</summary>
		public bool Play(PlayMode mode)
		{
			// The mode is not read. Every other state and all queued clones are stopped whatever
			// is passed, as Unity does for StopAll.
			if (m_cClip == null) return false;
			var st = States().Find(s => s.clip == m_cClip) ?? StateOrPlaceholder(m_cClip.name);
			foreach (var s in States()) { if (s != st) s.Stop(); }
			StopQueued();
			if (!st.enabled) st.Start(0f, Time.time);
			return true;
		}

		/// <summary>
		/// 複製したステートを再生する。PlayNow はほかを止めてすぐ、CompleteOthers は再生中のものがすべて終わった時刻から。
		/// 持っていない名前は、プレハブのデータがないので同じ名前の空のクリップを足して再生する。
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
		{
			var src = StateOrPlaceholder(animation);
			m_lstQueued.RemoveAll(s => !s.Active);
			float fStart = Time.time;
			if (queue == QueueMode.PlayNow) Stop();
			else
			{
				foreach (var s in States()) { if (s.Active) fStart = Math.Max(fStart, s.EndTime()); }
				foreach (var s in m_lstQueued) fStart = Math.Max(fStart, s.EndTime());
			}
			var q = new AnimationState(this, animation + " - Queued Clone", src.clip) { wrapMode = src.wrapMode, speed = src.speed };
			q.Start(0f, fStart);
			m_lstQueued.Add(q);
			return q;
		}
		/// <summary>ブレンドはしないので PlayQueued と同じ</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			return PlayQueued(animation, queue);
		}

		AnimationState StateOrPlaceholder(string strName)
		{
			var st = this[strName];
			if (st != null) return st;
			AddClip(new AnimationClip { name = strName }, strName);
			return this[strName];
		}

		/// <summary>すべて止めて頭に戻す(複製したステートは消える)</summary>
		public void Stop()
		{
			foreach (var s in States()) s.Stop();
			StopQueued();
		}
		void StopQueued()
		{
			foreach (var s in m_lstQueued) { s.Stop(); s.m_bDead = true; }
			m_lstQueued.Clear();
		}

		/// <summary>姿勢を当てる処理。描くものがないので何もしない</summary>
		public void Sample() { }
	}
}
