// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence with loops (Restart/Yoyo), relative ends and DOTween's default eases.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	using DG.Tweening.Core;

	/// <summary>トゥイーン共通: 1 ループの長さ、ループ、全ループ通しの再生位置</summary>
	public abstract class Tween
	{
		internal object m_cTarget;
		internal float m_fDuration;
		internal int m_nLoops = 1;
		internal LoopType m_eLoopType = LoopType.Restart;
		internal bool m_bRelative;
		internal float m_fPosition;
		internal bool m_bPlaying;
		internal bool m_bStarted;
		internal bool m_bActive = true;

		/// <summary>全ループの長さ(無限ループは無限大)</summary>
		internal float FullDuration { get { return m_nLoops < 0 ? float.PositiveInfinity : m_fDuration * m_nLoops; } }

		/// <summary>通し位置 fPosition の状態にする</summary>
		internal abstract void Goto(float fPosition);
		internal abstract bool TargetDestroyed();

		internal virtual void Kill() { m_bActive = false; m_bPlaying = false; }

		/// <summary>通し位置が何ループ目か(最後の端は最終ループに含める)</summary>
		internal int LoopIndex(float fPosition)
		{
			if (m_fDuration <= 0f) return 0;
			if (m_nLoops >= 0 && fPosition >= FullDuration) return m_nLoops - 1;
			return (int)Math.Floor(fPosition / m_fDuration);
		}

		/// <summary>nLoop ループ目を逆向きに進むか(ヨーヨーの奇数ループ)</summary>
		internal bool IsBackwards(int nLoop) { return m_eLoopType == LoopType.Yoyo && (nLoop & 1) == 1; }
	}

	/// <summary>
	/// Vector3 の値を getter/setter で動かすトゥイーン(移動・回転・拡縮・DOTween.To)。
	/// 開始値は最初に進めたときに取る。nAxis が 0..2 ならその軸だけ書く。
	/// </summary>
	public class Tweener : Tween
	{
		readonly DOGetter<Vector3> m_fnGetter;
		readonly DOSetter<Vector3> m_fnSetter;
		readonly Vector3 m_vEnd;
		readonly int m_nAxis;
		readonly bool m_bFastRotation;
		Vector3 m_vStart;
		Vector3 m_vChange;

		internal Tweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, int nAxis, bool bFastRotation)
		{
			m_cTarget = target;
			m_fnGetter = getter;
			m_fnSetter = setter;
			m_vEnd = endValue;
			m_fDuration = duration;
			m_nAxis = nAxis;
			m_bFastRotation = bFastRotation;
		}

		void Startup()
		{
			m_bStarted = true;
			m_vStart = m_fnGetter();
			m_vChange = m_bRelative ? m_vEnd : m_vEnd - m_vStart;
			if (m_bFastRotation && !m_bRelative)
			{
				// 角度は 360 に収めて近い向きへ回す(RotateMode.Fast)
				var vEnd = new Vector3(m_vEnd.x % 360f, m_vEnd.y % 360f, m_vEnd.z % 360f);
				m_vChange = new Vector3(Shortest(vEnd.x - m_vStart.x), Shortest(vEnd.y - m_vStart.y), Shortest(vEnd.z - m_vStart.z));
			}
		}

		static float Shortest(float fDiff)
		{
			float fAbs = Math.Abs(fDiff);
			if (fAbs <= 180f) return fDiff;
			return fDiff > 0f ? -(360f - fAbs) : 360f - fAbs;
		}

		internal override void Goto(float fPosition)
		{
			if (!m_bStarted) Startup();
			m_fPosition = fPosition;
			float t = 1f;
			if (m_fDuration > 0f)
			{
				int nLoop = LoopIndex(fPosition);
				t = Math.Min((fPosition - nLoop * m_fDuration) / m_fDuration, 1f);
				if (IsBackwards(nLoop)) t = 1f - t;
			}
			// 既定のイーズ Ease.OutQuad
			float e = -t * (t - 2f);
			var v = m_vStart + m_vChange * e;
			if (m_nAxis >= 0)
			{
				var vCur = m_fnGetter();
				if (m_nAxis == 0) vCur.x = v.x;
				else if (m_nAxis == 1) vCur.y = v.y;
				else vCur.z = v.z;
				v = vCur;
			}
			m_fnSetter(v);
		}

		internal override bool TargetDestroyed()
		{
			var o = m_cTarget as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}
	}

	/// <summary>
	/// 子トゥイーンを時間軸に並べたもの(イーズは Linear)。
	/// 進めた区間に掛かる子だけを動かし、子の開始値は最初に届いたときに取る。
	/// </summary>
	public sealed class Sequence : Tween
	{
		struct Entry { public float m_fStart; public Tween m_cTween; }

		readonly List<Entry> m_lstChildren = new List<Entry>();
		/// <summary>Join の位置(最後に Append/Insert した位置)</summary>
		internal float m_fLastInsertTime;

		internal Sequence() { }

		internal void Add(float fAt, Tween t)
		{
			DOTween.Unregister(t);
			t.m_bPlaying = false;
			// 開始時刻順(同じ時刻は追加順)
			int n = m_lstChildren.FindIndex(e => e.m_fStart > fAt);
			var entry = new Entry { m_fStart = fAt, m_cTween = t };
			if (n < 0) m_lstChildren.Add(entry); else m_lstChildren.Insert(n, entry);
			m_fLastInsertTime = fAt;
			m_fDuration = Math.Max(m_fDuration, fAt + t.FullDuration);
		}

		internal override void Goto(float fPosition)
		{
			m_bStarted = true;
			float fPrev = m_fPosition;
			m_fPosition = fPosition;
			float d = m_fDuration;
			if (d <= 0f) return;
			int k0 = LoopIndex(fPrev), k1 = LoopIndex(fPosition);
			if (k0 == k1)
			{
				RenderLoop(k0, fPrev - k0 * d, fPosition - k1 * d);
				return;
			}
			int nStep = k1 > k0 ? 1 : -1;
			RenderLoop(k0, fPrev - k0 * d, nStep > 0 ? d : 0f);
			for (int k = k0 + nStep; ; k += nStep)
			{
				// Restart は次のループの頭(戻るときは前のループの終わり)へ子を巻き戻す
				if (m_eLoopType == LoopType.Restart) RenderChildren(nStep > 0 ? d : 0f, nStep > 0 ? 0f : d);
				float fFrom = nStep > 0 ? 0f : d;
				if (k == k1) { RenderLoop(k, fFrom, fPosition - k1 * d); break; }
				RenderLoop(k, fFrom, nStep > 0 ? d : 0f);
			}
		}

		void RenderLoop(int nLoop, float fFrom, float fTo)
		{
			if (IsBackwards(nLoop)) { fFrom = m_fDuration - fFrom; fTo = m_fDuration - fTo; }
			RenderChildren(fFrom, fTo);
		}

		/// <summary>シーケンス内時刻 fFrom から fTo へ: 区間に掛かる子をその時刻の状態にする</summary>
		void RenderChildren(float fFrom, float fTo)
		{
			bool bForward = fTo >= fFrom;
			float fLo = Math.Min(fFrom, fTo), fHi = Math.Max(fFrom, fTo);
			int n = m_lstChildren.Count;
			for (int i = 0; i < n; i++)
			{
				var e = m_lstChildren[bForward ? i : n - 1 - i];
				float fFull = e.m_cTween.FullDuration;
				if (e.m_fStart > fHi || e.m_fStart + fFull < fLo) continue;
				if (!bForward && !e.m_cTween.m_bStarted) continue;
				e.m_cTween.Goto(Mathf.Clamp(fTo - e.m_fStart, 0f, fFull));
			}
		}

		internal override bool TargetDestroyed()
		{
			foreach (var e in m_lstChildren)
			{
				if (e.m_cTween.TargetDestroyed()) return true;
			}
			return false;
		}

		internal override void Kill()
		{
			base.Kill();
			foreach (var e in m_lstChildren) e.m_cTween.Kill();
		}
	}
}
