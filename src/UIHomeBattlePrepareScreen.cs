/*
 * Runs the battle preparation screen where up to four player panels pick characters and mark
 * themselves ready before a match. A state machine in UpdateUI moves from character select to an
 * optional team setup (local battle only) and a final confirm, then changes to stage select or
 * straight into battle. Which players are ready, and in what order, is kept in one shared history
 * list; cancelling always undoes the newest entry. Open resets that state and shows the objects
 * for the current game mode, and holding cancel for one second leaves the screen. The player
 * panels call back into the public methods to record readiness, move the selection arrow and check
 * for skin clashes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelroZa;
using GamepadInput;
using Microsoft.Win32;
using System;
using DG.Tweening;
using Stage;
using Chara;

/// <summary>
/// Groups a button with its value text, side images and animation for a selector. The display names
/// and selected index are runtime-only; the index starts at -1 before any entry is chosen.
/// </summary>
[System.Serializable]
public class UISelectButtonData
{
    public Button m_cButton;
    public Text m_cValueText;
    public Image m_cLeftImage;
    public Image m_cRightImage;
    public Animation m_cAnimation;
    [System.NonSerialized]
    public string[] m_aDisplayNames;
    [System.NonSerialized]
    public int m_nSelectedIndex = -1;
}

/// <summary>
/// Drives preparation for mission, rush and local battle modes. UpdateUI does nothing unless this
/// part has focus, except while team setup is open.
/// </summary>
public class UIHomeBattlePrepareScreen : UIPartsBase
{
    // ----------------------------- 定数 ------------------------------------ //

    private enum ESTATE
    {
        /// <summary>
        /// Set once the screen has started leaving, by a long-press back or a confirmed start, so
        /// later UpdateUI calls fall through the switch.
        /// </summary>
        eNONE,
        /// <summary>
        /// Default state: panels are updated and the start conditions are checked every frame.
        /// </summary>
        eCHARACTER,
        /// <summary>
        /// Local battle only: the team part is open, and UpdateUI polls it before the focus check.
        /// </summary>
        eTEAM,
        /// <summary>
        /// Every player is ready; waiting for any pad to confirm or cancel.
        /// </summary>
        eREADY_GO,
        /// <summary>
        /// The local battle prepare menu is open; control returns here once it is no longer active.
        /// </summary>
        eMENU,
        /// <summary>
        /// On-screen keyboard dialog is shown; any pad's decide closes it.
        /// </summary>
        eKeyboardDialog,
    }

    // ------------------------- クラス変数 ---------------------------------- //
    // ----------------------------- 変数 ------------------------------------ //

    [SerializeField] private UIHomeBattlePrepareScreen_CharacterInfo[] m_aPlayerList = new UIHomeBattlePrepareScreen_CharacterInfo[4];
    /// <summary>
    /// Backdrop for the hold-to-exit gauge. It is shown only while m_bUpdateScreenBack is true.
    /// </summary>
    [SerializeField] private Image m_cBackBG;
    /// <summary>
    /// Filled image whose fillAmount goes from 0 to 1 over one second of held cancel.
    /// </summary>
    [SerializeField] private Image m_cBackGaugeBG;
    /// <summary>
    /// Lights the character models only while the screen is open. Open turns it on and
    /// UpdateCloseUI turns it off.
    /// </summary>
    [SerializeField] private Light m_cCharaLight;

    /// <summary>
    /// Open first hides all five mode groups, then shows only the group that matches the current
    /// game and battle mode.
    /// </summary>
    [SerializeField] private GameObject[] m_aMissionModeGameObjects;
    [SerializeField] private GameObject[] m_aRushModeGameObjects;
    [SerializeField] private GameObject[] m_aLocalSurvivalModeGameObjects;
    [SerializeField] private GameObject[] m_aLocalPointModeGameObjects;
    [SerializeField] private GameObject[] m_aLocalJunkModeGameObjects;

    /// <summary>
    /// Mission-mode texts, filled in Open from the mission selected in the save data.
    /// </summary>
    [SerializeField] private Text m_cMissionNameText;
    [SerializeField] private Text m_cMissionTitleText;
    [SerializeField] private Text m_cMissionStageCountText;
    [SerializeField] private Text m_cMissionRemainContinueCountText;
    /// <summary>
    /// Hidden on every Open.
    /// </summary>
    [SerializeField] private GameObject m_cReadyOKObject;
    /// <summary>
    /// Team setup part for local battle. Its IsReadyOK moves the screen to eREADY_GO, and
    /// BackScreen is called when the confirm step is cancelled.
    /// </summary>
    [SerializeField] private UIHomeBattlePrepareTeamSetting m_cTeamSetting;
    /// <summary>
    /// Always hidden by Open.
    /// </summary>
    [SerializeField] private GameObject m_cMimerioOnlineInputHelp;
    /// <summary>
    /// Open hides its Image_ControllerButton and Text_Controller children if they exist.
    /// </summary>
    [SerializeField] private GameObject m_cLocalModeInputHelp;
    /// <summary>
    /// In rush mode the menu button switches between this ranking and the description object below.
    /// </summary>
    [SerializeField] private UIHomeBattlePrepareScreen_RushModeRanking m_cRushModeRankingScreen;
    [SerializeField] private GameObject m_cRushModeRankingScreenObj;
    [SerializeField] private GameObject m_cRushModeDescriptionScreenObj;
    /// <summary>
    /// One image per entry of the language button list, matched by index. Only the current
    /// language's image is enabled, so this array must have at least as many entries as that list.
    /// </summary>
    [SerializeField] private Image[] m_aRushMode_HissatsuButtonList;
    /// <summary>
    /// Hidden on every Open.
    /// </summary>
    [SerializeField] private GameObject m_cControllerManageText;
    [SerializeField] private GameObject m_cScrashLocalModeInputHelp;
    [SerializeField]
    private GameObject m_cKeyboardDialog;

    /// <summary>
    /// Player numbers stored as ints, in the order players became ready. IsReadyOkPlayer reads it
    /// for membership, and every cancel path removes the last entry to undo the newest ready. Open
    /// clears it.
    /// </summary>
    private List<int> m_lstReadyOkHistory = new List<int>();
    /// <summary>
    /// Reset to eCHARACTER by Open each time the screen opens.
    /// </summary>
    private ESTATE m_eState = ESTATE.eCHARACTER;

    /// <summary>
    /// Indexed by the int value of the current mission type in Open, so the entries must follow
    /// that enum's order.
    /// </summary>
    private readonly GameText.EGAMEID[] MISSION_TITLE_TABLE =
    {
        GameText.EGAMEID.eID_NULL,
        GameText.EGAMEID.eHOME_BATTLE_PREPARE_MISSION_TITLE_NORMAL,
        GameText.EGAMEID.eHOME_BATTLE_PREPARE_MISSION_TITLE_HARD,
    };

    // ESTATE::eCHARACTER -> ALL Player eReady OK -> ESTATE::eTeam(Local) -> Team eMenuParts -> ESTATE::eREADY_GO
    // ESTATE::eCHARACTER -> ALL Player eReady OK -> ESTATE::eREADY_GO
    //      -> ステージセレクト画面へ


    private bool m_bUpdateScreenBack;

    private float m_fBackButtonPushStartTime;   //キャンセルキーが押され始めた時間
    private GamepadInput.GamePad.Index m_eCancelGamePadIndex;  //キャンセルキーを押したパッドの番号
    /// <summary>
    /// Pad paired with m_eSelectionPlayerNo; the two are always changed together.
    /// </summary>
    private GamepadInput.GamePad.Index m_eSelectionGamePadIndex;
    /// <summary>
    /// Panel that currently has the selection arrow, used as an index into m_aPlayerList. The arrow
    /// moves when players ready up or cancel.
    /// </summary>
    private ECHARACTER_NO m_eSelectionPlayerNo;

    /// <summary>
    /// Handle of the last ready OK in/out animation. It is -1 until the first play.
    /// </summary>
    private int m_nReadyOkAnimaHandle = -1;


    // --------------------------- ローカル関数 -------------------------------- //
    // ----------------------------- 公開関数 -------------------------------- //
    private void Start()
    {
        // Registers this screen under its part id, so focus checks against GetPartsID can match
        // it.
        RegisterUI(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE, true);

        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            // Gives each panel this screen, which the panels use through the public methods below.
            m_aPlayerList[i].Init(this);
        }
        m_cKeyboardDialog.SetActive(false);

        // Starts hidden; Open makes it visible.
        SetActive(false);
    }

    /// <summary>
    /// Runs once per frame. The team check comes first because the team part is a separate UI part,
    /// and its result must be seen even when this screen does not hold focus.
    /// </summary>
    protected override  void UpdateUI()
    {
        if (m_eState == ESTATE.eTEAM)
        {
            // Team setup finished: show the ready OK animation and wait for a final confirm.
            if (m_cTeamSetting.IsReadyOK())
            {
                UIScreenManager.BackFocusParts();
                m_nReadyOkAnimaHandle = PlayAnimation("uianim_battle_prepare_readyok_in");
                m_eState = ESTATE.eREADY_GO;

                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
                return;
            }
            else if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM))
            {
                //Readyを解除する
                int t = m_lstReadyOkHistory.Count - 1;
                // The history cannot be empty here: eTEAM is reached only when at least one joined
                // player is in the history.
                int nID = m_lstReadyOkHistory[t];

                m_aPlayerList[nID].CancelReadyOk();
                m_lstReadyOkHistory.RemoveAt(t);

                m_eState = ESTATE.eCHARACTER;
                return;
            }
        }


        // From here on, input is handled only while this part holds UI focus.
        if (UIScreenManager.GetFocusParts() != GetPartsID())
        {
            return;
        }

        switch (m_eState)
        {
            //キーボードダイアログで入力された文字を確定
            case ESTATE.eKeyboardDialog:
                // Checks each pad in turn by switching the operator index before each query. The
                // index is reset to Min after any hit so later queries start from the first pad.
                for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 4; i++)
                {
                    ScrapDollInputManager.SetGamePadOperatorIndex(i);
                    if (ScrapDollInputManager.IsDecide(true)) //Enterが押されたら
                    {
                        m_cKeyboardDialog.SetActive(false);
                        m_eState = ESTATE.eCHARACTER;
                        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
                        ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);

                        return;
                    }
                }
                break;

            case ESTATE.eCHARACTER:
                // Opens the keyboard dialog when the first operator slot maps to pad Five and the
                // dialog has not been shown yet. The manager is told it is shown, so this branch
                // does not reopen it.
                if (ScrapDollInputManager.GetGamePadOperatorIdListIndex(GamepadInput.GamePad.Index.Min) == GamepadInput.GamePad.Index.Five
                    && !ScrapDollInputManager.IsShowKeyboardDialog())
                {
                    m_cKeyboardDialog.SetActive(true);
                    ScrapDollInputManager.SetShowKeyboardDialog();
                    m_eState = ESTATE.eKeyboardDialog;
                    return;
                }
                //ゲーム開始条件満たしているか
                bool bGameStart = true;

                // nPartyCount counts joined players who are playing. nConnectedCount counts
                // connected panels. Either being zero blocks the start.
                int nPartyCount = 0;
                int nConnectedCount = 0;

                for (int i = 0; i < m_aPlayerList.Length; i++)
                {
                    //readyありなので、押すたびに更新。フレームで更新では間違いが起こる。
                    if (m_aPlayerList[i].UpdateUI()) //update_ReadyoK
                    {
                        bGameStart = false;
                        break;
                    }
                    else
                    {
                        // Only panels that are playing and not waiting to join must be ready. For
                        // example, two joined players with one in the history keeps bGameStart
                        // false.
                        if (!m_aPlayerList[i].IsNotPlaying())
                        {
                            if (!m_aPlayerList[i].IsWaitJoin())
                            {
                                nPartyCount++;

                                if (!IsReadyOkPlayer(m_aPlayerList[i].GetPlayerNo()))
                                {
                                    bGameStart = false;
                                }
                            }
                        }

                        // Counted for every panel reached, joined or not.
                        if (m_aPlayerList[i].IsConnected())
                        {
                            nConnectedCount++;
                        }
                    }
                }

                if (nConnectedCount == 0)
                {
                    bGameStart = false;
                }

                // For example, one connected pad whose panel is still waiting to join gives 0
                // party members, so nothing starts.
                if (nPartyCount == 0)
                {
                    bGameStart = false;
                }

                //ゲーム開始条件がそろったら
                if (bGameStart)
                {
                    // Local battle goes to team setup first. Mission and rush skip straight to the
                    // confirm step.
                    if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
                    {
                        UIUtility.Open(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM);
                        m_eState = ESTATE.eTEAM;
                    }
                    else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                    {
                        m_nReadyOkAnimaHandle = PlayAnimation("uianim_battle_prepare_readyok_in");
                        m_eState = ESTATE.eREADY_GO;
                    }
                    else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
                    {
                        m_nReadyOkAnimaHandle = PlayAnimation("uianim_battle_prepare_readyok_in");
                        m_eState = ESTATE.eREADY_GO;
                    }
                    
                    // Drops any half-filled back gauge so a held cancel cannot leave the screen
                    // after the start condition is met.
                    CancelBackUpdate();

                    return;
                }


                //どこでもBACKしたらBATTLE_PREPARE_MENU or HOMEに戻る
                if (m_bUpdateScreenBack)
                {
                    // Only the pad that began the hold is read, so another pad's cancel cannot
                    // finish or break it.
                    ScrapDollInputManager.SetGamePadOperatorIndex(m_eCancelGamePadIndex);
                    if (ScrapDollInputManager.IsCanceLongPress())   // キャンセルキーが押され続けている間
                    {
                        // Elapsed seconds divided by one, so the gauge is full after one second.
                        // For example, 0.4 s gives fillAmount 0.4; Lerp clamps anything past 1.
                        float fRate = (GlobalParam.s_Time - m_fBackButtonPushStartTime) / 1f;

                        m_cBackGaugeBG.fillAmount = Mathf.Lerp(0f, 1f, fRate);  // キャンセルキーのゲージを更新
                        if (fRate >= 1f)                                        // ゲージが満タン時
                        {
                            // The flag passed to BackScene is false for local battle and true for
                            // the other modes.
                            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
                            {
                                SceneHome.BackScene(false);
                            }
                            else
                            {
                                SceneHome.BackScene(true);
                            }

                            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
                            m_bUpdateScreenBack = false;
                            // eNONE stops any further handling of this screen while the scene
                            // changes.
                            m_eState = ESTATE.eNONE;
                        }
                    }
                    else//キャンセル時間短すぎたなどで終了
                    {
                        // Releasing before one second hides the gauge and resets the pad, with no
                        // other effect.
                        CancelBackUpdate();
                    }
                }
                else
                {
                    // The menu button is read from the first pad only.
                    ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                    if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
                    {
                        if (ScrapDollInputManager.IsOpenBattlePrepareMenuButton())
                        {
                            UIUtility.Open(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_MENU);
                            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
                            m_eState = ESTATE.eMENU;
                            return;
                        }
                    }
                    else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
                    {
                        if (ScrapDollInputManager.IsOpenBattlePrepareMenuButton())
                        {
                            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);

                            // Toggles between the ranking and description views on each press.
                            if (m_cRushModeRankingScreen.IsOpend())
                            {
                                m_cRushModeRankingScreen.Close();
                                m_cRushModeRankingScreenObj.SetActive(false);
                                m_cRushModeDescriptionScreenObj.SetActive(true);
                            }
                            else
                            {
                                m_cRushModeRankingScreenObj.SetActive(true);
                                m_cRushModeDescriptionScreenObj.SetActive(false);
                                m_cRushModeRankingScreen.Open();
                            }
                        }
                    }

                    // Scans the pads in order. A cancel starts the hold-to-exit only when nobody
                    // is ready yet, and the first pad to press it owns the hold.
                    for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 4; i++)
                    {
                        //未決定プレイヤー確認
                        ScrapDollInputManager.SetGamePadOperatorIndex(i);
                        //誰か一人がキャンセルを押した時だけ、ゲームに戻る
                        if (ScrapDollInputManager.IsCancel() && m_lstReadyOkHistory.Count == 0)
                        {
                            // キャンセル長押し受付待機用に時間を記録
                            m_fBackButtonPushStartTime = GlobalParam.s_Time;

                            m_cBackGaugeBG.enabled = true;
                            m_cBackGaugeBG.fillAmount = 0f;
                            m_cBackBG.enabled = true;

                            m_bUpdateScreenBack = true;
                            m_eCancelGamePadIndex = i;
                            break;
                        }
                        else if(ScrapDollInputManager.IsStart())
                        {
                            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
                            ScrapDollInputManager.AddAllController();
                            return;
                        }
                    }
                }
                break;

            case ESTATE.eMENU:
                // Waits in eMENU until the menu part is no longer active.
                if (!UIUtility.IsActive(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_MENU))
                {
                    m_eState = ESTATE.eCHARACTER;
                }
                break;

            case ESTATE.eREADY_GO:
                // Any of the pads can confirm or cancel; the first one found in index order wins.
                for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 4; i++)
                {
                    ScrapDollInputManager.SetGamePadOperatorIndex(i);

                    // Confirm leaves the screen: local battle goes to stage select, and mission
                    // and rush go directly to battle.
                    if (ScrapDollInputManager.IsDecide(false))
                    {
                        m_eState = ESTATE.eNONE;

                        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
                        {
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eSTAGE_SELECT, true);
                            
                        }
                        else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                        {
                            SceneHome.ChangeBattleScene();
                        }
                        else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
                        {
                            SceneHome.ChangeBattleScene();
                        }

                        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
                        ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                        return;
                    }
                    else if (ScrapDollInputManager.IsCancel())
                    {
                        m_nReadyOkAnimaHandle = PlayAnimation("uianim_battle_prepare_readyok_out");

                        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);

                        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
                        {
                            m_cTeamSetting.BackScreen();
                            m_eState = ESTATE.eTEAM;
                        }
                        else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION || 
                            GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
                        {
                            //Readyを解除する
                            int t = m_lstReadyOkHistory.Count - 1;
                            // Not empty: eREADY_GO in these modes is reached only after every
                            // joined player is in the history.
                            int nID = m_lstReadyOkHistory[t];

                            m_aPlayerList[nID].CancelReadyOk();
                            m_lstReadyOkHistory.RemoveAt(t);

                            // The same call is made on the newly selected panel in
                            // SetReadyOkPlayer and CancelReadyOkPlayer.
                            m_aPlayerList[nID].UpdateSelectArrow(false);
                            m_eState = ESTATE.eCHARACTER;

                        }
                        ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                        return;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides the back gauge and its backdrop and ends any hold in progress. Safe to call when no
    /// hold is active.
    /// </summary>
    private void CancelBackUpdate()
    {
        m_cBackGaugeBG.enabled = false;
        m_cBackBG.enabled = false;

        m_bUpdateScreenBack = false;
        m_eCancelGamePadIndex = GamepadInput.GamePad.Index.Min;
    }

    /// <summary>
    /// Acts only when bChange is true: closes every panel, hides the screen and turns off the
    /// character light.
    /// </summary>
    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            for (int i = 0; i < m_aPlayerList.Length; i++)
            {
                m_aPlayerList[i].Close();
            }

            SetActive(false);
            m_cCharaLight.enabled = false;
        }
    }

    /// <summary>
    /// Forwards bChange to every panel without filtering.
    /// </summary>
    protected override void UpdateOpenUI(bool bChange)
    {
        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            m_aPlayerList[i].UpdateOpenUI(bChange);
        }
    }


    /// <summary>
    /// Takes focus, resets every mode group to hidden, then shows and fills in only the current
    /// mode's content. The history, state and selection are reset before the panels are opened.
    /// </summary>
    protected override void Open()
    {
        SetActive(true);
        m_cCharaLight.enabled = true;
        m_cReadyOKObject.SetActive(false);

        UIScreenManager.ChangeFocusParts(GetPartsID());

        for (int i = 0; i < m_aRushModeGameObjects.Length; i++)
        {
            m_aRushModeGameObjects[i].SetActive(false);
        }

        for (int i = 0; i < m_aMissionModeGameObjects.Length; i++)
        {
            m_aMissionModeGameObjects[i].SetActive(false);
        }

        for (int i = 0; i < m_aLocalPointModeGameObjects.Length; i++)
        {
            m_aLocalPointModeGameObjects[i].SetActive(false);
        }

        for (int i = 0; i < m_aLocalJunkModeGameObjects.Length; i++)
        {
            m_aLocalJunkModeGameObjects[i].SetActive(false);
        }

        for (int i = 0; i < m_aLocalSurvivalModeGameObjects.Length; i++)
        {
            m_aLocalSurvivalModeGameObjects[i].SetActive(false);
        }

        // The saved mission type and index are applied before GetCurrentMissionInfo is read, so
        // the texts show the saved choice.
        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            for (int i = 0; i < m_aMissionModeGameObjects.Length; i++)
            {
                m_aMissionModeGameObjects[i].SetActive(true);
            }

            MissionManager.SelectMissionType((MissionManager.EMISSION_TYPE)GameParam.GetSaveData().m_nSelectMissionType);
            MissionManager.SelectMission(GameParam.GetSaveData().m_nSelectMissionIndex);
            MissionInfo cMissionData = MissionManager.GetCurrentMissionInfo();

            m_cMissionTitleText.text = GameTextManager.GetText(MISSION_TITLE_TABLE[(int)MissionManager.GetCurrentMissionType()]);
            m_cMissionNameText.text = GameTextManager.GetText(cMissionData.title);
            // The stage count goes into the localized format string's first placeholder.
            m_cMissionStageCountText.text = string.Format(GameTextManager.GetText(GameText.EGAMEID.eBATTLE_STAGE_COUNT), MissionManager.GetCurrentMissionStageCount());

            string cBaseText = GameTextManager.GetText(GameText.EGAMEID.eHOME_MISSION_REMAIN_CONTINUE_COUNT);
            int nRemain = 0;
            // A new mission run shows the fixed continue allowance for normal or hard. Otherwise
            // it shows the remaining count from MissionManager, placed into the {COUNT} token.
            if (GameParamUtil.IsNewMissionGame())
            {
                if (MissionManager.GetCurrentMissionType() == MissionManager.EMISSION_TYPE.eID_NORMAL)
                {
                    nRemain = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.MISSION_NORMAL_CONTINUE_COUNT);
                }
                else
                {
                    nRemain = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.MISSION_HARD_CONTINUE_COUNT);
                }
            }
            else
            {
                nRemain = MissionManager.GetRemainContinueCount();
            }

            m_cMissionRemainContinueCountText.text = cBaseText.Replace("{COUNT}", nRemain.ToString());
        }
        else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
        {
            //ローカルモードは対戦モードに合わせたオブジェクトを表示
            switch(GameParam.GetBattleMode())
            {
                case EBATTLE_MODE.ePOINT:
                    for(int i = 0; i < m_aLocalPointModeGameObjects.Length; i++)
                    {
                        m_aLocalPointModeGameObjects[i].SetActive(true);
                    }
                    break;
                case EBATTLE_MODE.eSURVIVAL:
                    for(int i = 0; i < m_aLocalSurvivalModeGameObjects.Length; i++)
                    {
                        m_aLocalSurvivalModeGameObjects[i].SetActive(true);
                    }
                    break;
                case EBATTLE_MODE.eJUNK_STEAL:
                    for(int i = 0; i < m_aLocalJunkModeGameObjects.Length; i++)
                    {
                        m_aLocalJunkModeGameObjects[i].SetActive(true);
                    }
                    break;
            }
		}
        else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
        {
            for (int i = 0; i < m_aRushModeGameObjects.Length; i++)
            {
                m_aRushModeGameObjects[i].SetActive(true);
            }

            // Rush mode always opens on the description view with the ranking closed.
            m_cRushModeRankingScreen.Close();
            m_cRushModeRankingScreenObj.SetActive(false);
            m_cRushModeDescriptionScreenObj.SetActive(true);

            SystemLanguage[] Language_List = UIHomeLangaugeMenu.LANGAUGE_BUTTON_LIST;
            for (int j = 0; j < Language_List.Length; j++)
            {
                // For example, if the language list has two entries and the second matches, only
                // the image at index 1 is enabled.
                m_aRushMode_HissatsuButtonList[j].enabled = Language_List[j] == GameParam.GetLanguage();
            }
        }

        m_cBackGaugeBG.enabled = false;
        m_cBackBG.enabled = false;
        m_bUpdateScreenBack = false;

        // Clearing the history here means no player counts as ready when the panels open below.
        m_lstReadyOkHistory.Clear();
        m_eState = ESTATE.eCHARACTER;

        // The selection arrow starts on player 1 with the first pad.
        m_eSelectionPlayerNo = ECHARACTER_NO.eNO_1;
        m_eSelectionGamePadIndex = GamepadInput.GamePad.Index.Min;


        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            m_aPlayerList[i].Open();
        }

		m_cMimerioOnlineInputHelp.SetActive(false);
        m_cControllerManageText.SetActive(false);
        // Find returns null when the child is missing, and Unity's bool test on the Transform then
        // skips the SetActive.
        Transform imageControllerTransform = m_cLocalModeInputHelp.transform.Find("Image_ControllerButton");
        if (imageControllerTransform)
        {
            imageControllerTransform.gameObject.SetActive(false);
        }
        Transform textControllerTransform = m_cLocalModeInputHelp.transform.Find("Text_Controller");
        if (textControllerTransform)
        {
            textControllerTransform.gameObject.SetActive(false);
        }

        Transform imageControllerTransform2 = m_cScrashLocalModeInputHelp.transform.Find("Image_ControllerButton");
        if (imageControllerTransform2)
        {
            imageControllerTransform2.gameObject.SetActive(false);
        }

        Transform textControllerTransform2 = m_cScrashLocalModeInputHelp.transform.Find("Text_Controller");
        if (textControllerTransform2)
        {
            textControllerTransform2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns focus to the previous part; the remaining teardown happens in UpdateCloseUI.
    /// </summary>
    protected override void Close()
    {
        UIScreenManager.BackFocusParts();
    }

    //--------------------パブリックメソッド---------------------//

    public void SetReadyOkPlayer(ECHARACTER_NO ePlayerNo)
    {
        // Appends without checking for an existing entry. Once player 1 is ready, the arrow moves
        // to the first pad, from Min up, that EasyGetPadEnable reports false for and whose player
        // number is not ready; the pad index is cast directly to the player number.
        m_lstReadyOkHistory.Add((int)ePlayerNo);

        if (IsReadyOkPlayer(ECHARACTER_NO.eNO_1))
        {
            for (GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 4; i++)
            {
                if (!ScrapDollInputManager.EasyGetPadEnable(i))
                {
                    ECHARACTER_NO e = (ECHARACTER_NO)i;
                    if (!IsReadyOkPlayer(e))
                    {
                        // The old panel gets true and the new one gets false, so only one panel is
                        // marked at a time.
                        m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(true);

                        m_eSelectionGamePadIndex = i;
                        m_eSelectionPlayerNo = e;

                        m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(false);
                        break;
                    }
                }
            }
        }
    }

    public void CancelReadyOkPlayer(ECHARACTER_NO ePlayerNo, bool bBack = false)
    {
        // List.Remove deletes only the first matching entry and does nothing if the player is
        // absent.
        m_lstReadyOkHistory.Remove((int)ePlayerNo);

        // With bBack set, only the history changes and the selection arrow stays where it is.
        if (bBack) return;

        // When player 1 cancels, the selection returns to player 1 and the first pad.
        if (ePlayerNo == ECHARACTER_NO.eNO_1)
        {
            m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(true);

            m_eSelectionPlayerNo = ECHARACTER_NO.eNO_1;
            m_eSelectionGamePadIndex = GamepadInput.GamePad.Index.Min;

            m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(false);
        }
        else
        {
            // For other players the pad index is the player number plus one; for example, player
            // value 2 checks pad value 3. If EasyGetPadEnable is false for that pad, the arrow
            // moves to this player.
            GamepadInput.GamePad.Index i = (GamepadInput.GamePad.Index)((int)ePlayerNo + 1);
            if (!ScrapDollInputManager.EasyGetPadEnable(i))
            {
                m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(true);

                m_eSelectionGamePadIndex = i;
                m_eSelectionPlayerNo = ePlayerNo;

                m_aPlayerList[(int)m_eSelectionPlayerNo].UpdateSelectArrow(false);
            }
        }
    }

    public bool IsReadyOkPlayer(ECHARACTER_NO ePlayerNo)
    {
        // Linear search of the history, so the order of readiness does not matter here.
        return m_lstReadyOkHistory.Contains((int)ePlayerNo);
    }

    /// <summary>
    /// Looks up the panel by player number. Returns false when no panel has that number.
    /// </summary>
    public bool IsWaitJoinPlayer(ECHARACTER_NO ePlayerNo)
    {
        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            if (m_aPlayerList[i].GetPlayerNo() == ePlayerNo)
            {
                return m_aPlayerList[i].IsWaitJoin();
            }
        }
        return false;
    }

    public int GetReadyGoPlayerCount()
    {
        return m_lstReadyOkHistory.Count;
    }

    /// <summary>
    /// Returns eNONE when nobody is ready. Otherwise it returns the player who became ready most
    /// recently.
    /// </summary>
    public ECHARACTER_NO GetReadyGoHistoryLast()
    {
        int nIndex = m_lstReadyOkHistory.Count - 1;
        if (nIndex < 0)
        {
            return ECHARACTER_NO.eNONE;
        }
        return (ECHARACTER_NO)m_lstReadyOkHistory[nIndex];
    }

    public ECHARACTER_NO GetSelectionPlayerNo()
    {
        return m_eSelectionPlayerNo;
    }

    /// <summary>
    /// Returns the screen's own array, so changes made by callers are seen here.
    /// </summary>
    public UIHomeBattlePrepareScreen_CharacterInfo[] GetPlayerInfoList()
    {
        return m_aPlayerList;
    }

    public GamepadInput.GamePad.Index GetSelectionGamePadIndex()
    {
        return m_eSelectionGamePadIndex;
    }

    /// <summary>
    /// Looks up the panel by player number. Returns false when no panel has that number.
    /// </summary>
    public bool IsWarningPlayer(ECHARACTER_NO ePlayerNo)
    {
        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            if (m_aPlayerList[i].GetPlayerNo() == ePlayerNo)
            {
                return m_aPlayerList[i].IsWarningState();
            }
        }
        return false;
    }

    /// <summary>
    /// True if another joined, ready panel's skin is in the same pair as cCharaInfo's skin.
    /// DOLL_01_k and DOLL_02_k clash for k from 01 to 08. For example, 01_03 against a ready 02_03
    /// returns true. DOLL_02_09 clashes only with itself, and skins not listed never clash.
    /// </summary>
    public bool IsOverlapPlayerSkin(UIHomeBattlePrepareScreen_CharacterInfo cCharaInfo)
    {
        for (int i = 0; i < m_aPlayerList.Length; i++)
        {
            if (m_aPlayerList[i] == cCharaInfo)
            {
                continue;
            }

            // Panels still waiting to join or not yet ready are ignored, so an unconfirmed skin
            // never blocks another player.
            if (m_aPlayerList[i].IsWaitJoin())
            {
                continue;
            }

            if (!m_aPlayerList[i].IsReadyOk())
            {
                continue;
            }

            Chara.ECHARACTER_SKIN_ID nSkin = m_aPlayerList[i].GetSelectedSkinID();

            switch(cCharaInfo.GetSelectedSkinID())
            {
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01)
                    {
                        return true;
                    }
                    break;
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02)
                    {
                        return true;
                    }
                    break;
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03)
                    {
                        return true;
                    }
                    break;

                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04)
                    {
                        return true;
                    }
                    break;

                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05  ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05)
                    {
                        return true;
                    }
                    break;

                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06)
                    {
                        return true;
                    }
                    break;

                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07)
                    {
                        return true;
                    }
                    break;
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08 ||
                       nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08)
                    {
                        return true;
                    }
                    break;
                case ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09:
                    if(nSkin == ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09)
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks whether the last ready OK in or out animation has stopped, using the stored handle,
    /// which is -1 before any play.
    /// </summary>
    public bool IsReadyOKAnimClosed()
    {
        return IsStopAnimation(m_nReadyOkAnimaHandle);
    }
}
