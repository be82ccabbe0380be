/*
 * Runs one isolated copy of the game for a test. The constructor loads ScrapDoll and Stubs into a
 * collectible load context and sends console output into a log. It also points persistentDataPath
 * at a save folder, seeds Random, loads scripted input and loads the main scene; after that,
 * frames advance only through Run and RunUntil. Type, Call, GetStatic, SetStatic and Enum reach
 * game and engine members by name inside that context. Dispose restores the console, unloads the
 * context and deletes the save folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace ScrapDoll.Tests
{
	/// <summary>
	/// ゲーム 1 回分の実行。ゲームとエンジンの代役を専用の AssemblyLoadContext に読み込むので、
	/// static な状態はテストごとに新しい。起動はゲーム自身の Program と同じ手順。
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		readonly AssemblyLoadContext m_cContext;
		readonly Assembly m_cGame;
		readonly Assembly m_cEngine;
		readonly StringWriter m_cLog = new StringWriter();
		readonly TextWriter m_cOut = Console.Out;
		public string SaveFolder { get; }
		readonly Action m_cRunFrame;

		/// <summary>
		/// 乱数の固定の種。ゲームはバトルを始めるたびに時刻で種を入れ直す(BattleManager.StartBattle)ので、
		/// 起動時と、バトルが始まった(BattleManager が eANNOUNCE_UPDATE に入った)フレームの直後にこの種で入れ直し、テストを毎回同じにする
		/// </summary>
		public const int RANDOM_SEED = 20190401;
		/// <summary>
		/// Holds the BattleManager already reseeded during its announce sequence, so the seed is
		/// set once each time that sequence is entered, not on every frame of it.
		/// </summary>
		object m_cSeededBattle;

		sealed class Context : AssemblyLoadContext
		{
			/// <summary>
			/// Passing true makes the context collectible, so Unload can release it.
			/// </summary>
			public Context() : base(true) { }
			protected override Assembly Load(AssemblyName cName)
			{
				// Returning null for any other assembly leaves it to the default context, so
				// framework types are shared with the test.
				if (cName.Name != "ScrapDoll" && cName.Name != "Stubs") return null;
				return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, cName.Name + ".dll"));
			}
		}

		/// <summary>MainScene を読み込むところまで(フレームはまだ回さない)</summary>
		public GameRun(string strInput = "", string strSaveFolder = null)
		{
			m_cContext = new Context();
			m_cEngine = m_cContext.LoadFromAssemblyName(new AssemblyName("Stubs"));
			m_cGame = m_cContext.LoadFromAssemblyName(new AssemblyName("ScrapDoll"));
			// Unless a folder is given, each run gets a unique temp folder.
			SaveFolder = strSaveFolder ?? Path.Combine(Path.GetTempPath(), "scrapdoll-test-" + Guid.NewGuid().ToString("N"));
			// Console output is process-wide, so while the run lives, all output from any code
			// goes into this log.
			Console.SetOut(m_cLog);
			Console.SetError(m_cLog);
			SetStatic("UnityEngine.Application", "persistentDataPath", SaveFolder);
			Call("UnityEngine.Random", "InitState", RANDOM_SEED);
			// RunFrame is bound once as a delegate instead of being looked up on every frame.
			m_cRunFrame = (Action)Type("UnityEngine.PlayerLoop").GetMethod("RunFrame").CreateDelegate(typeof(Action));
			Call("UnityEngine.Input", "LoadScriptText", strInput);
			Call("Program", "RegisterScenes");
			Call("UnityEngine.SceneManagement.SceneManager", "LoadScene", "MainScene");
		}

		/// <summary>ここまでのコンソール出力</summary>
		public string Log { get { return m_cLog.ToString(); } }
		public int Frame { get { return (int)GetStatic("UnityEngine.Time", "frameCount"); } }
		public int ExceptionCount { get { return (int)GetStatic("UnityEngine.PlayerLoop", "ExceptionCount"); } }

		public void Run(int nFrames)
		{
			for (int i = 0; i < nFrames; i++) RunFrame();
		}

		/// <summary>1 フレーム回す。このフレームでバトルが始まっていたら乱数の種を固定の値に入れ直す</summary>
		void RunFrame()
		{
			m_cRunFrame();
			if (!(bool)GetStatic("BattleManager", "IsInstance")) return;
			object cManager = GetStatic("BattleManager", "Instance");
			// m_eState is private, so it is read with non-public binding flags; its GetSequence
			// gives the sequence name.
			object cState = cManager.GetType().GetField("m_eState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cManager);
			bool bAnnounce = cState.GetType().GetMethod("GetSequence").Invoke(cState, null).ToString() == "eANNOUNCE_UPDATE";
			// If the announce sequence lasts from frame N to N+k, the seed is set only after frame
			// N, because m_cSeededBattle then equals cManager; leaving the sequence clears it, so
			// a later announce reseeds again.
			if (bAnnounce && m_cSeededBattle != cManager) Call("UnityEngine.Random", "InitState", RANDOM_SEED);
			m_cSeededBattle = bAnnounce ? cManager : null;
		}

		/// <summary>条件が成り立つまで回す(最大 nMaxFrames)。成り立てば true</summary>
		public bool RunUntil(Func<bool> cCondition, int nMaxFrames)
		{
			// The condition is checked before every frame and once after the last, so it runs no
			// frame if already true and at most nMaxFrames frames.
			for (int i = 0; i < nMaxFrames; i++)
			{
				if (cCondition()) return true;
				RunFrame();
			}
			return cCondition();
		}

		/// <summary>現在のシーン(ScrapDollSceneManager が持つもの)</summary>
		public string CurrentScene { get { return Call("ScrapDollSceneManager", "GetCurrentScene").ToString(); } }

		public Type Type(string strName)
		{
			// The game assembly is searched first; the engine lookup throws when the name is in
			// neither.
			return m_cGame.GetType(strName) ?? m_cEngine.GetType(strName, true);
		}

		public object Call(string strType, string strMethod, params object[] aArgs)
		{
			// Picks the first static, non-generic method with that name and at least as many
			// parameters as arguments, so with overloads the array order decides; missing trailing
			// arguments take the parameters' default values.
			MethodInfo cMethod = Array.Find(Type(strType).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static),
				m => m.Name == strMethod && m.GetParameters().Length >= aArgs.Length && !m.IsGenericMethodDefinition);
			var aAll = new object[cMethod.GetParameters().Length];
			for (int i = 0; i < aAll.Length; i++)
			{
				aAll[i] = i < aArgs.Length ? aArgs[i] : cMethod.GetParameters()[i].DefaultValue;
			}
			// The inner exception is rethrown so tests see the game's own exception rather than
			// the reflection wrapper.
			try { return cMethod.Invoke(null, aAll); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}

		public object GetStatic(string strType, string strName)
		{
			const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			Type t = Type(strType);
			PropertyInfo p = t.GetProperty(strName, ALL);
			// A property is tried before a field; FlattenHierarchy also finds public and protected
			// static members of base classes.
			return p != null ? p.GetValue(null) : t.GetField(strName, ALL).GetValue(null);
		}

		public void SetStatic(string strType, string strName, object cValue)
		{
			// Only public static properties can be set this way.
			Type(strType).GetProperty(strName, BindingFlags.Public | BindingFlags.Static).SetValue(null, cValue);
		}

		/// <summary>値を列挙名から作る</summary>
		public object Enum(string strType, string strName) { return System.Enum.Parse(Type(strType), strName); }

		public void Dispose()
		{
			Console.SetOut(m_cOut);
			Console.SetError(m_cOut);
			// Unload only starts collecting the context; objects still referenced keep it alive.
			m_cContext.Unload();
			if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
		}
	}
}
