// Stand-in for Unity (UnityEngine.SceneManagement): scenes are built by the builder the program's start registered for each name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		readonly int m_nHandle;
		internal Scene(int nHandle) { m_nHandle = nHandle; }
		internal int handle { get { return m_nHandle; } }

		public string name { get { return SceneManager.NameOf(m_nHandle); } }
		public bool isLoaded { get { return SceneManager.IsLoaded(m_nHandle); } }
		public bool IsValid() { return m_nHandle != 0 && SceneManager.NameOf(m_nHandle) != null; }
	}

	public static class SceneManager
	{
		internal const int DONT_DESTROY_HANDLE = -1;

		sealed class SceneData
		{
			public int m_nHandle;
			public string m_strName;
			public bool m_bLoaded;
		}

		static readonly Dictionary<string, Action> s_dicBuilders = new Dictionary<string, Action>();
		static readonly List<SceneData> s_lstScenes = new List<SceneData>();
		static readonly List<Action> s_lstPending = new List<Action>();
		static int s_nNextHandle = 1;

		/// <summary>シーン名ごとの構築処理を登録する(起動コードが呼ぶ)</summary>
		public static void RegisterBuilder(string strName, Action cBuilder) { s_dicBuilders[strName] = cBuilder; }

		internal static string NameOf(int nHandle) { return s_lstScenes.FirstOrDefault(s => s.m_nHandle == nHandle)?.m_strName; }
		internal static bool IsLoaded(int nHandle) { var s = s_lstScenes.FirstOrDefault(x => x.m_nHandle == nHandle); return s != null && s.m_bLoaded; }

		public static Scene GetSceneByName(string name)
		{
			var s = s_lstScenes.LastOrDefault(x => x.m_strName == name);
			return new Scene(s != null ? s.m_nHandle : 0);
		}
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.IsValid() || !scene.isLoaded) return false;
			PlayerLoop.CurrentSceneHandle = scene.handle;
			return true;
		}

		/// <summary>同期ロード: Unity と同じく次のフレームの頭で読み込む</summary>
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			var s = Begin(sceneName);
			s_lstPending.Add(() => Build(s, mode));
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var s = Begin(sceneName);
			return new AsyncOperation(2, () => Build(s, mode));
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var s = s_lstScenes.LastOrDefault(x => x.m_strName == sceneName);
			if (s == null) return null;
			return new AsyncOperation(1, () => Unload(s));
		}

		static SceneData Begin(string strName)
		{
			if (!s_dicBuilders.ContainsKey(strName))
			{
				// An unregistered scene name throws here. Unity logs this error and loads nothing.
				throw new ArgumentException("Scene '" + strName + "' couldn't be loaded because it has not been added to the build settings");
			}
			var s = new SceneData { m_nHandle = s_nNextHandle++, m_strName = strName };
			s_lstScenes.Add(s);
			return s;
		}

		static void Build(SceneData s, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var o in s_lstScenes.Where(x => x != s).ToArray()) Unload(o);
			}
			Debug.Log("[Scene] load " + s.m_strName + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			int nSave = PlayerLoop.CurrentSceneHandle;
			PlayerLoop.CurrentSceneHandle = s.m_nHandle;
			PlayerLoop.BeginDeferAwake();
			try { s_dicBuilders[s.m_strName](); }
			finally
			{
				s.m_bLoaded = true;
				PlayerLoop.CurrentSceneHandle = mode == LoadSceneMode.Single || nSave == 0 ? s.m_nHandle : nSave;
				PlayerLoop.EndDeferAwake();
			}
		}

		static void Unload(SceneData s)
		{
			s_lstScenes.Remove(s);
			foreach (var go in PlayerLoop.SceneObjects().Where(g => g.m_nScene == s.m_nHandle && g.transform.parent == null))
			{
				PlayerLoop.DestroyNow(go);
			}
			if (PlayerLoop.CurrentSceneHandle == s.m_nHandle)
			{
				PlayerLoop.CurrentSceneHandle = s_lstScenes.Count > 0 ? s_lstScenes[0].m_nHandle : 0;
			}
		}

		internal static void ProcessPending()
		{
			var a = s_lstPending.ToArray();
			s_lstPending.Clear();
			foreach (var f in a) f();
		}
	}
}
