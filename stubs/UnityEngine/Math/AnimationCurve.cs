// Stand-in for Unity (UnityEngine): AnimationCurve, keys sorted by time, Hermite evaluation, clamped ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		private List<Keyframe> m_lstKey = new List<Keyframe>();	// readonly にしない(Instantiate の複製がキーを写す)

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe key in keys)
				AddKey(key);
		}

		public Keyframe[] keys
		{
			get { return m_lstKey.ToArray(); }
			set
			{
				m_lstKey.Clear();
				foreach (Keyframe key in value)
					AddKey(key);
			}
		}
		public int length => m_lstKey.Count;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f));
			float fTangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, fTangent), new Keyframe(timeEnd, valueEnd, fTangent, 0f));
		}

		// 追加した位置を返す。同じ時刻のキーがあれば追加せず -1
		public int AddKey(Keyframe key)
		{
			int nIndex = 0;
			while (nIndex < m_lstKey.Count && m_lstKey[nIndex].time < key.time)
				nIndex++;
			if (nIndex < m_lstKey.Count && m_lstKey[nIndex].time == key.time)
				return -1;
			m_lstKey.Insert(nIndex, key);
			return nIndex;
		}

		public void RemoveKey(int index)
		{
			m_lstKey.RemoveAt(index);
		}

		/// <summary>
		/// Outside the keys the end values are always held, because this stub has no preWrapMode or
		/// postWrapMode, which Unity uses to loop or ping-pong a curve.
		/// </summary>
		public float Evaluate(float time)
		{
			int nCount = m_lstKey.Count;
			if (nCount == 0)
				return 0f;
			if (time <= m_lstKey[0].time)
				return m_lstKey[0].value;
			if (time >= m_lstKey[nCount - 1].time)
				return m_lstKey[nCount - 1].value;
			int nNext = 1;
			while (m_lstKey[nNext].time < time)
				nNext++;
			Keyframe k0 = m_lstKey[nNext - 1];
			Keyframe k1 = m_lstKey[nNext];
			// 接線が無限大なら階段状 (前のキーの値のまま)
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float fDt = k1.time - k0.time;
			float t = (time - k0.time) / fDt;
			float t2 = t * t, t3 = t2 * t;
			float m0 = k0.outTangent * fDt, m1 = k1.inTangent * fDt;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (t3 - t2) * m1 + (-2f * t3 + 3f * t2) * k1.value;
		}
	}
}
