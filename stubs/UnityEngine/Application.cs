// Stand-in for Unity (UnityEngine): Application, Time, Debug (to the console), PlayerPrefs (in a folder the start sets), Screen and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		static string s_strResources;
		/// <summary>ゲームのリソースフォルダ(起動コードが変えられる)</summary>
		public static string resourcesPath
		{
			get { return s_strResources ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_strResources = value; }
		}
		/// <summary>セーブ先(PlayerPrefs)のフォルダ(起動コードが変えられる)</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "save");
		public static string dataPath { get { return Path.Combine(resourcesPath, "Assets"); } }
		public static string streamingAssetsPath { get { return Path.Combine(resourcesPath, "StreamingAssets"); } }
		/// <summary>
		/// Always true here, whereas Unity gives false when the code runs in the Editor outside
		/// Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { PlayerLoop.Quit(); }

		internal static void RaiseLog(string strCondition, string strStack, LogType eType)
		{
			logMessageReceived?.Invoke(strCondition, strStack, eType);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>決定的に動かすため、実時間ではなく進めたフレームの時間</summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float fDelta)
		{
			frameCount++;
			unscaledDeltaTime = fDelta;
			unscaledTime += fDelta;
			deltaTime = fDelta * timeScale;
			time += deltaTime;
		}
	}

	public static class Debug
	{
		static void Write(LogType eType, object message)
		{
			string str = message == null ? "Null" : message.ToString();
			var w = eType == LogType.Log ? Console.Out : Console.Error;
			w.WriteLine((eType == LogType.Log ? "" : eType + ": ") + str);
			// The stack trace given to logMessageReceived is always empty here, whereas Unity
			// normally passes the call stack of the log call.
			Application.RaiseLog(str, "", eType);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			var a = exception.ToString().Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
			Write(LogType.Exception, string.Join("\n", a));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Width and height are fixed at 1920 by 1080 here, whereas Unity reports the current size
		/// of the screen or window.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	/// <summary>文字列の保存先: persistentDataPath の PlayerPrefs.json</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_dicData;
		static string s_strLoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				if (s_dicData == null || s_strLoadedFrom != FilePath)
				{
					s_strLoadedFrom = FilePath;
					s_dicData = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return s_dicData;
			}
		}
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key) { string v; return Data.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute() { height = 8f; } public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
