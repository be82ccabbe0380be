/*
 * Runs the movement tutorial as a per-frame state machine. StartLoad picks the stage,
 * SetupSequence faces both characters, halts the second one's AI and plays a marker effect on the
 * target tile, and StartSequence allows only movement and enters the start cut. Update runs each
 * frame until it returns true. The player reads the opening messages, walks the first character
 * onto CLEAR_ADDRESS, and then sees a clear cut, a closing message and a tips dialog. A
 * keyboard-operator notice can interrupt the start cut and then return to it, and Finish uses the
 * effect handle stored during setup to stop the marker.
 */
using UnityEngine;

public class TutorialSequenceMove : TutorialSequenceBase
{
    private enum ESTATE
    {
        eNONE = 0,

        eSTART_CUT,

        eMESSAGE_START,

        eUPDATE,

        eEND_CUT,

        eMESSAGE_END,

        eTIPS,

        eKEYBOARD_DIALOG
    }

    /// <summary>
    /// Entries 0 to 2 are shown from eMESSAGE_START, and entry 2 stays on screen during play. Entry
    /// 3, the last, is shown by eMESSAGE_END.
    /// </summary>
    private readonly GameText.EGAMEID[] MESSAGE_TABLE = new GameText.EGAMEID[] {
        GameText.EGAMEID.eTUTORIAL_MOVE_00,
        GameText.EGAMEID.eTUTORIAL_MOVE_01,
        GameText.EGAMEID.eTUTORIAL_MOVE_02,
        GameText.EGAMEID.eTUTORIAL_MOVE_03
    };

    private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

    private int m_nMessageIndex = 0;

    /// <summary>
    /// The tile the player must reach to clear the tutorial. SetupSequence places the marker effect
    /// on it, and eUPDATE compares the character's address against it.
    /// </summary>
    private readonly FieldAddress CLEAR_ADDRESS = new FieldAddress(9, 2);

    /// <summary>
    /// Starts as the error handle. It holds the marker effect's handle from SetupSequence until
    /// Finish stops it through the ref.
    /// </summary>
    private int m_nEffectHandle = EffectManager.ERROR_HANDLE;

    public override TutorialManager.ESEQ_STATE GetNextSequence()
    {
        // After this tutorial the manager moves on to the push update state.
        return TutorialManager.ESEQ_STATE.eUPDATE_PUSH;
    }

    public TutorialSequenceMove()
    { }

    public override void StartLoad()
    {
        StageManager.SetStage(Stage.ESTAGE_ID.eID_TUTORIAL_MOVE, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0);
        m_eState.ChangeSequence(ESTATE.eNONE);
    }

    public override bool IsLoaded()
    {
        return true;
    }



    public override void SetupSequence()
    {
        m_nMessageIndex = 0;

        //自分を上に向く
        Character cAbe = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
        cAbe.SetDirection(EMOVE_DIRECTION.eMIN, EINPUT_BEHABIOR.eDEFAULT);

        Vector3 clearPanelPos = new Vector3(CLEAR_ADDRESS.x, -0.4f, CLEAR_ADDRESS.y);
        // The marker uses the tile's x and y as world x and z. Its handle is kept so that Finish
        // can stop it.
        this.m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_TUTORIAL_MOVEPOINT, ref clearPanelPos, true, true);

        //相手をNPCモードにして左向きにしておく
        Character cBoss = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
        cBoss.SetDirection(EMOVE_DIRECTION.eLEFT, EINPUT_BEHABIOR.eDEFAULT);
        NPC_BT cNpc = cBoss.GetComponent<NPC_BT>();
        // No state in this tutorial restarts this AI.
        cNpc.StopAI();
    }

	public override void StartSequence(TutorialManager cManager)
    {
        // Only movement is enabled, so the player can walk to the target but cannot use other
        // actions.
        TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eMOVE);

        m_eState.ChangeSequence(ESTATE.eSTART_CUT);

        SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_LP_TUTORIAL);
	}

	public override bool Update(TutorialManager cManager)
    {
        switch (m_eState.GetSequence())
        {
        case ESTATE.eSTART_CUT:
                // Shows the keyboard-operator notice when the gamepad index check matches and the
                // notice has not been shown yet. It is then marked as shown and input is switched
                // to the UI.
                if(ScrapDollInputManager.GetGamePadOperatorIdListIndex(GamepadInput.GamePad.Index.Min) == GamepadInput.GamePad.Index.Five
                    && ScrapDollInputManager.IsShowKeyboardDialog() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eKEYBOARD_OPERATOR_DIALOG);
                    ScrapDollInputManager.SetShowKeyboardDialog();
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    m_eState.ChangeSequence(ESTATE.eKEYBOARD_DIALOG);
                    
                }

                // Entry setup runs once per state: the guarded block sets the init flag itself, so
                // following frames skip it.
                if (m_eState.GetSequenceInit() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT);
                    UIUtility.SetBattleTutorialStartCutText(GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_MOVE_START_CUT));
                    m_eState.SetSequenceInit(true);
                }

                if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT))
                {
                    m_eState.ChangeSequence(ESTATE.eMESSAGE_START);
                }
            
            break;

        case ESTATE.eMESSAGE_START:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
                    UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(MESSAGE_TABLE[m_nMessageIndex]));
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    m_eState.SetSequenceInit(true);
                }

                if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE))
                {
                    if (ScrapDollInputManager.IsDecide() == true)
                    {
                        // The text is updated before the threshold check, so the press that makes
                        // the index 2 both shows entry 2 and starts play. Example: presses take
                        // the index from 0 to 1 to 2. The window is never closed, so entry 2 stays
                        // visible while the player moves.
                        m_nMessageIndex++;
                        UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(MESSAGE_TABLE[m_nMessageIndex]));

                        if (m_nMessageIndex >= 2)
                        {
                            m_eState.ChangeSequence(ESTATE.eUPDATE);
                        }
                    }
                }
            }
            break;

        case ESTATE.eUPDATE:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
                    PlayerManager.SetAllCharacterPause(false);
                    m_eState.SetSequenceInit(true);
                }

                // Checked on every frame: the state clears only when both grid coordinates equal
                // CLEAR_ADDRESS, which is 9 and 2.
                Character cAbe = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
                int x = cAbe.m_cAddress.x;
                int y = cAbe.m_cAddress.y;

                if (x == this.CLEAR_ADDRESS.x && y == this.CLEAR_ADDRESS.y)
                {
                    // Puts the character into its idle animation and pauses all characters before
                    // the clear cut.
                    cAbe.PlayIdleAnimation();
                    PlayerManager.SetAllCharacterPause(true);
                    m_eState.ChangeSequence(ESTATE.eEND_CUT);
                }
            }
            break;

        case ESTATE.eEND_CUT:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT);
                    m_eState.SetSequenceInit(true);
                }

                if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT))
                {
                    m_eState.ChangeSequence(ESTATE.eMESSAGE_END);
                }
            }
            break;

        case ESTATE.eMESSAGE_END:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    // The message window is not reopened here. It is the one left open since
                    // eMESSAGE_START, now given the last table entry.
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    m_nMessageIndex = this.MESSAGE_TABLE.Length - 1;
                    UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(MESSAGE_TABLE[m_nMessageIndex]));
                    m_eState.SetSequenceInit(true);
                }

                // Unlike the opening messages, this decide check does not wait for IsOpend.
                if (ScrapDollInputManager.IsDecide() == true)
                {
                    UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
                    m_eState.ChangeSequence(ESTATE.eTIPS);
                }
            }
            break;

        case ESTATE.eTIPS:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    string title = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_MOVE_TIPS_DIALOG_TITLE);
                    string info = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_MOVE_TIPS_DIALOG_INFO);
                    UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title, ref info, UI.EICON_ID.eID_ICON_TUTORIAL_MOVE);
                    UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
                    m_eState.SetSequenceInit(true);
                }

                // Returning true here is the only way Update signals the end of this sequence.
                if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
                {
                    return true;
                }
            }
            break;

        case ESTATE.eKEYBOARD_DIALOG:
            {
                // Once the notice is dismissed, the start cut is entered again and input goes back
                // to action controls.
                if (ScrapDollInputManager.IsDecide())
                {
                    UIUtility.Close(UI.EUI_PARTS_ID.eKEYBOARD_OPERATOR_DIALOG);
                    m_eState.ChangeSequence(ESTATE.eSTART_CUT);
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
                }
            }
            break;
        }

        return false;
	}

	public override void Finish()
    {
        AIManager.Reset();
        // Stops the marker effect using the handle saved in SetupSequence, after the AI manager
        // has been reset.
        EffectManager.StopEffect(ref this.m_nEffectHandle);
        m_eState.ChangeSequence(ESTATE.eNONE);
	}
}
