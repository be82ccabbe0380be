// Stand-in for Unity (UnityEngine): Input read from an input script (on frame N, key K goes down/up; axis A takes value V).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Only some of Unity's KeyCode members are declared here, with the same numbers as in Unity.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Delete = 127, Tab = 9, Return = 13, Escape = 27, Space = 32, Equals = 61, Semicolon = 59,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F11 = 292, RightShift = 303, LeftShift = 304,
	}

	/// <summary>
	/// 入力スクリプト(1 行 1 件: "フレーム 名前 down|up|数値"、"pads 数" で接続パッド数、# はコメント)から答える。
	/// 名前は KeyCode 名、またはパッドの代役が使うボタン名・軸名。
	/// </summary>
	public static class Input
	{
		struct Event { public int m_nFrame; public string m_strName; public string m_strValue; }

		static readonly List<Event> s_lstEvents = new List<Event>();
		static readonly HashSet<string> s_setHeld = new HashSet<string>();
		static readonly HashSet<string> s_setDown = new HashSet<string>();
		static readonly HashSet<string> s_setUp = new HashSet<string>();
		static readonly Dictionary<string, float> s_dicAxis = new Dictionary<string, float>();
		static int s_nPads = 1;
		static int s_nNext;

		/// <summary>入力スクリプトを読む(起動コードが呼ぶ)</summary>
		public static void LoadScript(string strPath) { LoadScriptText(File.ReadAllText(strPath)); }
		public static void LoadScriptText(string strText)
		{
			s_lstEvents.Clear();
			s_nNext = 0;
			foreach (var raw in strText.Split('\n'))
			{
				var line = raw.Trim();
				int nHash = line.IndexOf('#');
				if (nHash >= 0) line = line.Substring(0, nHash).Trim();
				if (line.Length == 0) continue;
				var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (a[0] == "pads") { s_nPads = int.Parse(a[1]); continue; }
				if (a.Length != 3) throw new FormatException("input script: " + raw);
				s_lstEvents.Add(new Event { m_nFrame = int.Parse(a[0]), m_strName = a[1], m_strValue = a[2] });
			}
			s_lstEvents.Sort((x, y) => x.m_nFrame.CompareTo(y.m_nFrame));
		}

		internal static void NextFrame(int nFrame)
		{
			s_setDown.Clear();
			s_setUp.Clear();
			while (s_nNext < s_lstEvents.Count && s_lstEvents[s_nNext].m_nFrame <= nFrame)
			{
				var e = s_lstEvents[s_nNext++];
				if (e.m_strValue == "down") { if (s_setHeld.Add(e.m_strName)) s_setDown.Add(e.m_strName); }
				else if (e.m_strValue == "up") { if (s_setHeld.Remove(e.m_strName)) s_setUp.Add(e.m_strName); }
				else s_dicAxis[e.m_strName] = float.Parse(e.m_strValue, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>パッドの代役用: 名前で押下状態を聞く</summary>
		internal static bool IsHeld(string strName) { return s_setHeld.Contains(strName); }
		internal static bool IsDown(string strName) { return s_setDown.Contains(strName); }
		internal static bool IsUp(string strName) { return s_setUp.Contains(strName); }
		internal static float AxisValue(string strName) { float f; return s_dicAxis.TryGetValue(strName, out f) ? f : 0f; }

		public static bool GetKey(KeyCode key) { return IsHeld(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return IsDown(key.ToString()); }
		public static bool GetMouseButtonUp(int button) { return IsUp("Mouse" + button); }
		/// <summary>
		/// This reads the script's MouseX and MouseY values, which are 0 when never set, whereas
		/// Unity reports the pointer's real position in pixels.
		/// </summary>
		public static Vector3 mousePosition { get { return new Vector3(AxisValue("MouseX"), AxisValue("MouseY"), 0f); } }
		/// <summary>
		/// This gives a made-up name for each pad counted by a pads line in the script, one by
		/// default, rather than the names of the devices actually attached, as Unity does.
		/// </summary>
		public static string[] GetJoystickNames()
		{
			var a = new string[s_nPads];
			for (int i = 0; i < a.Length; i++) a[i] = "Controller (Gamepad " + (i + 1) + ")";
			return a;
		}
	}
}
