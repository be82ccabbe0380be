// Stand-in for Unity (UnityEngine.UI): UnityEngine.Events' UnityEvent and UnityEvent<T0> that really call their listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>実行時に足されたリスナー(readonly なので Instantiate では写さない: Unity と同じ)</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_lstCalls = new List<Delegate>();

		public void RemoveAllListeners() { m_lstCalls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		/// <summary>
		/// There are no persistent listeners here, while Unity also calls those set in the
		/// Inspector.
		/// </summary>
		public void AddListener(UnityAction call) { m_lstCalls.Add(call); }
		/// <summary>呼ぶ間にリスナーが増減しても、呼び始めた時点の一覧を呼ぶ</summary>
		public void Invoke()
		{
			foreach (UnityAction a in m_lstCalls.ToArray()) a();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_lstCalls.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in m_lstCalls.ToArray()) a(arg0);
		}
	}
}
