// Stand-in for Unity (UnityEngine): the player loop that the program's start drives (messages by name, frame order, destroy at frame end).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity 本体の代わりにフレームを回す。ゲームの起動コード(Program)がシーンを登録して Run を呼ぶ。
	/// </summary>
	public static class PlayerLoop
	{
		internal enum EPhase { eUPDATE, eEND_OF_FRAME }

		/// <summary>1 フレームの時間(固定)</summary>
		public const float FRAME_TIME = 1f / 30f;

		static readonly List<GameObject> s_lstObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_lstBehaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_lstDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> s_lstAsync = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo> s_dicMethods = new Dictionary<(Type, string), MethodInfo>();
		/// <summary>s_lstBehaviours の写し(リストが変わるまで使い回す)</summary>
		static MonoBehaviour[] s_aBehaviours;
		/// <summary>破棄済みでリストに残っている GameObject / MonoBehaviour があるか(フレームの頭でまとめて除く)</summary>
		static bool s_bDeadObjects, s_bDeadBehaviours;
		static List<Component> s_lstDeferred;
		static bool s_bQuit;

		/// <summary>新しく作る GameObject の所属シーン</summary>
		internal static int CurrentSceneHandle;
		/// <summary>メッセージ中の例外の数</summary>
		public static int ExceptionCount { get; private set; }

		/// <summary>Application.Quit が呼ばれたか</summary>
		public static bool IsQuit { get { return s_bQuit; } }
		internal static void Quit() { s_bQuit = true; }

		/// <summary>フレームを nFrames 回す(0 以下は Quit まで)。回したフレーム数を返す</summary>
		public static int Run(int nFrames)
		{
			int n = 0;
			while (!s_bQuit && (nFrames <= 0 || n < nFrames))
			{
				RunFrame();
				n++;
			}
			CallAll("OnApplicationQuit");
			return n;
		}

		/// <summary>1 フレーム進める</summary>
		public static void RunFrame()
		{
			// Time always advances by FRAME_TIME per frame, whatever real time passes, while
			// Unity's deltaTime follows real elapsed time.
			Time.Advance(FRAME_TIME);
			Input.NextFrame(Time.frameCount);
			RemoveDead();
			foreach (var op in s_lstAsync.ToArray())
			{
				if (op.Tick()) s_lstAsync.Remove(op);
			}
			SceneManagement.SceneManager.ProcessPending();

			foreach (var b in Behaviours())
			{
				if (b.m_bStarted || !Live(b)) continue;
				b.m_bStarted = true;
				var r = Call(b, "Start") as IEnumerator;
				if (r != null) b.StartCoroutine(r);
			}
			var aList = Behaviours();
			// FixedUpdate runs exactly once per frame, just before Physics.Simulate, whereas Unity
			// runs it zero or more times per frame at its own fixed time step.
			foreach (var b in aList) { if (b.m_cMessages.m_fnFixedUpdate != null && b.m_bStarted && Live(b)) Invoke(b.m_cMessages.m_fnFixedUpdate, b); }
			Physics.Simulate();
			foreach (var b in aList) { if (b.m_cMessages.m_fnUpdate != null && b.m_bStarted && Live(b)) Invoke(b.m_cMessages.m_fnUpdate, b); }
			StepCoroutines(aList, EPhase.eUPDATE);
			Animator.EvaluateAll(Time.deltaTime);
			foreach (var b in aList) { if (b.m_cMessages.m_fnLateUpdate != null && b.m_bStarted && Live(b)) Invoke(b.m_cMessages.m_fnLateUpdate, b); }
			StepCoroutines(Behaviours(), EPhase.eEND_OF_FRAME);
			ProcessDestroy();
		}

		/// <summary>今の MonoBehaviour の並び(写し)</summary>
		static MonoBehaviour[] Behaviours() { return s_aBehaviours ?? (s_aBehaviours = s_lstBehaviours.ToArray()); }

		/// <summary>破棄済みのものをリストから除く(破棄のたびに探して除くと遅いので)</summary>
		static void RemoveDead()
		{
			if (s_bDeadObjects) s_lstObjects.RemoveAll(g => g.m_bDestroyed);
			if (s_bDeadBehaviours)
			{
				s_lstBehaviours.RemoveAll(b => b.m_bDestroyed);
				s_aBehaviours = null;
			}
			s_bDeadObjects = s_bDeadBehaviours = false;
		}

		static bool Live(MonoBehaviour b) { return !b.m_bDestroyed && b.isActiveAndEnabled; }

		static void StepCoroutines(MonoBehaviour[] aList, EPhase ePhase)
		{
			foreach (var b in aList)
			{
				if (b.m_bDestroyed || b.m_lstCoroutines.Count == 0 || !b.gameObject.activeInHierarchy) continue;
				foreach (var c in b.m_lstCoroutines.ToArray())
				{
					if (!c.m_bDone && c.IsReady(ePhase)) c.Step();
				}
			}
		}

		internal static void RegisterAsync(AsyncOperation op) { s_lstAsync.Add(op); }

		// ---- オブジェクト登録 ----
		internal static void RegisterGameObject(GameObject go) { s_lstObjects.Add(go); }
		/// <summary>破棄された GameObject は次のフレームの頭で除く(それまでは m_bDestroyed で飛ばす)</summary>
		internal static void UnregisterGameObject(GameObject go) { s_bDeadObjects = true; }
		/// <summary>シーン上の(アセットでない)GameObject の写し</summary>
		internal static GameObject[] SceneObjects()
		{
			var lst = new List<GameObject>(s_lstObjects.Count);
			foreach (var g in s_lstObjects) { if (g.IsInScene && !g.m_bDestroyed) lst.Add(g); }
			return lst.ToArray();
		}

		// ---- ライフサイクル ----
		/// <summary>シーン構築中は Awake をまとめて後で呼ぶ</summary>
		internal static void BeginDeferAwake() { s_lstDeferred = new List<Component>(); }
		internal static void EndDeferAwake()
		{
			var lst = s_lstDeferred;
			s_lstDeferred = null;
			foreach (var c in lst) Serialization.ApplyPlaceholders(c);
			foreach (var c in lst) { if (!c.m_bDestroyed && c.gameObject.activeInHierarchy) Awaken(c); }
		}

		/// <summary>JSON のプレハブを組み立てている間の、アセット側のコンポーネント(組み立て終わってから空の参照を埋める)</summary>
		internal static List<Component> s_lstPrefabComponents;

		internal static void OnComponentAdded(Component c)
		{
			if (!c.gameObject.IsInScene)
			{
				if (s_lstPrefabComponents != null) { s_lstPrefabComponents.Add(c); return; }
				Serialization.ApplyPlaceholders(c);
				return;
			}
			if (s_lstDeferred != null) { s_lstDeferred.Add(c); return; }
			Serialization.ApplyPlaceholders(c);
			if (c.gameObject.activeInHierarchy) Awaken(c);
		}
		/// <summary>複製直後: 全コンポーネントの Awake</summary>
		internal static void OnCloned(List<Component> lst)
		{
			if (s_lstDeferred != null) { s_lstDeferred.AddRange(lst); return; }
			foreach (var c in lst) { if (!c.m_bDestroyed && c.gameObject.activeInHierarchy) Awaken(c); }
		}

		static void Awaken(Component c)
		{
			if (c.m_bAwoken) return;
			c.m_bAwoken = true;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.m_cMessages = Messages(mb.GetType());
				s_lstBehaviours.Add(mb);
				s_aBehaviours = null;
			}
			Call(c, "Awake");
			var b = c as Behaviour;
			if (b != null && b.enabled && !c.m_bDestroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool bActive)
		{
			if (!go.IsInScene) return;
			if (bActive)
			{
				foreach (var c in Subtree(go))
				{
					if (c.m_bDestroyed || !c.gameObject.activeInHierarchy) continue;
					if (!c.m_bAwoken)
					{
						if (s_lstDeferred == null) Awaken(c);
					}
					else if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable");
				}
			}
			else
			{
				foreach (var c in Subtree(go))
				{
					if (!c.m_bAwoken || c.m_bDestroyed) continue;
					var mb = c as MonoBehaviour;
					if (mb != null) mb.StopAllCoroutines();
					if (c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable");
				}
			}
		}
		internal static void OnBehaviourEnabledChanged(Behaviour b, bool bEnabled)
		{
			Call(b, bEnabled ? "OnEnable" : "OnDisable");
		}

		static List<Component> Subtree(GameObject go)
		{
			var lst = new List<Component>(go.m_lstComponents);
			foreach (var t in go.transform.m_lstChildren.ToArray()) lst.AddRange(Subtree(t.gameObject));
			return lst;
		}

		// ---- 破棄 ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_lstDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void ProcessDestroy()
		{
			var aList = s_lstDestroy.Where(e => e.Value <= Time.time).ToArray();
			foreach (var e in aList)
			{
				s_lstDestroy.Remove(e);
				DestroyNow(e.Key);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_bDestroyed) return;
			var go = obj as GameObject;
			var lst = go != null ? Subtree(go) : (obj is Component ? new List<Component> { (Component)obj } : null);
			if (lst == null) { obj.OnDestroyInternal(); return; }
			if (obj is Transform && go == null) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			foreach (var c in lst)
			{
				if (c.m_bAwoken && !c.m_bDestroyed && c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
				{
					(c as MonoBehaviour)?.StopAllCoroutines();
					Call(c, "OnDisable");
				}
			}
			foreach (var c in lst)
			{
				if (c.m_bAwoken && !c.m_bDestroyed) Call(c, "OnDestroy");
			}
			foreach (var c in lst)
			{
				c.OnDestroyInternal();
				if (c is MonoBehaviour) s_bDeadBehaviours = true;
			}
			if (go != null)
			{
				foreach (var g in lst.Select(c => c.gameObject).Distinct().Reverse().ToArray()) g.OnDestroyInternal();
			}
		}

		// ---- メッセージ ----
		/// <summary>名前でメッセージを探す: 型の継承をたどり、最も派生した宣言を使う</summary>
		internal static MethodInfo FindMethod(Type type, string strName)
		{
			var cKey = (type, strName);
			MethodInfo m;
			if (s_dicMethods.TryGetValue(cKey, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				// Only methods with no parameters match, so messages that Unity sends with an
				// argument, such as OnApplicationPause(bool), are never delivered by this loop.
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == strName && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_dicMethods[cKey] = m;
			return m;
		}

		internal static object Call(Component c, string strName)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) return null;
			var f = (mb.m_cMessages ?? (mb.m_cMessages = Messages(mb.GetType()))).Get(strName);
			return f != null ? Invoke(f, mb) : null;
		}

		static object Invoke(Func<object, object> f, MonoBehaviour mb)
		{
			try { return f(mb); }
			catch (Exception ex) { ReportException(ex); }
			return null;
		}

		/// <summary>型ごとのメッセージの呼び出し(名前で引く。毎フレームのものはフィールドにも持つ)</summary>
		internal sealed class MessageTable
		{
			readonly Type m_cType;
			readonly Dictionary<string, Func<object, object>> m_dicCalls = new Dictionary<string, Func<object, object>>();
			internal readonly Func<object, object> m_fnFixedUpdate, m_fnUpdate, m_fnLateUpdate;

			internal MessageTable(Type type)
			{
				m_cType = type;
				m_fnFixedUpdate = Get("FixedUpdate");
				m_fnUpdate = Get("Update");
				m_fnLateUpdate = Get("LateUpdate");
			}

			/// <summary>メッセージの呼び出し(無ければ null)</summary>
			internal Func<object, object> Get(string strName)
			{
				Func<object, object> f;
				if (m_dicCalls.TryGetValue(strName, out f)) return f;
				var m = FindMethod(m_cType, strName);
				if (m != null && !s_dicInvokers.TryGetValue(m, out f))
				{
					// 毎フレーム呼ぶので、リフレクションではなくデリゲートで呼ぶ(インスタンスを引数に取るデリゲートを object 用に包む)
					bool bVoid = m.ReturnType == typeof(void);
					var cType = bVoid ? typeof(Action<>).MakeGenericType(m.DeclaringType) : typeof(Func<,>).MakeGenericType(m.DeclaringType, m.ReturnType);
					var cWrap = bVoid ? s_cWrapAction.MakeGenericMethod(m.DeclaringType) : s_cWrapFunc.MakeGenericMethod(m.DeclaringType, m.ReturnType);
					f = (Func<object, object>)cWrap.Invoke(null, new object[] { m.CreateDelegate(cType) });
					s_dicInvokers[m] = f;
				}
				m_dicCalls[strName] = f;
				return f;
			}
		}
		static readonly Dictionary<MethodInfo, Func<object, object>> s_dicInvokers = new Dictionary<MethodInfo, Func<object, object>>();
		static readonly MethodInfo s_cWrapAction = typeof(PlayerLoop).GetMethod(nameof(WrapAction), BindingFlags.Static | BindingFlags.NonPublic);
		static readonly MethodInfo s_cWrapFunc = typeof(PlayerLoop).GetMethod(nameof(WrapFunc), BindingFlags.Static | BindingFlags.NonPublic);
		static Func<object, object> WrapAction<T>(Action<T> a) { return o => { a((T)o); return null; }; }
		static Func<object, object> WrapFunc<T, R>(Func<T, R> fn) { return o => fn((T)o); }
		static readonly Dictionary<Type, MessageTable> s_dicMessages = new Dictionary<Type, MessageTable>();

		internal static MessageTable Messages(Type type)
		{
			MessageTable t;
			if (!s_dicMessages.TryGetValue(type, out t)) s_dicMessages[type] = t = new MessageTable(type);
			return t;
		}

		static void CallAll(string strName)
		{
			foreach (var b in Behaviours()) { if (!b.m_bDestroyed) Call(b, strName); }
		}

		/// <summary>Unity と同じく例外はログに出して続ける(数は数える)</summary>
		internal static void ReportException(Exception ex)
		{
			ExceptionCount++;
			Debug.LogException(ex);
		}
	}
}
