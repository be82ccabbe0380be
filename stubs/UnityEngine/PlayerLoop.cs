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
		static readonly Dictionary<string, MethodInfo> s_dicMethods = new Dictionary<string, MethodInfo>();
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
			Time.Advance(FRAME_TIME);
			Input.NextFrame(Time.frameCount);
			foreach (var op in s_lstAsync.ToArray())
			{
				if (op.Tick()) s_lstAsync.Remove(op);
			}
			SceneManagement.SceneManager.ProcessPending();

			foreach (var b in s_lstBehaviours.ToArray())
			{
				if (b.m_bStarted || !Live(b)) continue;
				b.m_bStarted = true;
				var r = Call(b, "Start") as IEnumerator;
				if (r != null) b.StartCoroutine(r);
			}
			var aList = s_lstBehaviours.ToArray();
			foreach (var b in aList) { if (b.m_bStarted && Live(b)) Call(b, "FixedUpdate"); }
			Physics.Simulate();
			foreach (var b in aList) { if (b.m_bStarted && Live(b)) Call(b, "Update"); }
			StepCoroutines(aList, EPhase.eUPDATE);
			Animator.EvaluateAll(Time.deltaTime);
			foreach (var b in aList) { if (b.m_bStarted && Live(b)) Call(b, "LateUpdate"); }
			StepCoroutines(s_lstBehaviours.ToArray(), EPhase.eEND_OF_FRAME);
			ProcessDestroy();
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
		internal static void UnregisterGameObject(GameObject go) { s_lstObjects.Remove(go); }
		/// <summary>シーン上の(アセットでない)GameObject</summary>
		internal static IEnumerable<GameObject> SceneObjects() { return s_lstObjects.Where(g => g.IsInScene && !g.m_bDestroyed).ToArray(); }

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
			if (mb != null) s_lstBehaviours.Add(mb);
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
				var mb = c as MonoBehaviour;
				if (mb != null) s_lstBehaviours.Remove(mb);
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
			string strKey = type.FullName + "::" + strName;
			MethodInfo m;
			if (s_dicMethods.TryGetValue(strKey, out m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == strName && x.GetParameters().Length == 0 && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			s_dicMethods[strKey] = m;
			return m;
		}

		internal static object Call(Component c, string strName)
		{
			if (!(c is MonoBehaviour)) return null;
			var m = FindMethod(c.GetType(), strName);
			if (m == null) return null;
			Func<object, object> f;
			if (!s_dicInvokers.TryGetValue(m, out f))
			{
				// 毎フレーム呼ぶので、リフレクションではなくコンパイルした呼び出しにする
				var p = System.Linq.Expressions.Expression.Parameter(typeof(object));
				System.Linq.Expressions.Expression e = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Convert(p, m.DeclaringType), m);
				e = m.ReturnType == typeof(void)
					? (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Block(e, System.Linq.Expressions.Expression.Constant(null))
					: System.Linq.Expressions.Expression.Convert(e, typeof(object));
				f = System.Linq.Expressions.Expression.Lambda<Func<object, object>>(e, p).Compile();
				s_dicInvokers[m] = f;
			}
			try { return f(c); }
			catch (Exception ex) { ReportException(ex); }
			return null;
		}
		static readonly Dictionary<MethodInfo, Func<object, object>> s_dicInvokers = new Dictionary<MethodInfo, Func<object, object>>();

		static void CallAll(string strName)
		{
			foreach (var b in s_lstBehaviours.ToArray()) { if (!b.m_bDestroyed) Call(b, strName); }
		}

		/// <summary>Unity と同じく例外はログに出して続ける(数は数える)</summary>
		internal static void ReportException(Exception ex)
		{
			ExceptionCount++;
			Debug.LogException(ex);
		}
	}
}
