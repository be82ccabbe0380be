/*
 * Runs the level-up tutorial as a per-frame state machine driven by the tutorial manager.
 * StartLoad picks the stage, SetupSequence places both characters and halts the second one's AI,
 * and StartSequence unlocks every player action and enters the start cut. Update is then called
 * each frame and returns true only when the sequence is finished. It walks from the start cut
 * through the opening messages, live play, the clear cut and a closing message, and ends on a tips
 * dialog. The message index and the cached NPC behaviour are shared between SetupSequence and
 * Update, and Finish clears the charge, push, hit-stop, cube and AI state left behind.
 */
using System.Collections.Generic;

public class TutorialSequenceLevelup : TutorialSequenceBase
{
    private enum ESTATE
    {
        eNONE = 0,

        eSTART_CUT,

        eMESSAGE_START,

        eUPDATE,

        eEND_CUT,

        eMESSAGE_END,

        eTIPS
    }

    /// <summary>
    /// Entries 0 and 1 are the opening pages shown in eMESSAGE_START. The last entry is kept for
    /// eMESSAGE_END, which indexes it as Length - 1.
    /// </summary>
    private readonly GameText.EGAMEID[] MESSAGE_TABLE = new GameText.EGAMEID[] {
        GameText.EGAMEID.eTUTORIAL_LEVELUP_00,
        GameText.EGAMEID.eTUTORIAL_LEVELUP_01,
        GameText.EGAMEID.eTUTORIAL_LEVELUP_02
    };

    /// <summary>
    /// Holds the current state plus an init flag and a step counter. Update uses the flag to run
    /// each state's entry setup once, and the counter to split eUPDATE into two phases.
    /// </summary>
    private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

    /// <summary>
    /// Index into MESSAGE_TABLE. It is reset to 0 in SetupSequence and advanced by each decide
    /// press in eMESSAGE_START.
    /// </summary>
    private int m_nMessageIndex = 0;

    /// <summary>
    /// Behaviour component of the second character, cached by SetupSequence so that Update can
    /// start and stop its AI. It stays null until SetupSequence has run.
    /// </summary>
    private NPC_BT m_cNpcAI = null;
    
    /// <summary>
    /// After this tutorial the manager moves on to the battle update state.
    /// </summary>
    public override TutorialManager.ESEQ_STATE GetNextSequence()
    {
        return TutorialManager.ESEQ_STATE.eUPDATE_BATTLE;
    }
    
    public TutorialSequenceLevelup()
    { }

    public override void StartLoad()
    {
        StageManager.SetStage(Stage.ESTAGE_ID.eID_TUTORIAL_LEVELUP, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0);
        // Back in eNONE, which has no case in Update, each Update call returns false until
        // StartSequence switches to the start cut.
        m_eState.ChangeSequence(ESTATE.eNONE);
    }

    public override bool IsLoaded()
    {
        // Loading counts as finished at once, so the manager can go straight on to setup.
        return true;
    }



    public override void SetupSequence()
    {
        // Restarts the opening messages from the first entry.
        m_nMessageIndex = 0;

        Character cAbe = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
        cAbe.SetDirection(EMOVE_DIRECTION.eMIN, EINPUT_BEHABIOR.eDEFAULT);
        // Both characters start with 600 junk points, the same floor that eUPDATE later restores
        // for the first character.
        cAbe.m_cStatus.SetDefaultJunkPoint(600);

        Character cBoss = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
        cBoss.SetDirection(EMOVE_DIRECTION.eLEFT, EINPUT_BEHABIOR.eDEFAULT);
        // The second character gets a single HP stock, so one defeat is enough for the IsDead
        // check in eUPDATE to pass.
        cBoss.SetDefaultHpStockCount(1);
        cBoss.m_cStatus.SetDefaultJunkPoint(600);
        m_cNpcAI = cBoss.GetComponent<NPC_BT>();
        // The AI stays stopped through the cuts and messages and is only started on entering
        // eUPDATE.
        m_cNpcAI.StopAI();
    }

	public override void StartSequence(TutorialManager cManager)
    {
        // Every playable action is enabled for this tutorial.
        TutorialManager.SetPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eALL);

        m_eState.ChangeSequence(ESTATE.eSTART_CUT);

        SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_LP_TUTORIAL);
    }
    
	public override bool Update(TutorialManager cManager)
    {
        // Fetched on every frame because eUPDATE reads this character's junk points and level.
        Character cAbe = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);

        switch(m_eState.GetSequence())
        {
        case ESTATE.eSTART_CUT:
            {
                // Each state's guarded block runs its entry setup and then sets the init flag
                // itself, so later frames in the same state skip it.
                if (m_eState.GetSequenceInit() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT);
                    UIUtility.SetBattleTutorialStartCutText(GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_LEVELUP_START_CUT));
                    m_eState.SetSequenceInit(true);
                }

                // This state only waits for the cut to report closed before moving on.
                if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT))
                {
                    m_eState.ChangeSequence(ESTATE.eMESSAGE_START);
                }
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

                // Decide presses are ignored until the message window reports open.
                if(UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE))
                {
                    if(ScrapDollInputManager.IsDecide() == true)
                    {
                        m_nMessageIndex++;
                        
                        // Example: the first press moves the index from 0 to 1 and shows entry 1.
                        // The second press makes it 2, so the window closes and play begins,
                        // leaving entry 2 for the closing message.
                        if(m_nMessageIndex >= 2)
                        {
                            UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
                            m_eState.ChangeSequence(ESTATE.eUPDATE);
                        }
                        else
                        {
                            UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(MESSAGE_TABLE[m_nMessageIndex]));
                        }
                    }
                }
            }
            break;

        case ESTATE.eUPDATE:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    // Switches input back to action controls, unpauses all characters, and starts
                    // the opponent AI in its tutorial mode.
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
                    PlayerManager.SetAllCharacterPause(false);
                    m_cNpcAI.StartAI();
                    m_cNpcAI.TutorialNotCubePush();
                    m_eState.SetSequenceInit(true);
                }
                
                if(m_eState.GetStep() == 0)
                {
                    // During this phase, junk points below 600 are topped back up to 600 on every
                    // frame.
                    if (cAbe.m_cStatus.GetAllJunkPoint() < 600)
                    {
                        cAbe.m_cStatus.SetDefaultJunkPoint(600);
                    }

                    Character cBoss = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_2);
                    // Once the opponent is dead the phase advances, and its AI is stopped with
                    // false as the argument.
                    if(cBoss.IsDead() == true)
                    {
                        m_eState.NextStep();
                        m_cNpcAI.StopAI(false);
                    }
                }
                else if(m_eState.GetStep() == 1)
                {
                    // The tutorial only clears when the first character's level equals eLEVEL_3.
                    // Any other level keeps this state waiting.
                    if(cAbe.GetCurrentLevel() == Chara_Status.ELEVEL.eLEVEL_3)
                    {
                        m_eState.ChangeSequence(ESTATE.eEND_CUT);
                    }
                }
            }
            break;

        case ESTATE.eEND_CUT:
            {
                if(m_eState.GetSequenceInit() == false)
                {
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT);
                    m_eState.SetSequenceInit(true);
                }

                if(UIUtility.IsClosed(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT))
                {
                    m_eState.ChangeSequence(ESTATE.eMESSAGE_END);
                }
            }
            break;

        case ESTATE.eMESSAGE_END:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    // Jumps to the last table entry, whatever index the opening messages stopped
                    // at.
                    m_nMessageIndex = MESSAGE_TABLE.Length - 1;
                    UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
                    UIUtility.SetBattleTutorialMessageText(GameTextManager.GetText(MESSAGE_TABLE[m_nMessageIndex]));
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    m_eState.SetSequenceInit(true);
                }

                if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE))
                {
                    if (ScrapDollInputManager.IsDecide() == true)
                    {
                        UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);
                        m_eState.ChangeSequence(ESTATE.eTIPS);
                    }
                }
            }
            break;

        case ESTATE.eTIPS:
            {
                if (m_eState.GetSequenceInit() == false)
                {
                    string title = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_LEVELUP_TIPS_DIALOG_TITLE);
                    string info = GameTextManager.GetText(GameText.EGAMEID.eTUTORIAL_LEVELUP_TIPS_DIALOG_INFO);
                    // Opens an OK-only tips dialog with the tutorial's icon and sets the decide
                    // sound used for it.
                    UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref title, ref info, UI.EICON_ID.eID_ICON_TUTORIAL_LEVELUP);
                    UIUtility.DecideIDSet(SoundLabel.ESEID.eID_SE_ENTER0);
                    m_eState.SetSequenceInit(true);
                }

                // Returning true is the only way Update signals the end of this sequence. Every
                // other path falls through to false.
                if(UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
                {
                    return true;
                }
            }
            break;
        }

        return false;
	}

	public override void Finish()
    {
        Character cAbe = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
        // Cancels any charge or push the first character still has in progress.
        cAbe.FinishCharge();
        cAbe.StopPushAction();

        HitStopController.StopAllHitStop();

        List<NormalCube> cNormCubeLlist = TileManager.GetNormalCubes();
        // Resets the move action of each normal cube in the list the tile manager returns.
        for (int nIndex = 0; nIndex < cNormCubeLlist.Count; nIndex++)
        {
            cNormCubeLlist[nIndex].m_cMoveAction.AllReset();
        }

        AIManager.Reset();

        // Returning to eNONE makes later Update calls do nothing until StartSequence runs again.
        m_eState.ChangeSequence(ESTATE.eNONE);
    }

}
