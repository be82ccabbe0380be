/*
 * Helper for the system tests: builds saves and calls game members through reflection.
 * TutorialClearedSaveFolder plays one new game to record a save with the tutorial marked cleared,
 * then copies that save into a fresh folder on each call. StartAtHome runs a game from such a
 * folder until it reaches home. Invoke and CallOn pick the first method whose name and argument
 * types fit; Get and Set walk up the class chain to reach private fields and properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ScrapDoll.Tests
{
	/// <summary>システム系テストの補助: 型の合うオーバーロードの呼び出しと、非公開のフィールド・プロパティの読み書き</summary>
	static class SystemsTestUtil
	{
		/// <summary>タイトルで A を押す入力</summary>
		public const string PRESS_A_ON_TITLE = "400 Pad1.A down\n402 Pad1.A up\n";

		/// <summary>
		/// Cached save text, shared by every later call so the new game runs only once per test
		/// process.
		/// </summary>
		static string s_strTutorialClearedPrefs;

		/// <summary>
		/// チュートリアルを終えたセーブ(PlayerPrefs.json)を置いた新しいセーブ先。ゲーム開始のあとホームに行く。
		/// セーブの中身は新しいゲームを 1 回始めて作る(最初の 1 回だけ)
		/// </summary>
		public static string TutorialClearedSaveFolder()
		{
			if (s_strTutorialClearedPrefs == null)
			{
				using (var game = new GameRun(PRESS_A_ON_TITLE))
				{
					string strPrefs = Path.Combine(game.SaveFolder, "PlayerPrefs.json");
					// The result of RunUntil is not checked; if the save never appears,
					// ReadAllText below throws.
					game.RunUntil(() => game.Call("GameParam", "GetSaveData") != null && File.Exists(strPrefs), 900);
					game.Call("GameParam", "SetSystemFlag", game.Enum("GameDefine+ESYSTEM_FLAG_ID", "eTUTORIAL_CLEAR"), 1);
					game.Call("ScrapDollFileSystem", "Save");
					s_strTutorialClearedPrefs = File.ReadAllText(strPrefs);
				}
			}
			// Each call gets its own folder named with a GUID, so tests never write into each
			// other's saves.
			string strFolder = Path.Combine(Path.GetTempPath(), "scrapdoll-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			File.WriteAllText(Path.Combine(strFolder, "PlayerPrefs.json"), s_strTutorialClearedPrefs);
			return strFolder;
		}

		/// <summary>チュートリアルを終えたセーブで始めてホームまで進める</summary>
		public static GameRun StartAtHome(string strInput = PRESS_A_ON_TITLE)
		{
			var game = new GameRun(strInput, TutorialClearedSaveFolder());
			if (!game.RunUntil(() => game.CurrentScene == "eHOME", 900))
			{
				// The log is read before Dispose so it can go into the failure message.
				string strLog = game.Log;
				game.Dispose();
				throw new Xunit.Sdk.XunitException("home not reached\n" + strLog);
			}
			return game;
		}

		/// <summary>
		/// FlattenHierarchy only adds inherited public and protected statics; private members of
		/// base classes still need the loop in Get and Set.
		/// </summary>
		const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		/// <summary>引数の型がそのまま合う static メソッドを呼ぶ(ref 引数は値で渡す)</summary>
		public static object Invoke(this GameRun game, string strType, string strMethod, params object[] aArgs)
		{
			// First throws when no overload fits. When several fit, the first one in reflection
			// order wins.
			MethodInfo cMethod = game.Type(strType).GetMethods(ALL).First(m => m.Name == strMethod && Matches(m.GetParameters(), aArgs));
			try { return cMethod.Invoke(null, aArgs); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}

		static bool Matches(ParameterInfo[] aParams, object[] aArgs)
		{
			if (aParams.Length != aArgs.Length) return false;
			for (int i = 0; i < aArgs.Length; i++)
			{
				// A ref parameter is matched by its element type, so a plain value can be passed
				// for it.
				Type t = aParams[i].ParameterType.IsByRef ? aParams[i].ParameterType.GetElementType() : aParams[i].ParameterType;
				// A null argument matches any parameter, value types included.
				if (aArgs[i] != null && !t.IsInstanceOfType(aArgs[i])) return false;
			}
			return true;
		}

		/// <summary>インスタンスのフィールドかプロパティ(基底クラスの非公開も)</summary>
		public static object Get(this object cObj, string strName)
		{
			// Private fields of a base class are not returned for the derived type, so each base
			// type is tried in turn, the field first and then the property.
			for (Type t = cObj.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(strName, ALL);
				if (f != null) return f.GetValue(cObj);
				PropertyInfo p = t.GetProperty(strName, ALL);
				if (p != null) return p.GetValue(cObj);
			}
			throw new MissingMemberException(cObj.GetType().Name, strName);
		}

		public static void Set(this object cObj, string strName, object cValue)
		{
			for (Type t = cObj.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(strName, ALL);
				if (f != null) { f.SetValue(cObj, cValue); return; }
				PropertyInfo p = t.GetProperty(strName, ALL);
				if (p != null) { p.SetValue(cObj, cValue); return; }
			}
			throw new MissingMemberException(cObj.GetType().Name, strName);
		}

		/// <summary>インスタンスのメソッドを名前で呼ぶ</summary>
		public static object CallOn(this object cObj, string strMethod, params object[] aArgs)
		{
			MethodInfo cMethod = cObj.GetType().GetMethods(ALL).First(m => m.Name == strMethod && Matches(m.GetParameters(), aArgs));
			try { return cMethod.Invoke(cObj, aArgs); }
			catch (TargetInvocationException ex) { throw ex.InnerException; }
		}
	}
}
