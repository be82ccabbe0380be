// Stand-in for GamepadInput (GamepadInput.GamePad, the game's extended version with XInput and keyboard state): pads answered from the input script.
//
// Pad control names in the input script ("frame name down|up" for buttons, "frame name value" for axes),
// used by both pad stand-ins (GamepadInput and XInputDotNetPure):
//   PadN = GamePad.Index with N = (int)Index + 1: Pad1 = Index.Min (= One), Pad2 = Two, Pad3 = Three, Pad4 = Four
//          (also XInputDotNetPure PlayerIndex.One..Four).
//   Buttons: PadN.A  PadN.B  PadN.X  PadN.Y  PadN.Back  PadN.Start  PadN.LeftShoulder  PadN.RightShoulder
//            PadN.LeftStick  PadN.RightStick  PadN.DPadUp  PadN.DPadDown  PadN.DPadLeft  PadN.DPadRight
//   Axes:    PadN.LeftStickX  PadN.LeftStickY  (-1 .. 1)
//   A pad is connected when N <= the "pads M" line of the script (default 1).
// Index.Five is the keyboard and mouse, as in the real plug-in (GetState/GetDownState/GetUpState), always there.
//   Its direction axis (dPadAxis) is the arrow keys: LeftArrow/RightArrow/UpArrow/DownArrow.
//   Its buttons, by KeyCode name (keys of the game's keyboard dialog, UIKeyboardDialogParts, or a plain key):
//   A = Mouse0 (left click: push, held: charged push), B = Mouse1 (light click: small push, cancel),
//   X = X (push, as A), Y = M (recycle: make a block), Start = Escape (pause), Back = Tab,
//   LeftShoulder = LeftShift, RightShoulder = RightShift (run), LeftStick = LeftControl, RightStick = RightControl.
//   Its key fields: Return (KeyEnter), Escape (KeyEsc), Backspace (KeyBS), X (KeyX), Y (KeyY), the arrow keys (KeyLeft/...).
using System.Collections.Generic;
using UnityEngine;

namespace GamepadInput
{
	/// <summary>1 パッド分のボタン・軸の状態</summary>
	public class GamepadState
	{
		public bool A, B, X, Y, Start, Back, LeftShoulder, RightShoulder, LeftStick, RightStick;
		public bool KeyEnter, KeyEsc, KeyBS, KeyX, KeyY, KeyLeft, KeyRight, KeyUp, KeyDown;
		public Vector2 LeftStickAxis = Vector2.zero;
		public Vector2 dPadAxis = Vector2.zero;
	}

	public static class GamePad
	{
		public enum Button { Y, LeftShoulder }
		public enum Index { Min = 0, One = 0, Two, Three, Four, Five, Max = Five, Undefine = -1 }

		static int s_nControllerNum = 1;

		/// <summary>入力スクリプト上の名前 "PadN.名前"</summary>
		internal static string Control(int nPad, string strName) { return "Pad" + (nPad + 1) + "." + strName; }
		/// <summary>nPad 番(0 始まり)のパッドが接続されているか</summary>
		internal static bool IsConnected(int nPad) { return nPad >= 0 && nPad < Input.GetJoystickNames().Length; }

		/// <summary>接続数を取り直す</summary>
		public static void UpdateControllerNum() { s_nControllerNum = Input.GetJoystickNames().Length; }

		public static bool GetButtonDown(Button button, Index controlIndex)
		{
			return IsConnected((int)controlIndex) && Input.IsDown(Control((int)controlIndex, button.ToString()));
		}

		/// <summary>押している状態(軸も)</summary>
		public static void GetState(ref GamepadState state, Index controlIndex, bool raw = false)
		{
			Fill(ref state, controlIndex, Input.IsHeld);
			if (controlIndex == Index.Five) state.dPadAxis = DPadAxis(state.KeyRight, state.KeyLeft, state.KeyUp, state.KeyDown);
			if (!PadLive(controlIndex)) return;
			int n = (int)controlIndex;
			state.LeftStickAxis = new Vector2(Input.AxisValue(Control(n, "LeftStickX")), Input.AxisValue(Control(n, "LeftStickY")));
			state.dPadAxis = DPadAxis(Input.IsHeld(Control(n, "DPadRight")), Input.IsHeld(Control(n, "DPadLeft")), Input.IsHeld(Control(n, "DPadUp")), Input.IsHeld(Control(n, "DPadDown")));
		}

		/// <summary>このフレームに押されたボタン</summary>
		public static void GetDownState(ref GamepadState state, Index controlIndex, bool raw = false) { Fill(ref state, controlIndex, Input.IsDown); }

		/// <summary>このフレームに離されたボタン</summary>
		public static void GetUpState(ref GamepadState state, Index controlIndex, bool raw = false) { Fill(ref state, controlIndex, Input.IsUp); }

		static bool PadLive(Index controlIndex) { return controlIndex != Index.Five && (int)controlIndex >= 0 && (int)controlIndex < s_nControllerNum; }

		/// <summary>Index.Five(キーボードとマウス)の各ボタンに当てるキー・マウスボタン</summary>
		static readonly Dictionary<string, string> s_dicKeyboard = new Dictionary<string, string>
		{
			{ "A", "Mouse0" }, { "B", "Mouse1" }, { "X", "X" }, { "Y", "M" }, { "Start", "Escape" }, { "Back", "Tab" },
			{ "LeftShoulder", "LeftShift" }, { "RightShoulder", "RightShift" }, { "LeftStick", "LeftControl" }, { "RightStick", "RightControl" },
		};

		static void Fill(ref GamepadState state, Index controlIndex, System.Func<string, bool> fnTest)
		{
			if (state == null) state = new GamepadState();
			int n = (int)controlIndex;
			bool bLive = PadLive(controlIndex);
			System.Func<string, bool> fnPad = s => controlIndex == Index.Five ? fnTest(s_dicKeyboard[s]) : bLive && fnTest(Control(n, s));
			state.A = fnPad("A");
			state.B = fnPad("B");
			state.X = fnPad("X");
			state.Y = fnPad("Y");
			state.Start = fnPad("Start");
			state.Back = fnPad("Back");
			state.LeftShoulder = fnPad("LeftShoulder");
			state.RightShoulder = fnPad("RightShoulder");
			state.LeftStick = fnPad("LeftStick");
			state.RightStick = fnPad("RightStick");
			state.KeyEnter = fnTest(KeyCode.Return.ToString());
			state.KeyEsc = fnTest(KeyCode.Escape.ToString());
			state.KeyBS = fnTest(KeyCode.Backspace.ToString());
			state.KeyX = fnTest(KeyCode.X.ToString());
			state.KeyY = fnTest(KeyCode.Y.ToString());
			state.KeyLeft = fnTest(KeyCode.LeftArrow.ToString());
			state.KeyRight = fnTest(KeyCode.RightArrow.ToString());
			state.KeyUp = fnTest(KeyCode.UpArrow.ToString());
			state.KeyDown = fnTest(KeyCode.DownArrow.ToString());
			state.LeftStickAxis = Vector2.zero;
			state.dPadAxis = Vector2.zero;
		}

		static Vector2 DPadAxis(bool bRight, bool bLeft, bool bUp, bool bDown)
		{
			return new Vector2((bRight ? 1f : 0f) - (bLeft ? 1f : 0f), (bUp ? 1f : 0f) - (bDown ? 1f : 0f));
		}

		/// <summary>XInput の状態を写す(押している状態)</summary>
		public static void GetXInputState(XInputDotNetPure.GamePadState cNewState, ref GamepadState state)
		{
			SetXInputButtons(ref state, b => Pressed(cNewState, b));
			var d = cNewState.DPad;
			state.LeftStickAxis = new Vector2(cNewState.ThumbSticks.Left.X, cNewState.ThumbSticks.Left.Y);
			state.dPadAxis = DPadAxis(d.Right == XInputDotNetPure.ButtonState.Pressed, d.Left == XInputDotNetPure.ButtonState.Pressed,
				d.Up == XInputDotNetPure.ButtonState.Pressed, d.Down == XInputDotNetPure.ButtonState.Pressed);
		}

		/// <summary>前フレームは離していて今押しているボタン</summary>
		public static void GetXInputDownState(XInputDotNetPure.GamePadState cNewState, XInputDotNetPure.GamePadState cOldState, ref GamepadState state)
		{
			SetXInputButtons(ref state, b => Pressed(cNewState, b) && !Pressed(cOldState, b));
		}

		/// <summary>前フレームは押していて今離しているボタン</summary>
		public static void GetXInputUpState(XInputDotNetPure.GamePadState cNewState, XInputDotNetPure.GamePadState cOldState, ref GamepadState state)
		{
			SetXInputButtons(ref state, b => !Pressed(cNewState, b) && Pressed(cOldState, b));
		}

		static bool Pressed(XInputDotNetPure.GamePadState s, string strButton) { return s.Buttons.IsPressed(strButton); }

		static void SetXInputButtons(ref GamepadState state, System.Func<string, bool> fnTest)
		{
			if (state == null) state = new GamepadState();
			state.A = fnTest("A");
			state.B = fnTest("B");
			state.X = fnTest("X");
			state.Y = fnTest("Y");
			state.Start = fnTest("Start");
			state.Back = fnTest("Back");
			state.LeftShoulder = fnTest("LeftShoulder");
			state.RightShoulder = fnTest("RightShoulder");
			state.LeftStick = fnTest("LeftStick");
			state.RightStick = fnTest("RightStick");
			state.KeyEnter = state.KeyEsc = state.KeyBS = state.KeyX = state.KeyY = false;
			state.KeyLeft = state.KeyRight = state.KeyUp = state.KeyDown = false;
			state.LeftStickAxis = Vector2.zero;
			state.dPadAxis = Vector2.zero;
		}
	}
}
