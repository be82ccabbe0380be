// Stand-in for XInputDotNetPure: XInput pad state read from the input script (names "PadN.*", see stubs/GamepadInput/GamePad.cs); vibration is recorded.
using UnityEngine;

namespace XInputDotNetPure
{
	public enum ButtonState { Pressed, Released }
	public enum PlayerIndex { One, Two, Three, Four }

	/// <summary>
	/// The library's GamePadButtons also has Guide, which is missing here.
	/// </summary>
	public struct GamePadButtons
	{
		/// <summary>ボタン名(入力スクリプトの "PadN." の後ろ)。ビット i が s_astrNames[i]</summary>
		internal static readonly string[] s_astrNames = { "A", "B", "X", "Y", "Start", "Back", "LeftShoulder", "RightShoulder", "LeftStick", "RightStick" };
		internal int m_nPressed;

		ButtonState Get(int i) { return ((m_nPressed >> i) & 1) != 0 ? ButtonState.Pressed : ButtonState.Released; }
		/// <summary>名前でボタンを聞く(GamepadInput の代役用)</summary>
		internal bool IsPressed(string strName) { return Get(System.Array.IndexOf(s_astrNames, strName)) == ButtonState.Pressed; }

		public ButtonState A { get { return Get(0); } }
		public ButtonState B { get { return Get(1); } }
		public ButtonState X { get { return Get(2); } }
		public ButtonState Y { get { return Get(3); } }
		public ButtonState Start { get { return Get(4); } }
		public ButtonState Back { get { return Get(5); } }
		public ButtonState LeftShoulder { get { return Get(6); } }
		public ButtonState RightShoulder { get { return Get(7); } }
		public ButtonState LeftStick { get { return Get(8); } }
		public ButtonState RightStick { get { return Get(9); } }
	}

	public struct GamePadDPad
	{
		internal bool m_bUp, m_bDown, m_bLeft, m_bRight;
		static ButtonState S(bool b) { return b ? ButtonState.Pressed : ButtonState.Released; }
		public ButtonState Up { get { return S(m_bUp); } }
		public ButtonState Down { get { return S(m_bDown); } }
		public ButtonState Left { get { return S(m_bLeft); } }
		public ButtonState Right { get { return S(m_bRight); } }
	}

	/// <summary>
	/// Only the left stick exists here, while the library's GamePadThumbSticks also gives Right.
	/// </summary>
	public struct GamePadThumbSticks
	{
		public struct StickValue
		{
			internal Vector2 m_vValue;
			public float X { get { return m_vValue.x; } }
			public float Y { get { return m_vValue.y; } }
		}
		internal StickValue m_cLeft;
		public StickValue Left { get { return m_cLeft; } }
	}

	/// <summary>
	/// The library's GamePadState also has Triggers and PacketNumber, which are not here.
	/// </summary>
	public struct GamePadState
	{
		internal bool m_bConnected;
		internal GamePadButtons m_cButtons;
		internal GamePadDPad m_cDPad;
		internal GamePadThumbSticks m_cThumbSticks;

		public bool IsConnected { get { return m_bConnected; } }
		public GamePadButtons Buttons { get { return m_cButtons; } }
		public GamePadDPad DPad { get { return m_cDPad; } }
		public GamePadThumbSticks ThumbSticks { get { return m_cThumbSticks; } }
	}

	public class GamePad
	{
		static readonly float[,] s_afVibration = new float[4, 2];

		/// <summary>パッドの今の状態(未接続なら全部離した状態)</summary>
		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			var s = new GamePadState();
			int n = (int)playerIndex;
			if (!GamepadInput.GamePad.IsConnected(n)) return s;
			s.m_bConnected = true;
			for (int i = 0; i < GamePadButtons.s_astrNames.Length; i++)
			{
				if (Input.IsHeld(GamepadInput.GamePad.Control(n, GamePadButtons.s_astrNames[i]))) s.m_cButtons.m_nPressed |= 1 << i;
			}
			s.m_cDPad.m_bUp = Input.IsHeld(GamepadInput.GamePad.Control(n, "DPadUp"));
			s.m_cDPad.m_bDown = Input.IsHeld(GamepadInput.GamePad.Control(n, "DPadDown"));
			s.m_cDPad.m_bLeft = Input.IsHeld(GamepadInput.GamePad.Control(n, "DPadLeft"));
			s.m_cDPad.m_bRight = Input.IsHeld(GamepadInput.GamePad.Control(n, "DPadRight"));
			// Axis values pass through raw here, whereas the library's GetState(PlayerIndex)
			// applies an independent-axes dead zone first.
			s.m_cThumbSticks.m_cLeft.m_vValue = new Vector2(Input.AxisValue(GamepadInput.GamePad.Control(n, "LeftStickX")), Input.AxisValue(GamepadInput.GamePad.Control(n, "LeftStickY")));
			return s;
		}

		/// <summary>ゲーム版の追加: GamepadInput のパッド番号で聞く(Min = PlayerIndex.One)</summary>
		public static GamePadState GetState(GamepadInput.GamePad.Index index)
		{
			return GetState((PlayerIndex)(int)index);
		}

		/// <summary>振動は記録するだけ</summary>
		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			s_afVibration[(int)playerIndex, 0] = leftMotor;
			s_afVibration[(int)playerIndex, 1] = rightMotor;
		}

		/// <summary>代役のみ: 最後に設定された振動(テスト用)</summary>
		public static (float leftMotor, float rightMotor) LastVibration(PlayerIndex playerIndex)
		{
			return (s_afVibration[(int)playerIndex, 0], s_afVibration[(int)playerIndex, 1]);
		}
	}
}
