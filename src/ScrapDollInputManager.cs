/*
 * Routes gamepad and keyboard queries to a GameInput backend, created as GameInput_Windows in
 * Start, and keeps the shared per-controller state for them. Each frame Update polls the backend,
 * advances per-pad hold counters for the four directions, then recounts enabled controllers and
 * raises a change flag when the count moves. Most public queries first pass a gate on the current
 * input type set by ChangeInputType, UI or action, then map a logical player slot through
 * s_eOperatorIdList to a physical pad index before asking the backend. IsAnyButton with
 * bUpdateOperatorIndex, AddAllController and IsDecide with bUpdateOperatorIndex reorder that list
 * so one chosen pad becomes player 1, and switch pads on or off through VibrationManager. Start
 * must run before any query that touches s_cGameInput, because it is null until Start assigns it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 入力システム
/// ゲームパッド、キーボードの入力を制御するシステム
/// </summary>
public class ScrapDollInputManager : ManagerBase<ScrapDollInputManager>
{
	// 最大プレイヤー数
	public const int GAME_PLAYER_CONNECT_MAX = 4;
	// ジョイスティック有効軸値
	public const float ENABLE_JOYSTICK_AXIS = 0.6f;
	// ジョイスティックの繰り返し入力間隔
	public const int ENABLE_JOYSTICK_REPEAT_DELAY = 12;

	// このエリアの処理状態
	enum ESEQ_STATE
	{
		eNONE,
		eLOAD,
		eUPDATE,
	};

	UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();

	// プレイスタイル
	public enum EPLAY_STYLE
	{
		eSINGLE,
		eMULTI,
	};

	/// <summary>
	/// Starts as eNONE, so every gated query returns false until ChangeInputType sets eUI or
	/// eACTION; the UI and action gates can never both be open at once.
	/// </summary>
	static EINPUT_TYPE m_eCurrentInputType = EINPUT_TYPE.eNONE;

	/// <summary>
	/// Hold counters, one per physical pad, indexed by the pad's integer value 0 to 4: the number
	/// of consecutive frames a direction has been held, set back to 0 on the first frame it is not.
	/// </summary>
	static int[] s_nVerticalUp = new int[5];
	static int[] s_nVerticalDown = new int[5];
	static int[] s_nHorizontalLeft = new int[5];
	static int[] s_nHorizontalRight = new int[5];

	/// <summary>
	/// A logical slot, not a pad: UI queries use it to index s_eOperatorIdList and reach the
	/// physical pad.
	/// </summary>
	static GamepadInput.GamePad.Index s_eOperatorIndex = GamepadInput.GamePad.Index.Min;
	/// <summary>
	/// Maps each logical player slot to a physical pad. It starts as identity and is rewritten when
	/// a pad is promoted to player 1; its five entries match the five-slot counter arrays.
	/// </summary>
	static GamepadInput.GamePad.Index[] s_eOperatorIdList = {
		GamepadInput.GamePad.Index.Min,
		GamepadInput.GamePad.Index.Two,
		GamepadInput.GamePad.Index.Three,
		GamepadInput.GamePad.Index.Four,
		GamepadInput.GamePad.Index.Five};
	/// <summary>
	/// Holds the number of enabled logical slots counted by the last Update where the count
	/// changed; starts at 1.
	/// </summary>
	static int s_nConnectingCount = 1;
	static int s_nOldConnectingCount = 1;
	/// <summary>
	/// Once set by Update it stays true, even if the count later returns, until
	/// ResetConnectingCount clears it.
	/// </summary>
	static bool s_bChangeConnectingCount = false;
	static ScrapDollInputModule s_cInputModule = null;
	static GameInput s_cGameInput = null;

	/// <summary>
	/// Only SetShowKeyboardDialog writes this, and it only writes true; nothing in this class sets
	/// it back to false.
	/// </summary>
	static bool s_bShowKeyboardDialog = false;

	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eINPUT;
	}

	// Use this for initialization
	void Start()
	{
		// The bound of 5 matches the length of all four counter arrays and of s_eOperatorIdList.
		for (int i = 0; i < 5; i++)
		{
			//スティックの連続操作用
			s_nVerticalUp[i] = 0;
			s_nVerticalDown[i] = 0;
			s_nHorizontalLeft[i] = 0;
			s_nHorizontalRight[i] = 0;
		}

		// Every backend-forwarding query needs this object, so it must exist before the first
		// query; Setup runs once, right after construction.
		s_cGameInput = new GameInput_Windows();
		s_cGameInput.Setup();

		// Unity returns null here when no such component is loaded, and SetInputModuleEnable then
		// has nothing to switch.
		s_cInputModule = FindObjectOfType<ScrapDollInputModule>();
	}
	
	// Update is called once per frame
	void Update()
	{
		// The backend is polled before UpdateController, so the hold counters see this frame's
		// state rather than the previous one.
		s_cGameInput.Update();

		// コントローラー情報更新
		UpdateController();

		// 接続数更新
		int nCount = 0;
		// Counts logical slots whose mapped pad is enabled. EasyGetPadEnable maps through
		// s_eOperatorIdList, so the count follows the current player ordering.
		for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 5; ++i)
		{
			if (EasyGetPadEnable(i))
			{
				nCount++;
			}
		}
		// Example: one pad counted before and two now, so 2 differs from 1. The old count becomes
		// 1, the flag is set, and the backend gets (1, 2). The stored count is assigned only after
		// that call, so the backend still sees the old value first.
		if (nCount != s_nConnectingCount)
		{
			// 接続数が変わった
			s_nOldConnectingCount = s_nConnectingCount;
			s_bChangeConnectingCount = true;
			s_cGameInput.OnChangeConnectedCount(s_nConnectingCount, nCount);

			s_nConnectingCount = nCount;
		}
	}

	/// <summary>
	/// プレイヤー移動軸値取得
	/// 排他的な入力
	/// </summary>
	public static void GetPlayerMoveAxis(ref Vector2 vAxis, GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min)
	{
		// Outside action mode the axis is zeroed rather than left as it was, so a caller reusing
		// its vector never keeps stale movement.
		if (!CanInputForAction())
		{
			vAxis = GlobalParam.vZero;
			return;
		}

		// eIndex is a logical player slot; its integer value must be 0 to 4, or the list lookup
		// throws.
		s_cGameInput.GetPlayerMoveAxis(ref vAxis, s_eOperatorIdList[(int)eIndex]);
	}

    /// <summary>
    /// 任意のプレイヤーのボタン入力取得
    /// 引っ張り押し
    /// 排他的な入力
    /// </summary>
    public static bool IsObjectPushButtonDown(GamepadInput.GamePad.Index eIndex)
    {
        if (!CanInputForAction())
        {
            return false;
        }

        // The down, held and up variants share the same gate and slot mapping and differ only in
        // the backend call.
        return s_cGameInput.IsObjectPushButtonDown(s_eOperatorIdList[(int)eIndex]);
    }
		
    public static bool IsObjectPushButton(GamepadInput.GamePad.Index eIndex)
    {
        if (!CanInputForAction())
        {
            return false;
        }

        return s_cGameInput.IsObjectPushButton(s_eOperatorIdList[(int)eIndex]);
    }
		
    public static bool IsObjectPushButtonUp(GamepadInput.GamePad.Index eIndex)
    {
        if (!CanInputForAction())
        {
            return false;
        }

        return s_cGameInput.IsObjectPushButtonUp(s_eOperatorIdList[(int)eIndex]);
    }

	/// <summary>
	/// プレイヤー番号変更ボタンを押しているか
	/// 排他的な入力
	/// </summary>
	public static bool IsAction_PlayerNoDown(GamepadInput.GamePad.Index eIndex)
	{
		if (!CanInputForAction())
		{
			return false;
		}

		// Like the other action queries, this reads the pad mapped to the given logical slot, not
		// the operator slot.
		return s_cGameInput.IsAction_PlayerNoDown(s_eOperatorIdList[(int)eIndex]);
	}

	/// <summary>
	/// 任意のプレイヤーが立方体オブジェクトを作成ボタンを押しているか
	/// 排他的な入力
	/// </summary>
	public static bool IsCreateCubeObjectButton(GamepadInput.GamePad.Index eIndex)
	{
        if (!CanInputForAction())
        {
            return false;
        }

		return s_cGameInput.IsCreateCubeObjectButton(s_eOperatorIdList[(int)eIndex]);
    }

	/// <summary>
	/// 任意のプレイヤーが玉コロを変形させるキーを押しているか
	/// 排他的な入力
	/// </summary>
    public static bool IsItem_ButtonDown(GamepadInput.GamePad.Index eIndex)
    {
        if (!CanInputForAction())
        {
            return false;
        }

		return s_cGameInput.IsItem_ButtonDown(s_eOperatorIdList[(int)eIndex]);
    }

	/// <summary>
	/// 任意のプレイヤーがプチ化しているか
	/// 排他的な入力
	/// </summary>
	public static bool IsPetit_PushButtonDown(GamepadInput.GamePad.Index eIndex)
	{
		if (!CanInputForAction())
		{
			return false;
		}

		return s_cGameInput.IsPetit_PushButtonDown(s_eOperatorIdList[(int)eIndex]);
	}

	/// <summary>
	/// 必殺技ボタン入力取得
	/// 排他的な入力
	/// </summary>
	public static bool IsRushHissatsuButton()
	{
		if (!CanInputForAction())
		{
			return false;
		}

		// Always reads logical slot 0, the pad currently promoted to player 1, whatever the
		// operator index is.
		return s_cGameInput.IsRushHissatsuButton(s_eOperatorIdList[0]);
    }

	/// <summary>
	/// ポーズボタン入力取得
	/// 排他的な入力
	/// </summary>
    public static bool IsPauseButton()
    {
        if (!CanInputForAction())
        {
            return false;
        }

		// Unlike the other action queries, pause takes no player argument and reads the pad mapped
		// to the UI operator slot.
		return s_cGameInput.IsPauseButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
    }

	/// <summary>
    /// デバッグ用の設定：Lシフトボタン
    /// </summary>
	public static bool IsDebugButtonDown(GamepadInput.GamePad.Index eIndex)
	{
		// Skips both the input-type gate and the slot mapping: eIndex goes straight to GamePad as
		// a physical index.
		return GamepadInput.GamePad.GetButtonDown(GamepadInput.GamePad.Button.LeftShoulder, eIndex);
	}

    /// <summary>
    /// デバッグ用の設定：Yボタン
    /// </summary>
    public static bool IsDebug_FinishButtonDown()
    {
        // Reads physical Index.Min directly, ignoring the player ordering and the input-type gate.
        return GamepadInput.GamePad.GetButtonDown(GamepadInput.GamePad.Button.Y, GamepadInput.GamePad.Index.Min);
    }

    /// <summary>
    /// どれか一つでもボタンが入力されているか
    /// bAll = true全コントローラーを確認
    /// </summary>
    public static bool IsAnyButton(bool bAll = false, bool bUpdateOperatorIndex = false)
	{
		if (!CanInputForUI())
		{
			return false;
		}

		if (!bAll)
		{
			// Without bAll, only the pad mapped to the operator slot is checked.
			return s_cGameInput.IsAnyButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
		}
		else
		{
			// With bAll, physical indices are passed to the backend unmapped, and the first pad
			// that reports a press ends the search.
			for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 5; ++i)
			{
				if (s_cGameInput.IsAnyButton(i))
				{
					if (bUpdateOperatorIndex)
					{
						// コントローラーがタイトルで入力された、入力したコントローラーをプレイヤー1にする。
						// プレイヤー1の入力チェック時に取得するコントローラーインデックスを入力国のに変更する。
						string[] joystickNames = Input.GetJoystickNames();
						// The cap is the smaller of 4 and the number of joystick names Unity
						// reports. For example, 3 names give 3, and 6 names give 4.
						int nPlayerNum = GAME_PLAYER_CONNECT_MAX;
						// 入力が検知された時点では、PlayerNumだけ接続されているとは限らないので
						int nSetControllerSizeMax = Math.Min(nPlayerNum, joystickNames.Length);
						{
							// ここでは接続数が制限されているので、みんな接続済みにしておく
							s_eOperatorIdList[0] = i;
							// 全コントローラーを無効にしておく
							for (int j = 0; j < 5; j++)
							{
								// Disables all five pads, then enables only the pad that pressed,
								// before the ordering is rebuilt.
								VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)j, false);
							}
							//接続されているコントローラーを入れる
							VibrationManager.EasySetPadEnable(s_eOperatorIdList[0], true);

							// When Five pressed, slot 0 keeps Five and slots 1 to 4 take Min and
							// the next three enum values in order; no other pad is enabled in this
							// branch.
							if (s_eOperatorIdList[0] == GamepadInput.GamePad.Index.Five)
							{
								// インデックスが5番目と１番目のコントローラーが同じのため
								// ０番は５番
								// プレイヤー２、３、４は０、１、２が入力された
								s_eOperatorIdList[0] = GamepadInput.GamePad.Index.Five;
								GamepadInput.GamePad.Index controllerIndex = GamepadInput.GamePad.Index.Min;
								for (int I = 1; I < 5; ++I, ++controllerIndex)
								{
									s_eOperatorIdList[I] = controllerIndex;
								}
							}
							else
							{
								// Moves the pressing pad to the front and keeps the others in
								// ascending order. For example, Three pressed gives Three, Min,
								// Two, Four, Five.
								List<GamepadInput.GamePad.Index> list = new List<GamepadInput.GamePad.Index> { GamepadInput.GamePad.Index.Min, GamepadInput.GamePad.Index.Two, GamepadInput.GamePad.Index.Three, GamepadInput.GamePad.Index.Four, GamepadInput.GamePad.Index.Five };
								list.Remove(s_eOperatorIdList[0]);
								list.Insert(0, s_eOperatorIdList[0]);

								for (int j = 0; j < 5; ++j)
								{
									s_eOperatorIdList[j] = list[j];
								}

								// 接続が確認された分有効にする
								for (int I = 0; I < nSetControllerSizeMax; ++I)
								{
									// Enables physical indices 0 up to the cap by integer cast,
									// not the entries of the reordered list.
									VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)I, true);
								}
								// プレイヤー４の入力タイミングがプレイヤー１の入力タイミングと同じで、
								// 入力されるコントローラがＱＰの複数人数接続モードでは、
								// 2人目が６ポートてまう。しょうがないので6人目入りました。
								s_eOperatorIdList[nSetControllerSizeMax] = GamepadInput.GamePad.Index.Five;
								VibrationManager.EasySetPadEnable(GamepadInput.GamePad.Index.Five, true);
							}
						}
					}

					// Returns after the first pressing pad is handled, so pads later in the loop
					// are not examined in that frame.
					return true;
				}
			}
		}

		return false;
	}
	/// <summary>
	/// Rebuilds the ordering around whatever pad already sits in slot 0, not around a fresh press.
	/// It has no input-type gate and returns nothing; the remap steps match IsAnyButton.
	/// </summary>
	public static void AddAllController()
	{
        // コントローラーがタイトルで入力された、入力したコントローラーをプレイヤー1にする。
        // プレイヤー1の入力チェック時に取得するコントローラーインデックスを入力国のに変更する。
        string[] joystickNames = Input.GetJoystickNames();
        int nPlayerNum = GAME_PLAYER_CONNECT_MAX;
        // 入力が検知された時点では、PlayerNumだけ接続されているとは限らないので
        int nSetControllerSizeMax = Math.Min(nPlayerNum, joystickNames.Length);
        {
            // ここでは接続数が制限されているので、みんな接続済みにしておく
            // 全コントローラーを無効にしておく
            for (int j = 0; j < 5; j++)
            {
                VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)j, false);
            }
            //接続されているコントローラーを入れる
            VibrationManager.EasySetPadEnable(s_eOperatorIdList[0], true);

            // In this copy the Five branch also enables the first capped physical indices, which
            // the matching branch in IsAnyButton does not.
            if (s_eOperatorIdList[0] == GamepadInput.GamePad.Index.Five)
            {
                // インデックスが5番目と１番目のコントローラーが同じのため
                // ０番は５番
                // プレイヤー２、３、４は０、１、２が入力された
                s_eOperatorIdList[0] = GamepadInput.GamePad.Index.Five;
                GamepadInput.GamePad.Index controllerIndex = GamepadInput.GamePad.Index.Min;
                for (int I = 1; I < 5; ++I, ++controllerIndex)
                {
                    s_eOperatorIdList[I] = controllerIndex;
                }
				// 他のコントローラを有効にする
				for (int I = 0; I < nSetControllerSizeMax; ++I)
				{
					VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)I, true);
				}
			}
            else
            {
                // 接続されているコントローラがいる場合
                // 配列でコントローラ番号を保持する
                // 0が入力した番号になるようにして
                // 残りは昇順で並ぶような配列にする
                List<GamepadInput.GamePad.Index> list = new List<GamepadInput.GamePad.Index> { GamepadInput.GamePad.Index.Min, GamepadInput.GamePad.Index.Two, GamepadInput.GamePad.Index.Three, GamepadInput.GamePad.Index.Four, GamepadInput.GamePad.Index.Five };
                list.Remove(s_eOperatorIdList[0]);
                list.Insert(0, s_eOperatorIdList[0]);

                for (int j = 0; j < 5; ++j)
                {
                    s_eOperatorIdList[j] = list[j];
                }

                // 接続が確認された分有効にする
                for (int I = 0; I < nSetControllerSizeMax; ++I)
                {
                    VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)I, true);
                }
                // プレイヤー４の入力タイミングがプレイヤー１の入力タイミングと同じで、
                // 入力されるコントローラがＱＰの複数人数接続モードでは、
                // 2人目が６ポートてまう。しょうがないので6人目入りました。
                s_eOperatorIdList[nSetControllerSizeMax] = GamepadInput.GamePad.Index.Five;
                VibrationManager.EasySetPadEnable(GamepadInput.GamePad.Index.Five, true);
            }
        }
    }

    /// <summary>
    /// 決定ボタン入力取得
    /// UI
    /// </summary>
    public static bool IsDecide(bool bUpdateOperatorIndex = false)
	{
		if (!CanInputForUI())
		{
			return false;
		}

		// Only the pad mapped to the operator slot can trigger decide.
		if (s_cGameInput.IsDecide(s_eOperatorIdList[(int)s_eOperatorIndex]))
		{
			if (bUpdateOperatorIndex)
			{
				// Copies the operator's pad into slot 0. The list is then rebuilt from a fresh
				// five-entry list, so the pad never appears twice in the ordering.
				s_eOperatorIdList[0] = s_eOperatorIdList[(int)s_eOperatorIndex];
				{
					for (int I = 0; I < 5; ++I)
					{
						VibrationManager.EasySetPadEnable((GamepadInput.GamePad.Index)I, false);
					}
					VibrationManager.EasySetPadEnable(s_eOperatorIdList[0], true);

					// Unlike the other two remaps, this path never enables extra pads or writes
					// Five at the cap, so afterwards only the deciding pad stays enabled.
					if (s_eOperatorIdList[0] == GamepadInput.GamePad.Index.Five)
					{
						// Indexが5番目と１番目のコントローラーが同じ場合のため
						// ０番は５番
						// ２，３，４は０，１，２が入力された
						s_eOperatorIdList[0] = GamepadInput.GamePad.Index.Five;
						GamepadInput.GamePad.Index controllerIndex = GamepadInput.GamePad.Index.Min;
						for (int I = 1; I < 5; ++I, ++controllerIndex)
						{
							s_eOperatorIdList[I] = controllerIndex;
						}
					}
					else
					{
						List<GamepadInput.GamePad.Index> list = new List<GamepadInput.GamePad.Index> { GamepadInput.GamePad.Index.Min, GamepadInput.GamePad.Index.Two, GamepadInput.GamePad.Index.Three, GamepadInput.GamePad.Index.Four, GamepadInput.GamePad.Index.Five };
						list.Remove(s_eOperatorIdList[0]);
						list.Insert(0, s_eOperatorIdList[0]);

						for (int j = 0; j < 5; ++j)
						{
							s_eOperatorIdList[j] = list[j];
						}
					}
				}
			}

			return true;
		}

		return false;
    }

    /// <summary>
    /// キャンセルボタン入力取得
    /// UI
    /// </summary>
    public static bool IsCancel()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		// The cancel, long-press, escape, start, back and left/right push queries all read the pad
		// mapped to the operator slot, gated on UI mode.
		return s_cGameInput.IsCancel(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}
	// キャンセル長押し
	public static bool IsCanceLongPress()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsCanceLongPress(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// エスケープボタン入力取得
	/// UI
	/// </summary>
	public static bool IsEsc()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsEsc(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// スタートボタン入力取得
	/// UI
	/// </summary>
	public static bool IsStart()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsStart(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// バックボタン入力取得
	/// UI
	/// </summary>
	public static bool IsBack()
    {
        if (!CanInputForUI())
        {
            return false;
        }

		return s_cGameInput.IsBack(s_eOperatorIdList[(int)s_eOperatorIndex]);
    }

    /// <summary>
    /// 右ボタン押し
    /// UI
    /// </summary>
    public static bool IsRightButtonPush()
    {
        if (!CanInputForUI())
        {
            return false;
        }

		return s_cGameInput.IsRightButtonPush(s_eOperatorIdList[(int)s_eOperatorIndex]);
    }

    /// <summary>
    /// 左ボタン押し
    /// UI
    /// </summary>
    public static bool IsLeftButtonPush()
    {
        if (!CanInputForUI())
        {
            return false;
        }

		return s_cGameInput.IsLeftButtonPush(s_eOperatorIdList[(int)s_eOperatorIndex]);
    }

	/// <summary>
	/// 上入力チェック
	/// </summary>
	public static bool IsVerticalUp()
	{
        if (!CanInputForUI())
        {
            return false;
        }

		// The counter is picked by the physical pad behind the operator slot. It fires on the
		// first held frame, then once every ENABLE_JOYSTICK_REPEAT_DELAY frames: counts 1, 13, 25
		// return true, and 2 to 12 return false.
		int nVerticalUp = s_nVerticalUp[(int)s_eOperatorIdList[(int)s_eOperatorIndex]];

		// A count of 0 means not held; it falls through to false.
		if (nVerticalUp == 0)
		{
		}
		else if (nVerticalUp == 1)
		{
			return true;
		}
		else if ((nVerticalUp - 1) % ENABLE_JOYSTICK_REPEAT_DELAY == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 下入力チェック
	/// </summary>
	public static bool IsVerticalDown()
	{
        if (!CanInputForUI())
        {
            return false;
        }

		// Same repeat rule as IsVerticalUp, applied to the down counter.
		int nVerticalDown = s_nVerticalDown[(int)s_eOperatorIdList[(int)s_eOperatorIndex]];

		if (nVerticalDown == 0)
		{

		}
		else if (nVerticalDown == 1)
		{
			return true;
		}
		else if ((nVerticalDown - 1) % ENABLE_JOYSTICK_REPEAT_DELAY == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 右入力チェック
	/// </summary>
	public static bool IsHorizontalRight()
	{
		if (!CanInputForUI())
		{
            return false;
        }

		// Same repeat rule, applied to the right counter.
		int nHorizontalRight = s_nHorizontalRight[(int)s_eOperatorIdList[(int)s_eOperatorIndex]];

		if (nHorizontalRight == 0)
		{

		}
		else if (nHorizontalRight == 1)
		{
			return true;
		}
		else if ((nHorizontalRight - 1) % ENABLE_JOYSTICK_REPEAT_DELAY == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 左入力チェック
	/// </summary>
	public static bool IsHorizontalLeft()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		// Same repeat rule, applied to the left counter.
		int nHorizontalLeft = s_nHorizontalLeft[(int)s_eOperatorIdList[(int)s_eOperatorIndex]];

		if (nHorizontalLeft == 0)
		{

		}
		else if (nHorizontalLeft == 1)
		{
			return true;
		}
		else if ((nHorizontalLeft - 1) % ENABLE_JOYSTICK_REPEAT_DELAY == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// コントローラー情報更新
	/// </summary>
	static void UpdateController()
	{
		// 上入力チェック
		for (int i = 0; i < 5; i++)
		{
			// Loops over physical pads by integer cast, so counter slot i always belongs to pad i,
			// independent of the player ordering.
			GamepadInput.GamePad.Index index = (GamepadInput.GamePad.Index)i;
			if (s_cGameInput.IsVerticalUp(index))
			{
				// Increments once per Update while held, which is what makes the repeat rule count
				// frames.
				s_nVerticalUp[i]++;
			}
			else
			{
				s_nVerticalUp[i] = 0;
			}

			// 下入力チェック
			if (s_cGameInput.IsVerticalDown(index))
			{
				s_nVerticalDown[i]++;
			}
			else
			{
				s_nVerticalDown[i] = 0;
			}

			//左入力チェック
			if (s_cGameInput.IsHorizontalLeft(index))
			{
				s_nHorizontalLeft[i]++;
			}
			else
			{
				s_nHorizontalLeft[i] = 0;
			}

			// 右入力チェック
			if (s_cGameInput.IsHorizontalRight(index))
			{
				s_nHorizontalRight[i]++;
			}
			else
			{
				s_nHorizontalRight[i] = 0;
			}
		}
	}

	/// <summary>
	/// コントローラー情報更新上入力チェック
	/// </summary>
	static void UpdateVerticalUp()
	{
		// 上入力チェック
		for (int i = 0; i < (int)s_nVerticalUp.Length; i++)
		{
			// Counts the same way as UpdateController but for one direction only; calling both in
			// one frame would advance the counter twice and shorten the repeat interval.
			GamepadInput.GamePad.Index index = (GamepadInput.GamePad.Index)i;
			if (s_cGameInput.IsVerticalUp(index))
			{
				s_nVerticalUp[i]++;
			}
			else
			{
				s_nVerticalUp[i] = 0;
			}
		}
	}

	/// <summary>
	/// コントローラー情報更新下入力チェック
	/// </summary>
	static void UpdateVerticalDown()
	{
		// 下入力チェック
		for (int i = 0; i < (int)s_nVerticalDown.Length; i++)
		{
			// Same counting for the down direction alone.
			GamepadInput.GamePad.Index index = (GamepadInput.GamePad.Index)i;
			if (s_cGameInput.IsVerticalDown(index))
			{
				s_nVerticalDown[i]++;
			}
			else
			{
				s_nVerticalDown[i] = 0;
			}
		}
	}

	/// <summary>
	/// コントローラー情報更新左入力チェック
	/// </summary>
	static void UpdateHorizontalLeft()
	{
		//左入力チェック
		for (int i = 0; i < (int)s_nHorizontalLeft.Length; i++)
		{
			// Same counting for the left direction alone.
			GamepadInput.GamePad.Index index = (GamepadInput.GamePad.Index)i;
			if (s_cGameInput.IsHorizontalLeft(index))
			{
				s_nHorizontalLeft[i]++;
			}
			else
			{
				s_nHorizontalLeft[i] = 0;
			}
		}
	}

	/// <summary>
	/// コントローラー情報更新右入力チェック
	/// </summary>
	static void UpdateHorizontalRight()
	{
		// 右入力チェック
		for (int i = 0; i < (int)s_nHorizontalRight.Length; i++)
		{
			// Same counting for the right direction alone.
			GamepadInput.GamePad.Index index = (GamepadInput.GamePad.Index)i;
			if (s_cGameInput.IsHorizontalRight(index))
			{
				s_nHorizontalRight[i]++;
			}
			else
			{
				s_nHorizontalRight[i] = 0;
			}
		}
	}

	/// <summary>
	/// 操作対象のプレイヤー情報設定
	/// </summary>
	public static void SetGamePadOperatorIndex(GamepadInput.GamePad.Index eIndex)
	{
		// No range check is done; the value must convert to 0 to 4, because every UI query uses it
		// as a list index.
		s_eOperatorIndex = eIndex;
	}

	/// <summary>
	/// 操作対象のプレイヤー情報取得
	/// </summary>
	public static GamepadInput.GamePad.Index GetGamePadOperatorIndex()
	{
		return s_eOperatorIndex;
	}

	/// <summary>
	/// 操作対象のプレイヤー情報取得
	/// </summary>
    public static GamepadInput.GamePad.Index GetGamePadOperatorIdListIndex(GamepadInput.GamePad.Index eIndex)
    {
        // Converts a logical player slot into the physical pad index currently assigned to it.
        return s_eOperatorIdList[(int)eIndex];
    }

	/// <summary>
	/// バトル妖精のメニュー表示ボタン取得
	/// 排他的な入力
	/// </summary>
	public static bool IsOpenBattlePrepareMenuButton()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		// This and the other battle-menu and stage-select buttons use the UI gate and the operator
		// slot, despite their "exclusive input" doc comments.
		return s_cGameInput.IsOpenBattlePrepareMenuButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// バトル妖精のメニュー妖精変更ボタン取得
	/// 排他的な入力
	/// </summary>
	public static bool IsBattlePrepareChangePlayerButton()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsBattlePrepareChangePlayerButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// バトル妖精のメニュー妖精参戦ボタン取得
	/// 排他的な入力
	/// </summary>
	public static bool IsBattlePreparePlayerJoinButton()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsBattlePreparePlayerJoinButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// ステージ選択画面ランダム取得ボタン取得
	/// 排他的な入力
	/// </summary>
	public static bool IsStageSelectRandomButton()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		return s_cGameInput.IsStageSelectRandomButton(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// ヘルプ詳細の垂直方向の入力を取得
	/// </summary>
	public static float GetHelpDescrptionVerticalAxis()
	{
		// Not gated, so it is forwarded in any input mode.
		return s_cGameInput.GetHelpDescrptionVerticalAxis(s_eOperatorIdList[(int)s_eOperatorIndex]);
	}

	/// <summary>
	/// 商品案内Nintendoショップボタン取得
	/// 排他的な入力
	/// </summary>
	public static bool IsProductGuideNintendoShopButton()
	{
		if (!CanInputForUI())
		{
			return false;
		}

		// The backend is asked without any pad index, so the operator slot plays no part here.
		return s_cGameInput.IsProductGuideNintendoShopButton();
	}

	/// <summary>
	/// 現在の入力タイプを変更する
	/// </summary>
	static public void ChangeInputType(EINPUT_TYPE eType)
	{
		// Any value other than eUI or eACTION, eNONE included, closes both gates.
		m_eCurrentInputType = eType;
	}

	/// <summary>
	/// 現在の入力タイプ取得
	/// </summary>
	static public EINPUT_TYPE GetInputType()
	{
		return m_eCurrentInputType;
	}

	/// <summary>
	/// プレイスタイルを変更する
	/// </summary>
	static public void ChangePlayStyle(EPLAY_STYLE eStyle)
	{
		// The backend is told about the style before the connection state is refreshed.
		s_cGameInput.OnChangePlayStyle(eStyle);
		
		// 接続状態を更新する。
		UpdateCheckConnect();
	}

	public static int GetControllerConnectingCount()
	{
		return s_nConnectingCount;
	}

    /// <summary>
    /// UI入力参照ができるか
    /// </summary>
    static public bool CanInputForUI()
    {
		return m_eCurrentInputType == EINPUT_TYPE.eUI;
	}

    /// <summary>
    /// Player入力参照ができるか
    /// </summary>
    static public bool CanInputForAction()
	{
		return m_eCurrentInputType == EINPUT_TYPE.eACTION;
	}

    /// <summary>
    /// 入力モジュール取得
    /// </summary>
    static public ScrapDollInputModule GetInputModule()
    {
		return s_cInputModule;
	}

    /// <summary>
    /// 入力モジュール切り替え
    /// </summary>
	static public void SetInputModuleEnable(bool bEnable)
    {
		// Needs the module found in Start to be non-null.
		s_cInputModule.enabled = bEnable;
	}

	/// <summary>
	/// コントローラー接続状態再要求判定取得
	/// </summary>
	static public bool EasyGetPadUpdateNeed()
	{
		return VibrationManager.EasyGetPadUpdateNeed();
	}

	/// <summary>
	/// 接続状態更新
	/// </summary>
	static public void UpdateCheckConnect()
	{
		VibrationManager.UpdateCheckConnect();
	}

    /// <summary>
    /// コントローラー接続状態取得
    /// </summary>
    static public bool EasyGetPadEnable(GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min)
    {
		// The logical slot is mapped to a physical pad before asking VibrationManager; the second
		// argument is passed as false.
		return VibrationManager.EasyGetPadEnable(s_eOperatorIdList[(int)ePlayerIndex], false);
    }

	/// <summary>
	/// コントローラー接続状態切り替え
	/// </summary>
	static public void SetPadEnable(GamepadInput.GamePad.Index ePlayerIndex, bool bConnect)
	{
		// Unlike EasyGetPadEnable, the index is passed as a physical pad with no mapping through
		// s_eOperatorIdList.
		VibrationManager.EasySetPadEnable(ePlayerIndex, bConnect);
	}

	/// <summary>
	/// ラッシュモードのコマンドが入力されているか
	/// </summary>
	public static bool IsRushModeCommand()
	{
		// Not gated by input type; it is forwarded unconditionally.
		return s_cGameInput.IsRushModeCommand();
	}

	/// <summary>
	/// F11キーが入力されているかを取得する
	/// </summary>
	public static bool IsFunctionF11()
	{
		return s_cGameInput.IsFunctionF11();
	}

	/// <summary>
	/// キーボードダイアログを表示させるか取得する
	/// </summary>
	public static bool IsShowKeyboardDialog()
	{
		return s_bShowKeyboardDialog;
	}

	/// <summary>
	/// キーボードダイアログを表示させる
	/// </summary>
	public static void SetShowKeyboardDialog()
	{
		s_bShowKeyboardDialog = true;
	}

	/// <summary>
	/// 接続数が変わったか
	/// </summary>
	public static bool IsConnectingCountChange()
	{
		// Set only in Update and cleared only by ResetConnectingCount, so it reports any change
		// since the last reset rather than since the last frame.
		return s_bChangeConnectingCount;
	}

	/// <summary>
	/// 接続数の比較リセット
	/// 接続数を使う所の、確認ポイントを作る(接続数が変わったことがその処理で取れなくなる)
	/// </summary>
	public static void ResetConnectingCount()
	{
		// Marks the current count as seen; a later change is reported again only when Update
		// counts a value different from s_nConnectingCount.
		s_nOldConnectingCount = s_nConnectingCount;
		s_bChangeConnectingCount = false;
	}
}
