/*
 * Runs the home top menu: eight mode buttons, a topic line describing the highlighted button, the
 * junk point display and the dialogs reached from the menu. Start builds one ButtonData per
 * button, indexed by EBUTTON_TYPE, and hides the screen. Open restores the last highlighted button
 * and enters the fade wait. UpdateUI then drives the UtilSequence state machine. After the fade
 * and the optional added-content notice, it settles in menu selection, which can branch to the
 * keyboard notice, the exit confirmation or the saved-mission question and then come back. Leaving
 * the screen goes through SceneHome scene changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeTopScreen : UIPartsBase
{
    [SerializeField]
    Button m_cRushModeButton = null;
    [SerializeField]
    Button m_cMissionModeButton = null;
    [SerializeField]
    Button m_cLocalBattleModeButton = null;
    [SerializeField]
    Button m_cShopButton = null;
    [SerializeField]
    Button m_cTutorialButton = null;
    [SerializeField]
    Button m_cHelpButton = null;
    [SerializeField]
    Button m_cLangaugeButton = null;
    [SerializeField]
    Button m_cExitButton = null;
    [SerializeField]
    Text m_cJunkPointValue = null;
    [SerializeField]
    Text m_cTrialVersionPlayCountActiveText = null;
    [SerializeField]
    Text m_cTrialVersionPlayCountDeactiveText = null;
    [SerializeField]
    Text m_cSelectButtonTopicText = null;
    [SerializeField]
    GameObject m_cKeyboardDialog = null;

    /// <summary>
    /// Handles returned by PlayAnimation. The value -1 marks that no animation is tracked, and the
    /// end-of-animation check in UpdateUI tests for it.
    /// </summary>
    int                                     m_nTopicAnimHandle      = -1;
    int                                     m_nButtonAnimHandle     = -1;
    /// <summary>
    /// Kept across Open calls, so reopening the screen highlights the button chosen last time. Its
    /// integer value indexes m_aButtonDataList, SELECT_BUTTON_TOPICS and BUTTON_ANIM_NAMES.
    /// </summary>
    EBUTTON_TYPE                            m_eSelectedButtonType   = EBUTTON_TYPE.eMISSION;
    UtilSequence<EUPDATE_STATE>             m_eUpdateState          = new UtilSequence<EUPDATE_STATE>();
    /// <summary>
    /// Eight slots, one per EBUTTON_TYPE value, filled in Start.
    /// </summary>
    ButtonData[]                            m_aButtonDataList       = new ButtonData[8];
    /// <summary>
    /// Topic text per button, in EBUTTON_TYPE order. Entry i is shown when button i becomes
    /// highlighted, so reordering the enum means reordering this table and BUTTON_ANIM_NAMES as
    /// well.
    /// </summary>
    readonly GameText.EGAMEID[]             SELECT_BUTTON_TOPICS    =
    {
        GameText.EGAMEID.eHOME_TOP_MISSION_BATTLE_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_BATTLE_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_RUSH_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_SHOP_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_TUTORIAL_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_LANGEUGE_BUTTON_INFO,
        GameText.EGAMEID.eHOME_TOP_HELP_BUTTON_NFO,
        GameText.EGAMEID.eHOME_TOP_END_BUTTON_INFO,
    };
    readonly string[]                           BUTTON_ANIM_NAMES       =
    {
        "uianim_home_modesel_btn_challenge",
        "uianim_home_modesel_btn_battle",
        "uianim_home_modesel_btn_scrush",
        "uianim_home_modesel_btn_shop",
        "uianim_home_modesel_btn_tutorial",
        "uianim_home_modesel_btn_language",
        "uianim_home_modesel_btn_help",
        "uianim_home_modesel_btn_exit",
    };

    /// <summary>
    /// This order defines the array indices used throughout the class, so the values must stay 0 to
    /// 7 to match the eight-entry tables.
    /// </summary>
    enum EBUTTON_TYPE
    {
        eMISSION,           //!< ミッションモード
        eLOCAL_BATTLE,      //!< 対戦モード
        eRUSH,              //!< ラッシュモード
        eSHOP,              //!< ショップ
        eTUTORIAL,          //!< チュートリアル
        eLANGAUGE,          //!< 言語
        eHELP,              //!< ヘルプ
        eEXIT,              //!< ゲーム終了
    }

    /// <summary>
    /// States held in m_eUpdateState. UpdateUI dispatches on the current state each frame it is
    /// called.
    /// </summary>
    enum EUPDATE_STATE
    {
        eFADE_WAIT,                 //!< フェード完了待ち
        eADD_CONTENTS_DIALOG,       //!< 追加コンテンツ通知ダイアログ
        eMENU_SELECT,               //!< メニュー選択処理
        eMISSION_EXIST_DATA,        //!< ミッションのセーブデータが存在する際に出すダイアログ
        eTRIAL_VERSION_DIALOG,      //!< 体感版限定数を超えた際に出すダイアログ
        eGAME_EXIT_DIALOG,          //!< ゲーム終了ダイアログ
        eKEYBOARD_DIALOG,           //!< キーボードダイアログ
    }

    /// <summary>
    /// The button table is built before RegisterUI, and the screen then hides itself until Open
    /// runs.
    /// </summary>
    private void Start()
    {
        // ボタン情報作成.
        {
            m_aButtonDataList[(int)EBUTTON_TYPE.eMISSION]           = CreateButtonData(m_cMissionModeButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eLOCAL_BATTLE]      = CreateButtonData(m_cLocalBattleModeButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eRUSH]              = CreateButtonData(m_cRushModeButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eSHOP]              = CreateButtonData(m_cShopButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eTUTORIAL]          = CreateButtonData(m_cTutorialButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eLANGAUGE]          = CreateButtonData(m_cLangaugeButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eHELP]              = CreateButtonData(m_cHelpButton);
            m_aButtonDataList[(int)EBUTTON_TYPE.eEXIT]              = CreateButtonData(m_cExitButton);
        }

        RegisterUI(UI.EUI_PARTS_ID.eHOME_TOP, true);
        m_cKeyboardDialog.SetActive(false);
        SetActive(false);
    }

    /// <summary>
    /// Looks up the child objects named Image_Active and Image_Deactive under the button. The
    /// screen turns one on and the other off to show whether that button is highlighted.
    /// </summary>
    ButtonData CreateButtonData(Button cButton)
    {
        ButtonData cButtonData = new ButtonData();

        cButtonData.m_cButton       = cButton;
        cButtonData.m_cActive       = UIUtility.GetComponent<Transform>(cButton.transform, "Image_Active").gameObject;
        cButtonData.m_cDeactive     = UIUtility.GetComponent<Transform>(cButton.transform, "Image_Deactive").gameObject;

        return cButtonData;
    }


    /// <summary>
    /// Starts the looping topic animation only on the first frame of the opening change. The handle
    /// is kept so that Close and a selection change can stop the animation.
    /// </summary>
    protected override void UpdateOpenUI(bool bChange)
    {
        // 切り替え開始.
        if(bChange)
        {
            // アニメーション再生開始.
            m_nTopicAnimHandle  = PlayAnimation("uianim_home_top_select_button_topic_lp");
        }
    }

    protected override void UpdateUI()
    {
        {
            // ミッションデータチェック.
            if(m_eUpdateState.GetSequence() == EUPDATE_STATE.eMISSION_EXIST_DATA)
            {
                // This state is polled ahead of the focus check, so the saved-mission dialog
                // result is still read while this screen is not the focused part.
                UpdateMissionExistData();
            }

            // フォーカス切り替わっていれば操作付けない.
            if (UIScreenManager.GetFocusParts() != GetPartsID())
            {
                // While any other part holds focus, the remaining states, including menu input, do
                // not run.
                return;
            }

            switch (m_eUpdateState.GetSequence())
            {
                case EUPDATE_STATE.eFADE_WAIT:
                    if(UtilFade.GetFinish())
                    {
                        // Input switches to UI mode only after the fade finishes, and the
                        // added-content check runs from the next frame.
                        m_eUpdateState.ChangeSequence(EUPDATE_STATE.eADD_CONTENTS_DIALOG);

                        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    }
                    break;
                case EUPDATE_STATE.eADD_CONTENTS_DIALOG:
                    UpdateAddContentsNotifyDialog();
                    break;
                case EUPDATE_STATE.eMENU_SELECT:
                    UpdateMenuSelect();
                    break;
                case EUPDATE_STATE.eTRIAL_VERSION_DIALOG:
                    UpdateTrialVersionDialog();
                    break;
                case EUPDATE_STATE.eGAME_EXIT_DIALOG:
                    UpdateGameExitDialog();
                    break;
                case EUPDATE_STATE.eKEYBOARD_DIALOG:
                    // Polls pads from Index.Min while the index cast to int stays below 4. The
                    // first pad that presses decide hides the keyboard notice and returns to menu
                    // selection.
                    for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; (int)eIndex < 4; ++eIndex)
                    {
                        ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);

                        if (ScrapDollInputManager.IsDecide(true))
                        {
                            m_cKeyboardDialog.SetActive(false);
                            m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);


                            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0.0f);
                            // Restores the default operator index so later reads use the first pad
                            // again. The break stops checking the remaining pads this frame.
                            ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                            break;
                        }
                    }

                    break;
            }

            // アニメーション終了であれば閉じる.
            if (m_nButtonAnimHandle != -1 && IsStopAnimation(m_nButtonAnimHandle))
            {
                // Once the button animation started by a selection change has finished, it is
                // stopped through its handle.
                StopAnimation(ref m_nButtonAnimHandle);
            }
        }
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        // 切り替え開始.
        if(bChange)
        {
            // 非アクティブ.
            SetActive(false);
        }
    }

    void UpdateTrialVersionDialog()
    {
        if(EDIALOGPUSHTYPE.ePUSH_OK == UIUtility.GetPushDialogType())
        {
            // On OK, re-highlights the remembered button so navigation resumes from it, then
            // returns to menu selection.
            m_aButtonDataList[(int)m_eSelectedButtonType].m_cButton.Select();
            m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
        }
    }

    /// <summary>
    /// On the first pass in this state, the shop unlock check decides whether the added-content
    /// notice is needed. If nothing calls for it, the state moves on to menu selection at once;
    /// otherwise an OK dialog opens. Later passes return to the menu only when OK was pushed and
    /// the dialog part also reports closed.
    /// </summary>
    void UpdateAddContentsNotifyDialog()
    {
        if (!m_eUpdateState.GetSequenceInit())
        {
            // 追加コンテンツ解放しているかを判定してブレンド演出を表示.
            bool bAddContentsEffect = GameParamUtil.UpdateShopContentsUnlockFlag();

            // 演出表示が必要ではないなら終了.
            if(!bAddContentsEffect)
            {
                // ダイアログ表示はなし.
                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
            }
            else
            {
                // ダイアログ表示.
                string strTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_ADD_CONTENT_NOTIFY_TITLE);
                string strInfo = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_ADD_CONTENT_NOTIFY_INFO);
                UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, false);
            }

            // Marks the one-time setup as done so the dialog is not opened again on the next
            // frame.
            m_eUpdateState.SetSequenceInit(true);
        }

        if (EDIALOGPUSHTYPE.ePUSH_OK == UIUtility.GetPushDialogType()
            && UIUtility.IsClosed(UI.EUI_PARTS_ID.eID_DIALOG))
        {
            m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
        }
    }

    /// <summary>
    /// Opens the yes/no exit confirmation with the default yes and no labels. Because this method
    /// sets the state to menu selection, callers must set eGAME_EXIT_DIALOG after calling it. In
    /// the reverse order, UpdateGameExitDialog would never run for this dialog.
    /// </summary>
    void OpenGameExitDialog()
    {
        string strTitle = GameTextManager.GetText(GameText.EGAMEID.eHOME_TOP_END_DIALOG_TITLE);
        string strInfo = GameTextManager.GetText(GameText.EGAMEID.eHOME_TOP_END_DIALOG_TEXT);
        UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strInfo, true);

        UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_YESNO,
            GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_YES),
            GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_NO));

        m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
    }

    /// <summary>
    /// Acts only after the dialog part has closed. Until then, a pushed answer is simply read again
    /// each frame.
    /// </summary>
    void UpdateGameExitDialog()
    {
        // はい.
        if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_YES)
        {
            if(UIUtility.IsClosed(UI.EUI_PARTS_ID.eID_DIALOG))
            {
                // Application.Quit does nothing in the Unity editor. In that case, the lines below
                // leave the menu usable again with the last button highlighted.
                Application.Quit();

                m_aButtonDataList[(int)m_eSelectedButtonType].m_cButton.Select();
                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
            }
        }
        // いいえ.
        else if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_NO)
        {
            if(UIUtility.IsClosed(UI.EUI_PARTS_ID.eID_DIALOG))
            {
                m_aButtonDataList[(int)m_eSelectedButtonType].m_cButton.Select();
                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
            }
        }
        
    }

    void UpdateMenuSelect()
    {
        // 特殊機能(キーボード操作のダイアログを開く)
        // ゲーム遷移中には開かないように.
        if (!SceneHome.IsChengeState()
            && ScrapDollInputManager.GetGamePadOperatorIdListIndex(GamepadInput.GamePad.Index.Min) == GamepadInput.GamePad.Index.Five
            && !ScrapDollInputManager.IsShowKeyboardDialog())
        {
            // Runs before the highlight and input handling. The keyboard notice opens only when no
            // scene change is under way, the first operator slot maps to pad index Five, and
            // ScrapDollInputManager has not yet recorded the notice as shown.
            // SetShowKeyboardDialog then records it.
            m_cKeyboardDialog.SetActive(true);
            ScrapDollInputManager.SetShowKeyboardDialog();
            m_eUpdateState.ChangeSequence(EUPDATE_STATE.eKEYBOARD_DIALOG);
        }

        // 選択ボタンの切り替え.
        {
            // The currently selected UI object drives the highlight. When nothing is selected, the
            // images are left as they are.
            GameObject cSelectButton    = UIUtility.GetSelectedGameObject();
            if (cSelectButton != null)
            {
                for (int i = 0; i < m_aButtonDataList.Length; ++i)
                {
                    if(m_aButtonDataList[i].m_cButton.gameObject.GetInstanceID() == cSelectButton.GetInstanceID())
                    {
                        // Work is done only when the highlight moves to a new button: its images
                        // flip, the topic text changes, the topic loop restarts and the button's
                        // own animation plays. For example, moving from Mission (0) to Rush (2)
                        // shows SELECT_BUTTON_TOPICS[2] and plays uianim_home_modesel_btn_scrush.
                        if (m_eSelectedButtonType != (EBUTTON_TYPE)i)
                        {
                            m_aButtonDataList[i].m_cActive.SetActive(true);
                            m_aButtonDataList[i].m_cDeactive.SetActive(false);

                            m_eSelectedButtonType = (EBUTTON_TYPE)i;
                            m_cSelectButtonTopicText.text = GameTextManager.GetText(SELECT_BUTTON_TOPICS[i]);

                            // トピックのアニメーションを固定.
                            StopAnimation(ref m_nTopicAnimHandle);
                            m_nTopicAnimHandle  = PlayAnimation("uianim_home_top_select_button_topic_lp");
                            m_nButtonAnimHandle = PlayAnimation(BUTTON_ANIM_NAMES[i]);
                        }

                    }
                    else
                    {
                        // Every button that is not selected is set back to its inactive image each
                        // frame, which also clears the previous highlight.
                        m_aButtonDataList[i].m_cActive.SetActive(false);
                        m_aButtonDataList[i].m_cDeactive.SetActive(true);
                    }
                }
            }
        }

        // 決定ボタンの処理.
        for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; (int)eIndex < 5; ++eIndex)
        {
            // Pads from Index.Min are polled while the index cast to int stays below 5. The first
            // pad with a decide or escape press is handled and the loop breaks, so only one press
            // is acted on per frame.
            ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);

            // 決定ボタンを押したかどうか.
            if (ScrapDollInputManager.IsDecide(false))
            {
                // The press was detected with IsDecide(false). The Rush and Local Battle cases
                // then call IsDecide(true) themselves before changing scene.
                switch (m_eSelectedButtonType)
                {
                    // ラッシュモード.
                    case EBUTTON_TYPE.eRUSH:
                        {
                            // 決定ボタンをここで押したことにしておく
                            ScrapDollInputManager.IsDecide(true);

                            GameParam.SetGameMode(GameDefine.EGAME_MODE.eRUSH_MODE);
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE);
                            break;
                        }
                    // ミッションモード.
                    case EBUTTON_TYPE.eMISSION:
                        {
                            // The game mode is set before the saved-data check, so it is already
                            // eMISSION whichever path follows.
                            GameParam.SetGameMode(GameDefine.EGAME_MODE.eMISSION);

                            // ミッションのデータが残っていて、ミッションコンテニュー回数が残っている場合はダイアログを出力.
                            if(GameParam.GetSaveData().m_bExistsMissionBattleData && MissionManager.GetRemainContinueCount() > 0)
                            {
                                // Asking about continuing requires both stored mission battle data
                                // and at least one remaining continue. The question dialog itself
                                // is opened by UpdateMissionExistData, which UpdateUI calls ahead
                                // of its focus check.
                                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMISSION_EXIST_DATA);
                            }
                            // ミッションデータがないはミッションに飛ぶ.
                            else
                            {
                                SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eMISSION);
                            }
                            break;
                        }
                    // 対戦モード.
                    case EBUTTON_TYPE.eLOCAL_BATTLE:
                        {
                            // 決定ボタンをここで押したことにしておく
                            ScrapDollInputManager.IsDecide(true);

                            GameParam.SetGameMode(GameDefine.EGAME_MODE.eLOCAL_BATTLE);
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_MODE);
                            break;
                        }
                    // ショップ.
                    case EBUTTON_TYPE.eSHOP:
                        {
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eSHOP);
                            break;
                        }
                    // チュートリアル.
                    case EBUTTON_TYPE.eTUTORIAL:
                        {
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eTUTORIAL_MENU);
                            break;
                        }
                    // 言語.
                    case EBUTTON_TYPE.eLANGAUGE:
                        {
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eLANGAUGE_MENU);
                            break;
                        }
                    // ヘルプ.
                    case EBUTTON_TYPE.eHELP:
                        {
                            SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eHELP_MENU);
                            break;
                        }
                    // ゲームを終了する.
                    case EBUTTON_TYPE.eEXIT:
                        {
                            OpenGameExitDialog();
                            m_eUpdateState.ChangeSequence(EUPDATE_STATE.eGAME_EXIT_DIALOG);
                            break;
                        }
                }

                // 効果音.
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0.0f);
                // Each handled press plays the enter sound and resets the operator index to
                // Index.Min before leaving the pad loop.
                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
            else if(ScrapDollInputManager.IsEsc())
            {
                // Escape opens the same exit confirmation as the Exit button, without moving the
                // highlight to it.
                OpenGameExitDialog();
                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eGAME_EXIT_DIALOG);
                // 効果音.
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0.0f);
                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
        }
    }

    /// <summary>
    ///  Updates the mission exist data.
    /// </summary>
    void UpdateMissionExistData()
    {
        // The first pass in this state opens the yes/no dialog and returns, so the answer is read
        // from the next call on. The yes label offers continuing only when the mission is not
        // cleared and continues remain; otherwise the alternate yes text is used.
        if(!m_eUpdateState.GetSequenceInit())
        {
            string stMessageTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_MISSION_EXIST_DATA_TITLE);
            string stMessageText = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_MISSION_EXIST_DATA_INFO);

            // YesNoダイアログを開く.
            UIUtility.ChancelIDSet(SoundLabel.ESEID.eID_SE_ENTER1);
            UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref stMessageTitle, ref stMessageText, true);

            // ミッションをクリアしていないのであれば、続きからやるかを聞く
            if (MissionManager.IsClearMission() == false && MissionManager.GetRemainContinueCount() > 0)
            {
                UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_YESNO, 
                    GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CONTINUE_YES), 
                    GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_MISSION_EXIST_DATA_NO));
            }
            else
            {
                UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_YESNO, 
                    GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_MISSION_EXIST_DATA_YES), 
                    GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_MISSION_EXIST_DATA_NO));
            }

            m_eUpdateState.SetSequenceInit(true);
            return;
        }

        // Yes goes to battle preparation and No starts the mission scene. Back closes the dialog
        // and restores the menu with the remembered button highlighted. Any other result keeps
        // waiting.
        switch(UIUtility.GetPushDialogType())
        {
            case EDIALOGPUSHTYPE.ePUSH_YES:
                SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE);
                break;
            case EDIALOGPUSHTYPE.ePUSH_NO:
                SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eMISSION);
                break;
            case EDIALOGPUSHTYPE.ePUSH_BACK:
                UIUtility.CloseDialog();

                m_aButtonDataList[(int)m_eSelectedButtonType].m_cButton.Select();
                m_eUpdateState.ChangeSequence(EUPDATE_STATE.eMENU_SELECT);
                break;
        }
    }

    /// <summary>
    /// Takes focus before setting up the highlight, so the focus check in UpdateUI passes from the
    /// first frame on.
    /// </summary>
    protected override void Open()
    {
        SetActive(true);

        UIScreenManager.ChangeFocusParts(GetPartsID());

        // アクティブ切り替え.
        m_cTrialVersionPlayCountActiveText.enabled = false;
        m_cTrialVersionPlayCountDeactiveText.enabled = false;

        // デフォルトの選択肢.
        {
            // Applies the remembered m_eSelectedButtonType: that button is selected and shows its
            // active image and topic text, while the other seven show their inactive image.
            for (int i = 0; i < m_aButtonDataList.Length; ++i)
            {
                if((int)m_eSelectedButtonType == i)
                {
                    m_aButtonDataList[i].m_cButton.Select();
                    m_aButtonDataList[i].m_cActive.SetActive(true);
                    m_aButtonDataList[i].m_cDeactive.SetActive(false);
                    m_cSelectButtonTopicText.text = GameTextManager.GetText(SELECT_BUTTON_TOPICS[i]);
                }
                else
                {
                    m_aButtonDataList[i].m_cActive.SetActive(false);
                    m_aButtonDataList[i].m_cDeactive.SetActive(true);
                }
            }
        }

        // ジャンク点表示更新.
        m_cJunkPointValue.text = GameParam.GetSaveData().m_nJunkPoint.ToString();

        // ポジションリセット.
        m_cTransform.anchoredPosition = GlobalParam.vZero;

        // Each opening restarts the state machine at the fade wait, so the added-content check
        // runs again every time.
        m_eUpdateState.ChangeSequence(EUPDATE_STATE.eFADE_WAIT);

    }

    /// <summary>
    /// Stops the topic loop started in UpdateOpenUI and hands focus back through UIScreenManager.
    /// </summary>
    protected override void Close()
    {
        // トピックのアニメーションを削除.
        StopAnimation(ref m_nTopicAnimHandle);

        UIScreenManager.BackFocusParts();
    }

    /// <summary>
    /// ボタン情報管理
    /// </summary>
    class ButtonData
    {
        /// <summary>
        /// A button together with the two child image objects that are toggled to mark it as
        /// highlighted or not.
        /// </summary>
        public Button m_cButton;
        public GameObject m_cActive;
        public GameObject m_cDeactive;
    }
}
