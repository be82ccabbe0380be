/*
 * Implements the input contract for Windows by polling five pad slots every frame. Slot Five is
 * read through GamepadInput's own state, down-state and up-state getters. The other slots read raw
 * XInput state and derive press and release edges by comparing it with the previous frame's XInput
 * state. The results go into three parallel arrays: held buttons and axes, buttons pressed this
 * frame, and buttons released this frame. Each query then reads whichever array fits its meaning,
 * so every answer reflects the most recent Update. Debug queries all return false, the controller
 * count comes from the Steam controller API, and F11 is read straight from Unity's Input.
 */
using UnityEngine;

public class GameInput_Windows  : GameInput
{
	/// <summary>
	/// Indexed by (int)eIndex, so any slot index outside 0 to 4 throws IndexOutOfRangeException in
	/// every query below.
	/// </summary>
	GamepadInput.GamepadState[] m_cState = new GamepadInput.GamepadState[5];		//コントローラーの情報
	GamepadInput.GamepadState[] m_cDownState = new GamepadInput.GamepadState[5];   //コントローラーのボタン入力情報初回
	GamepadInput.GamepadState[] m_cUpState = new GamepadInput.GamepadState[5];   //コントローラーのボタン入力情報最終
	/// <summary>
	/// Starts with default values, so on the first Update any button already held on an XInput slot
	/// counts as newly pressed.
	/// </summary>
	XInputDotNetPure.GamePadState[] m_cXInputOldState = new XInputDotNetPure.GamePadState[5]; //XInputの前フレームの状態

	/// <Summary>
	/// GameInput_Windows
	/// </Summary>
	public override void Setup()
	{
		//ステートの初期化
		for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; (int)eIndex < 5; eIndex++)
		{
			// Gives each slot a fresh state before the first Update, so no slot starts out holding
			// input left from earlier use.
			m_cState[(int)eIndex] = new GamepadInput.GamepadState();
			m_cDownState[(int)eIndex] = new GamepadInput.GamepadState();
			m_cUpState[(int)eIndex] = new GamepadInput.GamepadState();
		}
	}

	//コントローラー接続数取得
	public override int GetControllerNum()
	{
		// Steam fills the shared handle array and returns how many entries it wrote. This count is
		// independent of the five GamepadInput slots polled in Update.
		int num = Steamworks.SteamController.GetConnectedControllers(m_cSteamControllerHandle);
		return num;
	}
	/// <summary>
	/// Static and sized to Steam's maximum controller count, so every instance shares one buffer
	/// that is large enough for any result.
	/// </summary>
	private static Steamworks.ControllerHandle_t[]                                     m_cSteamControllerHandle = new Steamworks.ControllerHandle_t[Steamworks.Constants.STEAM_CONTROLLER_MAX_COUNT];       //ハンドルの配列
	/// <Summary>
	/// 更新処理
	/// </Summary>
	public override void Update()
	{
		//コントローラー数を確認して、ステートを更新
		GamepadInput.GamePad.UpdateControllerNum();


		// Runs after UpdateControllerNum, so each slot is read with the controller count refreshed
		// on this frame.
		for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; (int)eIndex < 5; eIndex++)
		{
			// Only slot Five goes through GamepadInput's own readers. All other slots take the
			// XInput branch below.
			if (eIndex == GamepadInput.GamePad.Index.Five)
			{
				GamepadInput.GamePad.GetState(ref m_cState[(int)eIndex], eIndex, false);
				GamepadInput.GamePad.GetDownState(ref m_cDownState[(int)eIndex], eIndex, false);
				GamepadInput.GamePad.GetUpState(ref m_cUpState[(int)eIndex], eIndex, false);
			}
			else
			{
				// XInputタイプ
				XInputDotNetPure.GamePadState cNewState = XInputDotNetPure.GamePad.GetState(eIndex);

				//XInputのステートを反映
				GamepadInput.GamePad.GetXInputState(cNewState, ref m_cState[(int)eIndex]);
				// The down and up edges come from comparing the new state with the previous
				// frame's. These two calls must run before the stored old state is replaced below;
				// otherwise new and old would match and no edge would ever be reported.
				GamepadInput.GamePad.GetXInputDownState(cNewState, m_cXInputOldState[(int)eIndex], ref m_cDownState[(int)eIndex]);
				GamepadInput.GamePad.GetXInputUpState(cNewState, m_cXInputOldState[(int)eIndex], ref m_cUpState[(int)eIndex]);

				//前のフレームの状態を更新
				m_cXInputOldState[(int)eIndex] = cNewState;
			}
		}
	}


	/// <Summary>
	/// デバイスの進む方向（アナログキー）を取得
	/// </Summary>
	public override float GetHelpDescrptionVerticalAxis(GamepadInput.GamePad.Index eIndex)
	{
		// Reads held state, so the value repeats on every frame the stick or pad stays deflected.
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];

		Vector2 vAxis = cState.LeftStickAxis;
		// A squared length under 0.001 means a stick length under about 0.032. For example, a
		// stick at (0.02, 0.02) gives 0.0008, so the d-pad is used instead. Only y is returned.
		if (vAxis.sqrMagnitude < 0.001f)
		{
			vAxis = cState.dPadAxis;
		}
		return vAxis.y;
	}

	/// <Summary>
	/// プレイヤーの移動用アナログキーを取得
	/// </Summary>
	public override void GetPlayerMoveAxis(ref Vector2 vAxis, GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min)
	{
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];

		// vAxis is always overwritten, so any value the caller passed in is ignored.
		vAxis = cState.LeftStickAxis;
		if (vAxis.sqrMagnitude < 0.001f)
		{
			vAxis = cState.dPadAxis;
		}
	}


	/// <Summary>
	/// プレイヤーの行動と物を動かすを押しているか
	/// </Summary>
	public override bool IsAction_PlayerNoDown(GamepadInput.GamePad.Index eIndex)
	{
		// Press edge only: true on the single frame the right shoulder goes down.
		return m_cDownState[(int)eIndex].RightShoulder;
	}
	
	public override bool IsRushHissatsuButton(GamepadInput.GamePad.Index eIndex)
	{
		// Same button and edge as IsPetit_PushButtonDown, so both report true on the same frame.
		return m_cDownState[(int)eIndex].B;
	}

	/// <Summary>
	/// オブジェクトをひっぱれる
	/// </Summary>
	public override bool IsObjectPushButtonDown(GamepadInput.GamePad.Index eIndex)
	{
		// On slot Five, A or X counts. Every other slot accepts only A. On slot Five an X press
		// also satisfies IsItem_ButtonDown on that frame.
		if(eIndex == GamepadInput.GamePad.Index.Five)
		{
			return (m_cDownState[(int)eIndex].A || m_cDownState[(int)eIndex].X);
		}

		return m_cDownState[(int)eIndex].A;
	}

	/// <Summary>
	/// オブジェクトをひっぱれる
	/// </Summary>
	public override bool IsObjectPushButton(GamepadInput.GamePad.Index eIndex)
	{
		if (eIndex == GamepadInput.GamePad.Index.Five)
		{
			// Held version of the same mapping, so it is true on every frame while the button
			// stays down.
			return (m_cState[(int)eIndex].A || m_cState[(int)eIndex].X);
		}

		return m_cState[(int)eIndex].A;
	}
	/// <Summary>
	/// オブジェクトをひっぱれる
	/// </Summary>
	public override bool IsObjectPushButtonUp(GamepadInput.GamePad.Index eIndex)
	{
		if (eIndex == GamepadInput.GamePad.Index.Five)
		{
			// Release version of the same mapping, true only on the frame the button comes up.
			return (m_cUpState[(int)eIndex].A || m_cUpState[(int)eIndex].X);
		}

		return m_cUpState[(int)eIndex].A;
	}

	/// <Summary>
	/// いずれかのボタンが押された
	/// </Summary>
	public override bool IsAnyButton(GamepadInput.GamePad.Index eIndex)
	{
		//上
		if (IsVerticalUp(eIndex))
		{
			// The four direction checks read held state with a 0.6 threshold, so a held stick or
			// d-pad keeps this true every frame. The button and key checks below use press edges
			// only.
			return true;
		}

		//下
		if (IsVerticalDown(eIndex))
		{
			return true;
		}

		//左
		if (IsHorizontalLeft(eIndex))
		{
			return true;
		}

		//右
		if (IsHorizontalRight(eIndex))
		{
			return true;
		}

		//Aボタン
		if (m_cDownState[(int)eIndex].A)
		{
			return true;
		}

		//Bボタン
		if (m_cDownState[(int)eIndex].B)
		{
			return true;
		}

		//Xボタン
		if (m_cDownState[(int)eIndex].X)
		{
			return true;
		}
		
		//Yボタン
		if (m_cDownState[(int)eIndex].Y)
		{
			return true;
		}

		//Rightshoulder
		if (m_cDownState[(int)eIndex].RightShoulder)
		{
			return true;
		}

		//Leftshoulder
		if (m_cDownState[(int)eIndex].LeftShoulder)
		{
			return true;
		}

		//right joystick
		if (m_cDownState[(int)eIndex].RightStick)
		{
			return true;
		}

		//left joystick
		if (m_cDownState[(int)eIndex].LeftStick)
		{
			return true;
		}

		//back
		if (m_cDownState[(int)eIndex].Back)
		{
			return true;
		}

		//start
		if (m_cDownState[(int)eIndex].Start)
		{
			return true;
		}
		
		//Enter
		if (m_cDownState[(int)eIndex].KeyEnter)
		{
			// Keyboard keys are read from the same per-slot down state as the pad buttons.
			return true;
		}
		//Esc
		if (m_cDownState[(int)eIndex].KeyEsc)
		{
			return true;
		}
		//BackSpace
		if (m_cDownState[(int)eIndex].KeyBS)
		{
			return true;
		}
		//KeyLeft
		if (m_cDownState[(int)eIndex].KeyLeft)
		{
			return true;
		}
		//KeyRight
		if (m_cDownState[(int)eIndex].KeyRight)
		{
			return true;
		}
		//KeyUp
		if (m_cDownState[(int)eIndex].KeyUp)
		{
			return true;
		}
		//KeyDown
		if (m_cDownState[(int)eIndex].KeyDown)
		{
			return true;
		}

		return false;
	}


	/// <Summary>
	/// Back
	/// </Summary>
	public override bool IsBack(GamepadInput.GamePad.Index eIndex)
	{
		// Only the Back button counts, and only on the frame it is pressed.
		if (m_cDownState[(int)eIndex].Back
		)
		{
			return true;
		}

		return false;
	}

	/// <Summary>
	/// Xボタン,チェンジ
	/// </Summary>
	public override bool IsBattlePrepareChangePlayerButton(GamepadInput.GamePad.Index eIndex)
	{
		// Pad X or keyboard X, press edge only.
		if (m_cDownState[(int)eIndex].X || m_cDownState[(int)eIndex].KeyX)
		{
			return true;
		}
		return false;
	}

	/// <Summary>
	/// Aボタン,Enter:Join
	/// </Summary>
	public override bool IsBattlePreparePlayerJoinButton(GamepadInput.GamePad.Index eIndex)
	{
		// Same mapping as IsDecide, so a single A or Enter press satisfies both.
		if (m_cDownState[(int)eIndex].A || m_cDownState[(int)eIndex].KeyEnter)
		{
			return true;
		}
		return false;
	}

	/// <Summary>
	/// Bボタン,Back,Esc:cancel
	/// </Summary>
	public override bool IsCancel(GamepadInput.GamePad.Index eIndex)
	{
		// B, Backspace or Esc on the frame it is pressed. Esc here also satisfies IsPauseButton on
		// that same frame.
		if (m_cDownState[(int)eIndex].B || m_cDownState[(int)eIndex].KeyBS || m_cDownState[(int)eIndex].KeyEsc)
		{
			return true;
		}
		return false;
	}
	/// <Summary>
	/// Bボタン,Back,Esc:CanceLongPress
	/// </Summary>
	public override bool IsCanceLongPress(GamepadInput.GamePad.Index eIndex)
	{
		// Same keys as IsCancel but read from held state, so it stays true on every held frame. No
		// duration is measured here.
		if (m_cState[(int)eIndex].B || m_cState[(int)eIndex].KeyBS || m_cState[(int)eIndex].KeyEsc)
		{
			return true;
		}
		return false;
	}


	/// <Summary>
	/// Esc:Esc
	/// </Summary>
	public override bool IsEsc(GamepadInput.GamePad.Index eIndex)
	{
		// Reads held state, unlike the edge-based IsCancel and IsPauseButton, so it stays true for
		// as long as Esc is held.
		if(m_cState[(int)eIndex].KeyEsc)
		{
			return true;
		}

		return false;
	}
	
	/// <Summary>
	/// Xまたは、Yボタン
	/// </Summary>
	public override bool IsCreateCubeObjectButton(GamepadInput.GamePad.Index eIndex)
	{
		// On slot Five only Y counts, because X there already drives the object-push checks. Other
		// slots accept X or Y.
		if(eIndex == GamepadInput.GamePad.Index.Five)
		{
			return m_cDownState[(int)eIndex].Y;
		}

		return m_cDownState[(int)eIndex].X || m_cDownState[(int)eIndex].Y;
	}

	/// <Summary>
	/// Aボタン,Enter:decide
	/// </Summary>
	public override bool IsDecide(GamepadInput.GamePad.Index eIndex)
	{
		if (m_cDownState[(int)eIndex].A || m_cDownState[(int)eIndex].KeyEnter )
		{
			return true;
		}
		return false;
	}

	/// <Summary>
	/// 左カーソルを押している
	/// </Summary>
	public override bool IsHorizontalLeft(GamepadInput.GamePad.Index eIndex)
	{
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];
		// The stick or d-pad x must reach -0.6 or lower. For example, x = -0.6 counts, while x =
		// -0.59 does not.
		const float fUISTICK_SENSITIVE = 0.6f;

		float fLeftAxisInput = cState.LeftStickAxis.x;
		float fDpadAxisInput = cState.dPadAxis.x;
		{
			//ジョイスティックの入力を行う
			if (fLeftAxisInput <= -fUISTICK_SENSITIVE || fDpadAxisInput <= -fUISTICK_SENSITIVE		//コントローラー
			)
			{
				return true;
			}
		}

		return false;
	}

	/// <Summary>
	/// 右カーソルを押している
	/// </Summary>
	public override bool IsHorizontalRight( GamepadInput.GamePad.Index eIndex )
	{
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];

		// Mirror of IsHorizontalLeft: x must be 0.6 or higher on either the stick or the d-pad.
		const float fUISTICK_SENSITIVE = 0.6f;

		float fLeftAxisInput = cState.LeftStickAxis.x;
		float fDpadAxisInput = cState.dPadAxis.x;
		{
			//ジョイスティックの入力を行う
			if (fLeftAxisInput >= fUISTICK_SENSITIVE || fDpadAxisInput >= fUISTICK_SENSITIVE		//コントローラー
			)
			{
				return true;
			}
		}

		return false;
	}

	/// <Summary>
	/// アイテムの使用ボタンが押された
	/// </Summary>
	public override bool IsItem_ButtonDown(GamepadInput.GamePad.Index eIndex)
	{
		// X press edge on every slot, including slot Five, where X also triggers the object-push
		// checks.
		return m_cDownState[(int)eIndex].X;
	}
	/// <Summary>
	/// 左shoulderボタン状態
	/// </Summary>
	public override bool IsLeftButtonPush(GamepadInput.GamePad.Index eIndex)
	{
		// Despite the method name, this reads the press edge, so it is true only on the frame the
		// left shoulder goes down.
		GamepadInput.GamepadState cState = m_cDownState[(int)eIndex];
		if (cState.LeftShoulder)
		{
			return true;
		}

		return false;
	}
	/// <Summary>
	/// Yボタン
	/// </Summary>
	public override bool IsStageSelectRandomButton(GamepadInput.GamePad.Index eIndex)
	{
		// Same mapping as IsOpenBattlePrepareMenuButton, so one Y or KeyY press satisfies both.
		if (m_cDownState[(int)eIndex].Y || m_cDownState[(int)eIndex].KeyY)
		{
			return true;
		}

		return false;
	}

	/// <Summary>
	/// Yボタン
	/// </Summary>
	public override bool IsOpenBattlePrepareMenuButton(GamepadInput.GamePad.Index eIndex)
	{
		//PCのyキー判定
		if (m_cDownState[(int)eIndex].Y || m_cDownState[(int)eIndex].KeyY)
		{
			return true;
		}
		return false;
	}

	/// <Summary>
	/// startボタンが押された
	/// </Summary>
	public override bool IsPauseButton( GamepadInput.GamePad.Index eIndex)
	{
		// Start, Back or Esc, press edge only. Back also satisfies IsBack, and Esc also satisfies
		// IsCancel, on the same frame.
		GamepadInput.GamepadState cState = m_cDownState[(int)eIndex];
		//startボタン
		if (cState.Start)
		{
			return true;
		}

		//backボタン
		if (cState.Back)
		{
			return true;
		}

		//KeyboardのEscキー
		if(cState.KeyEsc)
		{
			return true;
		}


		return false;
	}

	/// <Summary>
	/// 炎弾発射を判定
	/// </Summary>
	public override bool IsPetit_PushButtonDown( GamepadInput.GamePad.Index eIndex)
	{
		return m_cDownState[(int)eIndex].B;
	}

	/// <Summary>
	/// 右shoulder:操作のボタンが押されているか
	/// </Summary>
	public override bool IsRightButtonPush(GamepadInput.GamePad.Index eIndex)
	{
		// Press edge, true only on the frame the right shoulder goes down.
		GamepadInput.GamepadState cState = m_cDownState[(int)eIndex];
		if (cState.RightShoulder)
		{
			return true;
		}
		return false;
	}

	/// <Summary>
	/// startボタン
	/// </Summary>
	public override bool IsStart(GamepadInput.GamePad.Index eIndex)
	{
		if (m_cDownState[(int)eIndex].Start)
		{
			return true;
		}

		return false;
	}

	/// <Summary>
	/// 下カーソルを押している
	/// </Summary>
	public override bool IsVerticalDown(GamepadInput.GamePad.Index eIndex)
	{
		// Positive y is up here: y of -0.6 or lower on either the stick or the d-pad counts as
		// down.
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];

		const float fUISTICK_SENSITIVE = 0.6f;
		float fLeftAxisInput = cState.LeftStickAxis.y;
		float fDpadAxisInput = cState.dPadAxis.y;
		{
			//ジョイスティックの入力を行う
			if (fLeftAxisInput <= -fUISTICK_SENSITIVE || fDpadAxisInput <= -fUISTICK_SENSITIVE		//コントローラー
			)
			{
				return true;
			}
		}

		return false;
	}

	/// <Summary>
	/// 上カーソルを押している
	/// </Summary>
	public override bool IsVerticalUp(GamepadInput.GamePad.Index eIndex)
	{
		GamepadInput.GamepadState cState = m_cState[(int)eIndex];

		// Up needs y of 0.6 or higher on either the stick or the d-pad, the same threshold as the
		// other directions.
		const float fUISTICK_SENSITIVE = 0.6f;
		float fLeftAxisInput = cState.LeftStickAxis.y;
		float fDpadAxisInput = cState.dPadAxis.y;
		{
			//ジョイスティックの入力を行う
			if (fLeftAxisInput >= fUISTICK_SENSITIVE || fDpadAxisInput >= fUISTICK_SENSITIVE		//コントローラー
			)
			{
				return true;
			}
		}

		return false;
	}

	/// <Summary>
	/// 決定ボタンで判定
	/// </Summary>
	public override bool IsProductGuideNintendoShopButton()
	{
		// Always reads slot Min, so only the first slot's A or Enter press counts.
		return IsDecide(GamepadInput.GamePad.Index.Min);
	}






	/// <Summary>
	/// デバック用システム定義
	/// </Summary>
	/// 
	//ラッシュモードコマンド
	public override bool IsRushModeCommand()
	{
		// This and every debug query below return false on this platform, whatever the input.
		return false;
	}

	public override bool IsDebugCommand()
	{
		return false;
	}

	public override bool IsDebugDrawCommand()
	{
		return false;
	}
	public override bool IsDebugSpeedUpCommand()
	{
		return false;
	}
	public override bool IsDebugSpeedDownCommand()
	{
		return false;
	}
	public override bool IsDebugConsoleBefore()
	{
		return false;
	}
	public override bool IsDebugConsoleNext()
	{
		return false;
	}

	/// <summary>
	/// Leaves vAxis unchanged, so the caller keeps whatever value it passed in.
	/// </summary>
	public override void GetDebugConsoleAxis(ref Vector2 vAxis)
	{
	}

	public override bool IsDebugChageType()
	{
		return false;
	}
	public override bool IsDebugLockObject()
	{
		return false;
	}
	public override bool IsDebugNextObject()
	{
		return false;
	}

	/// <Summary>
	/// デバッグオブジェクト用。ひとつ前に生成したDebugObjectを選択する
	/// </Summary>
	public override bool IsDebugBeforeObject()
	{
		return false;
	}

	//
	// 機能
	//

	//F11:画面キャプチャ
	public override bool IsFunctionF11()
	{
		//F11:画面キャプチャ（キーボード）
		if (Input.GetKeyDown(KeyCode.F11))
		{
			return true;
		}

		return false;
	}
}
