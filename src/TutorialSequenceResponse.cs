/*
 * Runs the response tutorial as a per-frame state machine. After an opening cut and two messages,
 * the opponent's AI is started in its cube charge push mode. The lesson clears once player one has
 * died and player one's response box is created and open. SetupSequence stores the opponent's AI
 * and the cube nearest the opponent, which Update drives and watches. Update returns true when the
 * tips dialog is confirmed, and Finish stops the opponent's charge and push and resets the AI and
 * the cube.
 */
using UnityEngine;

public class TutorialSequenceResponse : TutorialSequenceBase
{
	private enum ESTATE
	{
		eNONE,
		eSTART_CUT,
		eMESSAGE_START,
		eUPDATE,
		eEND_CUT,
		eMESSAGE_END,
		eTIPS
	}

	/// <summary>
	/// Entries 0 and 1 are the opening lines, and eMESSAGE_END sets the index to the last entry, 2.
	/// </summary>
	private int m_nMessageIndex;

	private int m_nWaitCount;

	/// <summary>
	/// Opponent's AI. It is stopped in setup, started in eUPDATE and stopped again once the cube
	/// moves from a charge push.
	/// </summary>
	private NPC_BT m_cNpcAI;

	/// <summary>
	/// Cube nearest the opponent. Step 1 watches it and Finish resets it, so Finish relies on
	/// SetupSequence having run.
	/// </summary>
	private NormalCube m_cNormalCube;

	private readonly GameText.EGAMEID[] MESSAGE_TABLE = new GameText.EGAMEID[]
	{
		GameText.EGAMEID.eTUTORIAL_RESPONSE_00,
		GameText.EGAMEID.eTUTORIAL_RESPONSE_01,
		GameText.EGAMEID.eTUTORIAL_RESPONSE_02
	};

	private UtilSequence<TutorialSequenceResponse.ESTATE> m_eState = new UtilSequence<TutorialSequenceResponse.ESTATE>();

	/// <summary>
	/// Tells the manager that eUPDATE_CREATE_BLOCK follows this tutorial.
	/// </summary>
	public override TutorialManager.ESEQ_STATE GetNextSequence()
	{
		return TutorialManager.ESEQ_STATE.eUPDATE_CREATE_BLOCK;
	}

	public override void StartLoad()
	{
		StageManager.SetStage(Stage.ESTAGE_ID.eID_TUTORIAL_RESPONSE, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0);
		this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eNONE);
	}

	public override bool IsLoaded()
	{
		return true;
	}

	/// <summary>
	/// Player one gets two HP stocks and 500 default junk points. The opponent faces left with its
	/// AI stopped until eUPDATE.
	/// </summary>
	public override void SetupSequence()
	{
		this.m_nMessageIndex = 0;
		Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		character.SetDirection(EMOVE_DIRECTION.eMIN, EINPUT_BEHABIOR.eDEFAULT);
		character.SetDefaultHpStockCount(2);
		character.m_cStatus.SetDefaultJunkPoint(500);
		Character character2 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
		character2.SetDirection(EMOVE_DIRECTION.eLEFT, EINPUT_BEHABIOR.eDEFAULT);
		NPC_BT component = character2.GetComponent<NPC_BT>();
		component.StopAI();
		this.m_cNpcAI = component;
		Vector3 localPosition = character2.GetSelfTrans().localPosition;
		// Takes the first cube within 10 units of the opponent; an empty result makes [0] throw.
		this.m_cNormalCube = TileManager.GetNormalCubes(ref localPosition, 10f, false)[0];
	}

	public override void StartSequence(TutorialManager cManager)
	{
		// Sets the playable action flag to eMOVE for the whole lesson; no other state here changes
		// it.
		TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eMOVE);
		this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eSTART_CUT);
		SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_LP_TUTORIAL, 0f, 0f, true, false);
	}

	public override bool Update(TutorialManager cManager)
	{
		switch (this.m_eState.GetSequence())
		{
			case TutorialSequenceResponse.ESTATE.eSTART_CUT:
				if (!this.m_eState.GetSequenceInit())
				{
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT);
					UIUtility.SetBattleTutorialStartCutText(GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_RESPONSE_START_CUT));
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT))
				{
					this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eMESSAGE_START);
				}
				break;
			case TutorialSequenceResponse.ESTATE.eMESSAGE_START:
				if (!this.m_eState.GetSequenceInit())
				{
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				// Each confirm steps the index. At 2 the panel closes and play begins, so only
				// entries 0 and 1 are shown here.
				if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE) && ScrapDollInputManager.IsDecide(false))
				{
					this.m_nMessageIndex++;
					if (this.m_nMessageIndex >= 2)
					{
						UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
						this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eUPDATE);
					}
					else
					{
						UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					}
				}
				break;
			case TutorialSequenceResponse.ESTATE.eUPDATE:
				if (!this.m_eState.GetSequenceInit())
				{
					// Puts the AI in its cube charge push mode before starting it.
					this.m_cNpcAI.TutorialCubeChargePush();
					this.m_cNpcAI.StartAI();
					this.m_nWaitCount = 0;
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
					PlayerManager.SetAllCharacterPause(false);
					this.m_eState.SetSequenceInit(true);
				}
				// Step 0 waits for the opponent's charge to finish. Step 1 waits for the cube to
				// move from a charge push and then stops the AI. Step 2 waits for player one to
				// die. If player one dies during step 0 or 1, the death check runs after the step
				// check and jumps straight to step 3, even in the same frame.
				if (this.m_eState.GetStep() == 0)
				{
					Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
					if (character.GetChargeState() == InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH)
					{
						this.m_eState.NextStep();
					}
					Character character2 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					if (character2.IsDead())
					{
						this.m_eState.ChangeStep(3);
					}
				}
				else if (this.m_eState.GetStep() == 1)
				{
					if (this.m_cNormalCube.IsChargePushMove())
					{
						this.m_cNpcAI.StopAI();
						this.m_eState.NextStep();
					}
					Character character3 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					if (character3.IsDead())
					{
						this.m_eState.ChangeStep(3);
					}
				}
				else if (this.m_eState.GetStep() == 2)
				{
					Character character4 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					if (character4.IsDead())
					{
						this.m_eState.NextStep();
					}
				}
				else if (this.m_eState.GetStep() == 3)
				{
					Character character5 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
					if (character5.GetResponseBoxController().IsCreated() && character5.GetResponseBoxController().IsOpend())
					{
						character5.PlayIdleAnimation();
						PlayerManager.SetAllCharacterPause(true);
						this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eEND_CUT);
					}
				}
				break;
			case TutorialSequenceResponse.ESTATE.eEND_CUT:
				if (!this.m_eState.GetSequenceInit())
				{
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT))
				{
					this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eMESSAGE_END);
				}
				break;
			case TutorialSequenceResponse.ESTATE.eMESSAGE_END:
				if (!this.m_eState.GetSequenceInit())
				{
					// The panel is opened again because eMESSAGE_START closed it. The index jumps
					// to the last entry, 2.
					UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					this.m_nMessageIndex = this.MESSAGE_TABLE.Length - 1;
					UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(this.MESSAGE_TABLE[this.m_nMessageIndex]));
					ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE) && ScrapDollInputManager.IsDecide(false))
				{
					UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
					this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eTIPS);
				}
				break;
			case TutorialSequenceResponse.ESTATE.eTIPS:
			{
				if (!this.m_eState.GetSequenceInit())
				{
					string title = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_RESPONSE_TIPS_DIALOG_TITLE);
					string info = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_RESPONSE_TIPS_DIALOG_INFO);
					UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title, ref info, UI.EICON_ID.eID_ICON_TUTORIAL_RESPONSE, false);
					UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
					this.m_eState.SetSequenceInit(true);
				}
				if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	public override void Finish()
	{
		// Cleans up the opponent rather than player one, since the opponent was the one charging
		// and pushing. It then resets the AI, hit stops and the movement of the cube stored in
		// SetupSequence.
		Character character = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
		character.FinishCharge();
		character.StopPushAction();
		AIManager.Reset();
		HitStopController.StopAllHitStop();
		this.m_cNormalCube.m_cMoveAction.AllReset();
		this.m_eState.ChangeSequence(TutorialSequenceResponse.ESTATE.eNONE);
	}
}
