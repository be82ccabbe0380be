/*
 * Runs the push tutorial as a per-frame state machine that teaches three kinds of push in turn:
 * normal, small and max-charge. SetupSequence records the cube nearest player one, that cube's
 * field address and player one's position. For each push, Update then goes through a message, a
 * play phase, a clear cut, a closing line and a tips dialog. m_eNextState tells the shared
 * eEND_CUT, eMESSAGE_END and eBLOCK_FALL states where to go next. Between lessons, and after a
 * failed max push, eBLOCK_FALL drops a new cube at the saved address. Update returns true once the
 * last tips dialog is confirmed, and Finish stops the push and resets the cube and AI.
 */
using UnityEngine;

public class TutorialSequencePush : TutorialSequenceBase
{
	/// <summary>
	/// Each lesson has a MESSAGE, an UPDATE and a TIPS state. eBLOCK_FALL, eEND_CUT and
	/// eMESSAGE_END are shared by all lessons and route onward through m_eNextState.
	/// </summary>
	private enum ESTATE
	{
		eNONE,
		eSTART_CUT,
		eMESSAGE_NORMAL,
		eUPDATE_NORMAL,
		eTIPS_NORMAL,
		eMESSAGE_SMALL,
		eUPDATE_SMALL,
		eTIPS_SMALL,
		eMESSAGE_MAX,
		eUPDATE_MAX,
		eTIPS_MAX,
		eBLOCK_FALL,
		eEND_CUT,
		eMESSAGE_END
	}

	/// <summary>
	/// Target for the shared states. It is set before entering eEND_CUT or eBLOCK_FALL and read by
	/// eMESSAGE_END and eBLOCK_FALL. eBLOCK_FALL sets it back to eNONE after use, so each tips
	/// state sets it again before its drop.
	/// </summary>
	private TutorialSequencePush.ESTATE m_eNextState;

	/// <summary>
	/// Cube the lessons watch. SetupSequence finds the first one, and each pass through eBLOCK_FALL
	/// replaces it with the cube that TileManager.StartFallCube returns.
	/// </summary>
	private NormalCube m_cNormalCube;

	/// <summary>
	/// Position in MESSAGE_TABLE. Each lesson sets its start (0, 3 or 6), and each confirmed
	/// message adds one. eMESSAGE_END adds one more for the closing line, so the normal lesson
	/// shows 0, 1 and then 2.
	/// </summary>
	private int m_nMessageIndex;

	/// <summary>
	/// Indices 0 to 2 serve the normal lesson, 3 to 5 the small one and 6 to 9 the max one. The
	/// last entry, index 10, is shown when a max try fails.
	/// </summary>
	private readonly GameText.EGAMEID[] MESSAGE_TABLE = new GameText.EGAMEID[]
	{
		GameText.EGAMEID.eTUTORIAL_PUSH_00,
		GameText.EGAMEID.eTUTORIAL_PUSH_01,
		GameText.EGAMEID.eTUTORIAL_PUSH_02,
		GameText.EGAMEID.eTUTORIAL_PUSH_03,
		GameText.EGAMEID.eTUTORIAL_PUSH_04,
		GameText.EGAMEID.eTUTORIAL_PUSH_05,
		GameText.EGAMEID.eTUTORIAL_PUSH_06,
		GameText.EGAMEID.eTUTORIAL_PUSH_07,
		GameText.EGAMEID.eTUTORIAL_PUSH_08,
		GameText.EGAMEID.eTUTORIAL_PUSH_09,
		GameText.EGAMEID.eTUTORIAL_PUSH_10
	};

	private UtilSequence<TutorialSequencePush.ESTATE> m_eState = new UtilSequence<TutorialSequencePush.ESTATE>();

	/// <summary>
	/// Field address of the first cube, so every eBLOCK_FALL drops its cube on that same spot,
	/// whatever became of the previous cube.
	/// </summary>
	private FieldAddress m_cCubeFieldAddress = default(FieldAddress);

	/// <summary>
	/// Player one's position at setup; eEND_CUT puts the player back here after each lesson.
	/// </summary>
	private Vector3 m_vPlayerStartPosition = GlobalParam.vZero;

	/// <summary>
	/// Tells the manager that eUPDATE_RESPONSE is the tutorial state that follows this one.
	/// </summary>
	public override TutorialManager.ESEQ_STATE GetNextSequence()
	{
		return TutorialManager.ESEQ_STATE.eUPDATE_RESPONSE;
	}

	/// <summary>
	/// Selects the push tutorial stage and parks the machine in eNONE, which no Update case
	/// handles, so nothing runs until StartSequence.
	/// </summary>
	public override void StartLoad()
	{
		StageManager.SetStage(Stage.ESTAGE_ID.eID_TUTORIAL_PUSH, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0);
		this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eNONE);
	}

	public override bool IsLoaded()
	{
		return true;
	}

	/// <summary>
	/// Captures the cube, its address and the start position that later states reuse. It has to run
	/// before Update reaches the play states, since those dereference m_cNormalCube.
	/// </summary>
	public override void SetupSequence()
	{
		this.m_nMessageIndex = 0;
		Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		character.SetDirection(EMOVE_DIRECTION.eMIN, EINPUT_BEHABIOR.eDEFAULT);
		Character character2 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
		// The opponent gets one HP stock and its AI is stopped below, so it takes no part in this
		// lesson.
		character2.SetDefaultHpStockCount(1);
		character2.SetDirection(EMOVE_DIRECTION.eLEFT, EINPUT_BEHABIOR.eDEFAULT);
		NPC_BT component = character2.GetComponent<NPC_BT>();
		component.StopAI();
		Vector3 localPosition = character.GetSelfTrans().localPosition;
		// Takes the first cube that TileManager returns within 10 units of player one; with an
		// empty result the [0] index throws.
		this.m_cNormalCube = TileManager.GetNormalCubes(ref localPosition, 10f, false)[0];
		this.m_cCubeFieldAddress = this.m_cNormalCube.m_cFieldAddress;
		this.m_vPlayerStartPosition = character.GetSelfTrans().localPosition;
	}

	public override void StartSequence(TutorialManager cManager)
	{
		// Leaves eNONE for the opening cut, which the next Update opens.
		this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eSTART_CUT);
		SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_LP_TUTORIAL, 0f, 0f, true, false);
	}

	/// <summary>
	/// Advances the machine by one frame. Each case opens its UI once on entry, then polls UI,
	/// input or cube state to pick the next case. It returns true only when the max tips dialog is
	/// confirmed.
	/// </summary>
	public override bool Update(TutorialManager cManager)
	{
		switch (this.m_eState.GetSequence())
		{
			case TutorialSequencePush.ESTATE.eSTART_CUT:
				// The init block runs while GetSequenceInit is false, and SetSequenceInit(true)
				// stops it repeating on later frames.
				if (!this.m_eState.GetSequenceInit())
				{
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT);
					UIUtility.SetBattleTutorialStartCutText(GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_PUSH_START_CUT));
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT))
				{
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eMESSAGE_NORMAL);
				}
				break;
			// Freezes every character with player one idle. Once the cut closes, it restores
			// player one's start position and refreshes the field address, so the next lesson
			// starts from the same tile.
			case TutorialSequencePush.ESTATE.eEND_CUT:
				if (!this.m_eState.GetSequenceInit())
				{
					Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					character.PlayIdleAnimation();
					PlayerManager.SetAllCharacterPause(true);
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT))
				{
					Character character2 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					character2.GetSelfTrans().localPosition = this.m_vPlayerStartPosition;
					character2.UpdateFieldAddress();
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eMESSAGE_END);
				}
				break;
			// The message panel opened by the lesson's message state is never closed before this
			// point, so it is reused for the next table entry: after the normal lesson 1 becomes
			// 2, and after the max lesson 8 becomes 9. Confirming closes the panel and jumps to
			// m_eNextState, which is the lesson's tips state.
			case TutorialSequencePush.ESTATE.eMESSAGE_END:
				if (!this.m_eState.GetSequenceInit())
				{
					this.m_nMessageIndex++;
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				if (ScrapDollInputManager.IsDecide(false))
				{
					UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					this.m_eState.ChangeSequence(this.m_eNextState);
				}
				break;
			// Step 0 starts the fall once and swaps in the new cube. Step 1 waits for that cube to
			// reach eDEFAULT, then goes to m_eNextState and clears it.
			case TutorialSequencePush.ESTATE.eBLOCK_FALL:
				if (this.m_eState.GetStep() == 0)
				{
					this.m_cNormalCube = TileManager.StartFallCube((int)this.m_cCubeFieldAddress.x, (int)this.m_cCubeFieldAddress.y);
					this.m_eState.NextStep();
				}
				else if (this.m_eState.GetStep() == 1 && this.m_cNormalCube.GetState() == NormalCube.ESTATE.eDEFAULT)
				{
					this.m_eState.ChangeSequence(this.m_eNextState);
					this.m_eNextState = TutorialSequencePush.ESTATE.eNONE;
				}
				break;
			// First lesson. The first confirm shows entry 1 and starts play at once, because index
			// 1 already meets the >= 1 test, so entry 1 stays on screen while the player pushes.
			case TutorialSequencePush.ESTATE.eMESSAGE_NORMAL:
				if (!this.m_eState.GetSequenceInit())
				{
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				// Input counts only once the panel reports that it is open.
				if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE) && ScrapDollInputManager.IsDecide(false))
				{
					this.m_nMessageIndex++;
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					if (this.m_nMessageIndex >= 1)
					{
						this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eUPDATE_NORMAL);
					}
				}
				break;
			// Step 0 waits for the cube to start moving and step 1 waits for it to stop. So one
			// complete normal push ends the lesson and routes through eEND_CUT to eTIPS_NORMAL.
			case TutorialSequencePush.ESTATE.eUPDATE_NORMAL:
				if (!this.m_eState.GetSequenceInit())
				{
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
					TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eNORMAL_PUSH);
					PlayerManager.SetAllCharacterPause(false);
					this.m_eState.SetSequenceInit(true);
				}
				if (this.m_eState.GetStep() == 0)
				{
					if (this.m_cNormalCube.m_cMoveAction.IsMove())
					{
						this.m_eState.NextStep();
					}
				}
				else if (this.m_eState.GetStep() == 1 && !this.m_cNormalCube.m_cMoveAction.IsMove())
				{
					this.m_eNextState = TutorialSequencePush.ESTATE.eTIPS_NORMAL;
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eEND_CUT);
				}
				break;
			case TutorialSequencePush.ESTATE.eTIPS_NORMAL:
			{
				if (!this.m_eState.GetSequenceInit())
				{
					string title = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_NORMA_PUSH_TIPS_DIALOG_TITLE);
					string info = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_NORMA_PUSH_TIPS_DIALOG_INFO);
					UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title, ref info, UI.EICON_ID.eID_ICON_TUTORIAL_NORMAL_PUSH, false);
					UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
					this.m_eState.SetSequenceInit(true);
				}
				// On OK, all player actions are locked while eBLOCK_FALL drops the next cube for
				// the small lesson.
				if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
				{
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eBLOCK_FALL);
					this.m_eNextState = TutorialSequencePush.ESTATE.eMESSAGE_SMALL;
					TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eNONE);
				}
				break;
			}
			case TutorialSequencePush.ESTATE.eMESSAGE_SMALL:
				if (!this.m_eState.GetSequenceInit())
				{
					// One confirm moves from entry 3 to entry 4 and starts play, and entry 4 stays
					// up during the push.
					this.m_nMessageIndex = 3;
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE) && ScrapDollInputManager.IsDecide(false))
				{
					this.m_nMessageIndex++;
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					if (this.m_nMessageIndex >= 4)
					{
						this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eUPDATE_SMALL);
					}
				}
				break;
			case TutorialSequencePush.ESTATE.eUPDATE_SMALL:
				if (!this.m_eState.GetSequenceInit())
				{
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
					TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eSMALL_PUSH);
					PlayerManager.SetAllCharacterPause(false);
					this.m_eState.SetSequenceInit(true);
				}
				// Same move-then-stop check as the normal lesson, but with only the small push
				// flag set.
				if (this.m_eState.GetStep() == 0)
				{
					if (this.m_cNormalCube.m_cMoveAction.IsMove())
					{
						this.m_eState.NextStep();
					}
				}
				else if (this.m_eState.GetStep() == 1 && !this.m_cNormalCube.m_cMoveAction.IsMove())
				{
					this.m_eNextState = TutorialSequencePush.ESTATE.eTIPS_SMALL;
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eEND_CUT);
				}
				break;
			case TutorialSequencePush.ESTATE.eTIPS_SMALL:
			{
				if (!this.m_eState.GetSequenceInit())
				{
					string title2 = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_SMALL_PUSH_TIPS_DIALOG_TITLE);
					string info2 = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_SMALL_PUSH_TIPS_DIALOG_INFO);
					UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title2, ref info2, UI.EICON_ID.eID_ICON_TUTORIAL_SMALL_PUSH, false);
					UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
					this.m_eState.SetSequenceInit(true);
				}
				// On OK, actions are locked and eBLOCK_FALL leads on to the max lesson.
				if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
				{
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eBLOCK_FALL);
					this.m_eNextState = TutorialSequencePush.ESTATE.eMESSAGE_MAX;
					TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eNONE);
				}
				break;
			}
			case TutorialSequencePush.ESTATE.eMESSAGE_MAX:
				if (!this.m_eState.GetSequenceInit())
				{
					// Fixed at 6, so returning here after a failed try replays entries 6 and 7
					// from the start.
					this.m_nMessageIndex = 6;
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE) && ScrapDollInputManager.IsDecide(false))
				{
					this.m_nMessageIndex++;
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					if (this.m_nMessageIndex >= 7)
					{
						this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eUPDATE_MAX);
					}
				}
				break;
			case TutorialSequencePush.ESTATE.eUPDATE_MAX:
				if (!this.m_eState.GetSequenceInit())
				{
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
					TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eMAX_PUSH);
					PlayerManager.SetAllCharacterPause(false);
					this.m_eState.SetSequenceInit(true);
				}
				// Step 0 waits for player one to finish a full charge and then shows entry 8. If
				// the cube is gone or starts moving first, the try fails: the last entry is shown
				// and eBLOCK_FALL drops a new cube and returns to eMESSAGE_MAX.
				if (this.m_eState.GetStep() == 0)
				{
					Character character3 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					if (character3.GetChargeState() == InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH)
					{
						this.m_nMessageIndex++;
						UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
						this.m_eState.NextStep();
					}
					else if (!this.m_cNormalCube.IsAlive() || this.m_cNormalCube.m_cMoveAction.IsMove())
					{
						UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.MESSAGE_TABLE.Length - 1]));
						this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eBLOCK_FALL);
						this.m_eNextState = TutorialSequencePush.ESTATE.eMESSAGE_MAX;
						TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eNONE);
					}
				}
				else if (this.m_eState.GetStep() == 1)
				{
					// When the cube starts moving, the push must be a max-charge push to advance;
					// any other push fails the same way as in step 0.
					if (this.m_cNormalCube.m_cMoveAction.IsMove())
					{
						if (this.m_cNormalCube.IsMaxChargePushState())
						{
							this.m_eState.NextStep();
						}
						else
						{
							UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.MESSAGE_TABLE.Length - 1]));
							this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eBLOCK_FALL);
							this.m_eNextState = TutorialSequencePush.ESTATE.eMESSAGE_MAX;
							TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eNONE);
						}
					}
				}
				else if (this.m_eState.GetStep() == 2 && !this.m_cNormalCube.m_cMoveAction.IsMove())
				{
					this.m_eNextState = TutorialSequencePush.ESTATE.eTIPS_MAX;
					this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eEND_CUT);
				}
				break;
			case TutorialSequencePush.ESTATE.eTIPS_MAX:
			{
				if (!this.m_eState.GetSequenceInit())
				{
					string title3 = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_MAX_PUSH_TIPS_DIALOG_TITLE);
					string info3 = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_MAX_PUSH_TIPS_DIALOG_INFO);
					UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title3, ref info3, UI.EICON_ID.eID_ICON_TUTORIAL_MAX_PUSH, false);
					UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
					this.m_eState.SetSequenceInit(true);
				}
				// Confirming this dialog is the one place where this Update returns true and ends
				// the sequence.
				if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops any charge or push that player one still holds and clears hit stops. If a watched cube
	/// exists, it resets its movement and drops the reference. It then resets the AI and parks the
	/// machine in eNONE.
	/// </summary>
	public override void Finish()
	{
		Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		character.FinishCharge();
		character.StopPushAction();
		HitStopController.StopAllHitStop();
		if (this.m_cNormalCube != null)
		{
			this.m_cNormalCube.m_cMoveAction.AllReset();
			this.m_cNormalCube = null;
		}
		AIManager.Reset();
		this.m_eState.ChangeSequence(TutorialSequencePush.ESTATE.eNONE);
	}
}
