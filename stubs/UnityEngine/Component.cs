// Stand-in for Unity (UnityEngine): Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_cGameObject;
		/// <summary>Awake 済み / Start 済み</summary>
		internal bool m_bAwoken, m_bStarted;

		internal void Attach(GameObject go) { m_cGameObject = go; }

		public GameObject gameObject { get { return m_cGameObject; } }
		public Transform transform { get { return m_cGameObject?.transform; } }
		public override string name { get { return m_cGameObject != null ? m_cGameObject.name : base.name; } set { if (m_cGameObject != null) m_cGameObject.name = value; else base.name = value; } }

		public T GetComponent<T>() { return m_cGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_cGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_cGameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_cGameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_cGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_cGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return m_cGameObject.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return m_cGameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_cGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_cGameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_cGameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_cGameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return m_cGameObject.GetComponentInParent(type); }

		internal override void OnDestroyInternal()
		{
			base.OnDestroyInternal();
			m_cGameObject?.m_lstComponents.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_bAwoken && !m_bDestroyed && gameObject.activeInHierarchy) PlayerLoop.OnBehaviourEnabledChanged(this, value);
			}
		}
		/// <summary>
		/// Internal here, whereas Unity's Behaviour.isActiveAndEnabled is public, so game code
		/// can't read it through this stub.
		/// </summary>
		internal bool isActiveAndEnabled { get { return m_bEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_lstCoroutines = new List<Coroutine>();
		/// <summary>この型のメッセージの呼び出し(Awake の時に引く)</summary>
		internal PlayerLoop.MessageTable m_cMessages;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			m_lstCoroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			var m = PlayerLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopAllCoroutines()
		{
			foreach (var c in m_lstCoroutines.ToArray()) c.Stop();
		}
	}

	/// <summary>コルーチン: 入れ子の IEnumerator をスタックで進める</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_cOwner;
		internal readonly IEnumerator m_cRoot;
		readonly Stack<IEnumerator> m_cStack = new Stack<IEnumerator>();
		internal object m_cWait;
		internal float m_fWaitUntil;
		internal bool m_bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_cOwner = owner;
			m_cRoot = routine;
			m_cStack.Push(routine);
		}

		internal void Stop()
		{
			m_bDone = true;
			m_cOwner.m_lstCoroutines.Remove(this);
		}

		/// <summary>待ちが解けているか</summary>
		internal bool IsReady(PlayerLoop.EPhase ePhase)
		{
			var w = m_cWait;
			if (w == null) return ePhase == PlayerLoop.EPhase.eUPDATE;
			if (w is WaitForEndOfFrame) return ePhase == PlayerLoop.EPhase.eEND_OF_FRAME;
			if (ePhase != PlayerLoop.EPhase.eUPDATE) return false;
			if (w is WaitForSeconds) return Time.time >= m_fWaitUntil;
			if (w is Coroutine) return ((Coroutine)w).m_bDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		/// <summary>次の yield まで進める</summary>
		internal void Step()
		{
			while (!m_bDone)
			{
				var e = m_cStack.Peek();
				bool bNext;
				try { bNext = e.MoveNext(); }
				catch (Exception ex)
				{
					PlayerLoop.ReportException(ex);
					Stop();
					return;
				}
				if (!bNext)
				{
					m_cStack.Pop();
					if (m_cStack.Count == 0) { Stop(); return; }
					continue;
				}
				var cur = e.Current;
				if (cur is IEnumerator)
				{
					m_cStack.Push((IEnumerator)cur);
					continue;
				}
				m_cWait = cur;
				if (cur is WaitForSeconds) m_fWaitUntil = Time.time + ((WaitForSeconds)cur).m_fSeconds;
				if (cur is Coroutine && ((Coroutine)cur).m_bDone) continue;
				return;
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>非同期処理: 進み具合はプレイヤーループが進める</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_bDone;
		internal int m_nFramesLeft;
		internal Action m_cOnFinish;
		Action<AsyncOperation> m_cCompleted;

		public bool isDone { get { return m_bDone; } }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed
		{
			add { if (m_bDone) value(this); else m_cCompleted += value; }
			remove { m_cCompleted -= value; }
		}

		internal AsyncOperation(int nFrames, Action cOnFinish)
		{
			// The operation finishes after a fixed count of frames passed in by the caller,
			// whereas in Unity it finishes when the real loading work is done.
			m_nFramesLeft = nFrames;
			m_cOnFinish = cOnFinish;
			PlayerLoop.RegisterAsync(this);
		}
		/// <summary>1 フレーム進める。終われば true</summary>
		internal bool Tick()
		{
			if (m_bDone) return true;
			if (m_nFramesLeft > 0) m_nFramesLeft--;
			if (m_nFramesLeft > 0 || !allowSceneActivation) return false;
			Finish();
			return true;
		}
		internal void Finish()
		{
			if (m_bDone) return;
			m_cOnFinish?.Invoke();
			m_bDone = true;
			m_cCompleted?.Invoke(this);
		}
	}
}
