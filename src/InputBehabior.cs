/*
 * Routes one character's input to its action slots each frame according to the input state. For a
 * human player it reads the pad's move axis, zeroing it when the tutorial forbids moving, and it
 * also reads buttons. An NPC keeps whatever axis is already stored on the character and gets no
 * button handling. Actions are started by index into the character's input action array, so
 * EINPUT_ACTION values must match that array's order.
 */
using UnityEngine;

/// <summary>
/// 入力挙動(状態に応じて入力を操作アクションへ振り分ける)
/// プレイヤーはパッド入力、NPCはAIが設定した移動軸を使う
/// </summary>
[System.Serializable]
public class InputBehabior
{
	/// <summary>
	/// 移動とみなす入力軸の大きさ
	/// </summary>
	private const float MOVE_AXIS_MIN = 0.1f;

	// 入力状態
	public EINPUT_BEHABIOR m_eState = EINPUT_BEHABIOR.eDEFAULT;

	// 読み取るパッド
	private GamepadInput.GamePad.Index m_eGamePadIndex = GamepadInput.GamePad.Index.Min;

	// NPC(AI操作)か
	private bool m_bNPC = false;

	/// <summary>
	/// 状態設定
	/// </summary>
	public void SetState(EINPUT_BEHABIOR eState)
	{
		m_eState = eState;
	}

	/// <summary>
	/// 状態取得
	/// </summary>
	public EINPUT_BEHABIOR GetState()
	{
		return m_eState;
	}

	/// <summary>
	/// 入力状態を初期に戻す
	/// </summary>
	public void Reset()
	{
		m_eState = EINPUT_BEHABIOR.eDEFAULT;
	}

	/// <summary>
	/// 操作するパッドとNPCかの設定
	/// </summary>
	public void SetPlayerNo(GamepadInput.GamePad.Index eIndex, bool bNPC)
	{
		m_eGamePadIndex = eIndex;
		m_bNPC = bNPC;
	}

	/// <summary>
	/// 操作モード切替(プレイヤー/CPU)
	/// </summary>
	public void SetCharaMode(PlayerGameParam.EMODE_TYPE eType)
	{
		// Only eCPU counts as NPC; any other mode switches back to pad input.
		m_bNPC = (eType == PlayerGameParam.EMODE_TYPE.eCPU);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update(Character cChara)
	{
		if (!m_bNPC)
		{
			// Written every frame for players, before any state check, overwriting the previous
			// axis.
			ScrapDollInputManager.GetPlayerMoveAxis(ref cChara.m_vAxis, m_eGamePadIndex);
			if (!IsPlayable(cChara, TutorialManager.EPLAYABLE_ACTION_FLAG.eMOVE))
			{
				cChara.m_vAxis = GlobalParam.vZero2;
			}
		}

		// Default and invincible states handle movement and buttons, charging allows movement and
		// only the push release, and every other state ignores input.
		switch (m_eState)
		{
			case EINPUT_BEHABIOR.eDEFAULT:
			case EINPUT_BEHABIOR.eINVICIBLE:
				UpdateMove(cChara);
				if (!m_bNPC)
				{
					UpdateButton(cChara);
				}
				break;

			case EINPUT_BEHABIOR.eCHARGE:
				// チャージ中は向きを変えながら移動できる
				UpdateMove(cChara);
				if (!m_bNPC)
				{
					UpdatePushRelease(cChara);
				}
				break;

			default:
				// ノックアップ・死亡・吸い込み・終了中は操作しない
				break;
		}
	}

	/// <summary>
	/// 移動入力
	/// </summary>
	private void UpdateMove(Character cChara)
	{
		float fAxis = cChara.m_vAxis.magnitude;
		// Example: a tilt of 0.05 is below 0.1, so only turning starts; a tilt of 0.3 starts a
		// move.
		if (MOVE_AXIS_MIN <= fAxis)
		{
			StartAction(cChara, EINPUT_ACTION.eMOVE);
			return;
		}

		// 少しだけ倒した時はその場で向きだけ変える
		if (0.0f < fAxis)
		{
			StartAction(cChara, EINPUT_ACTION.eDIRECTION);
		}
		// Not-input also starts for a small tilt, so turning and stopping run in the same frame;
		// only a move skips it.
		StartAction(cChara, EINPUT_ACTION.eNOT_INPUT);
	}

	/// <summary>
	/// ボタン入力(押す・小押し・キューブ生成)
	/// </summary>
	private void UpdateButton(Character cChara)
	{
		if (ScrapDollInputManager.IsObjectPushButtonDown(m_eGamePadIndex)
			&& (IsPlayable(cChara, TutorialManager.EPLAYABLE_ACTION_FLAG.eNORMAL_PUSH) || IsPlayable(cChara, TutorialManager.EPLAYABLE_ACTION_FLAG.eMAX_PUSH)))
		{
			// Pressing push ends button handling for this frame, so release, small push and cube
			// creation wait until the next frame.
			StartAction(cChara, EINPUT_ACTION.ePUSH);
			return;
		}

		UpdatePushRelease(cChara);

		if (ScrapDollInputManager.IsPetit_PushButtonDown(m_eGamePadIndex)
			&& IsPlayable(cChara, TutorialManager.EPLAYABLE_ACTION_FLAG.eSMALL_PUSH))
		{
			StartAction(cChara, EINPUT_ACTION.ePETIT_PUSH);
			return;
		}

		if (ScrapDollInputManager.IsCreateCubeObjectButton(m_eGamePadIndex)
			&& IsPlayable(cChara, TutorialManager.EPLAYABLE_ACTION_FLAG.eCREATE_BLOCK))
		{
			StartAction(cChara, EINPUT_ACTION.eCREATE_JUNKBALL);
		}
	}

	/// <summary>
	/// 押すボタンを離したらチャージを終えて押す
	/// </summary>
	private void UpdatePushRelease(Character cChara)
	{
		Chara_InputAction cPush = cChara.m_cInputActions[(int)EINPUT_ACTION.ePUSH];
		// A release stops only a push that is already running.
		if (cPush != null && cPush.IsStart() && ScrapDollInputManager.IsObjectPushButtonUp(m_eGamePadIndex))
		{
			cPush.Stop(cChara);
		}
	}

	/// <summary>
	/// 操作アクション開始
	/// </summary>
	private void StartAction(Character cChara, EINPUT_ACTION eAction)
	{
		Chara_InputAction cAction = cChara.m_cInputActions[(int)eAction];
		if (cAction != null)
		{
			cAction.Start(cChara);
		}
	}

	/// <summary>
	/// チュートリアル中の1Pは許可された操作だけできる
	/// </summary>
	private bool IsPlayable(Character cChara, TutorialManager.EPLAYABLE_ACTION_FLAG eAction)
	{
		// The limits apply only to player 1 while a tutorial is running; every other case allows
		// all actions.
		if (TutorialManager.IsPlaying() && cChara.m_ePlayerNo == ECHARACTER_NO.eNO_1)
		{
			return TutorialManager.IsPlayerPlayableAction(eAction);
		}
		return true;
	}
}
