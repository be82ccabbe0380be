/*
 * Shows a modal dialog with a title, a message, an icon or both, and one to four buttons, then
 * reports which one was chosen. One of the OpenDialog overloads fills the content and picks which
 * buttons show, with their labels and wrap-around up/down navigation. It then sizes the layout,
 * turns pad tokens in the message into icons, attaches a filter and switches input to UI mode.
 * While the dialog has focus, UpdateUI reads pad decide/cancel, syncs the cursor images with the
 * EventSystem selection, and redoes the layout when the screen size changes. ButtonProcess maps
 * the pressed index to m_ePushType, plays a sound and starts closing; callers read the result via
 * GetPushType. Close and UpdateCloseUI put back the focus, input type, sounds and previous
 * selection.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDialog : UIPartsBase
{
    /// <summary>
    /// Content layout of the open dialog, set by each OpenDialog overload so a screen resize reruns
    /// the matching sizer.
    /// </summary>
    private enum EDIALOG_TYPE
    {
        eTEXT,
        eIMAGE,
        eTEXT_AND_IMAGE,
    }

    /// <summary>
    /// Letters recognised after '{' in the message. The index of a match picks the icon in
    /// m_aPadIcons, so that array needs at least four entries in the same order.
    /// </summary>
    private readonly string[] PAD_TABLE = new string[] { "X", "B", "Y", "A" };
    /// <summary>
    /// Added to the text rect's top offset when a pad icon is placed.
    /// </summary>
    [SerializeField]
    private float m_fPadIconOffsetY = 10.0f;

    [SerializeField] private RectTransform m_cDialogRoot;
    [SerializeField] private AdjustSizeTransText m_cAdjstSizeTransText;
    [SerializeField] private AdjustSizeTransImage m_cAdjstSizeTransImage;
    [SerializeField] private AdjustSizeTransImageAndText m_cAdjstSizeTransImageAndText;

    [SerializeField] private RectTransform m_cDialogButtonRoot;
    [SerializeField] private Image[] m_aPadIcons;
    /// <summary>
    /// Always four slots, filled by DialogInit; each dialog type uses the first one to four.
    /// </summary>
    private UIDialogButtonData[] m_cButtonDataList = new UIDialogButtonData[4];
    private Text m_cInfoText;
    private Text m_cTitleText;
    private Image m_cInfoImage;
    private EDIALOGTYPE m_eCurrentType = EDIALOGTYPE.eDIALOG_NONE;
    /// <summary>
    /// Dialog result. Open resets it to ePUSH_ERROR, meaning no choice yet, and ButtonProcess or a
    /// cancel input overwrites it.
    /// </summary>
    private EDIALOGPUSHTYPE m_ePushType;
    /// <summary>
    /// Highlighted button as found by UpdateCursor; a pad decide acts on this index.
    /// </summary>
    private int m_nSelectedIndex = 0;

    /// <summary>
    /// Selection from before opening, restored when the close completes.
    /// </summary>
    private GameObject m_cPrevSelectedObject;
    /// <summary>
    /// -1 until OpenDialog attaches a filter; UpdateCloseUI detaches by this handle.
    /// </summary>
    private int m_nFilterHandle = -1;
    /// <summary>
    /// Per-dialog sound overrides set via SetDecideID/SetCancelID; Close puts these defaults back.
    /// </summary>
    private SoundLabel.ESEID m_eDecideID = SoundLabel.ESEID.eID_SE_ENTER1;
    private SoundLabel.ESEID m_eCancelID = SoundLabel.ESEID.eID_SE_CANCEL;
    /// <summary>
    /// Screen size the layout was last built for, compared each frame to detect a resize.
    /// </summary>
    private int m_nPrevScreenWidth;
    private int m_nPrevScreenHeight;
    private EDIALOG_TYPE m_eDialogType;
    /// <summary>
    /// Input type that was active before opening, restored in Close.
    /// </summary>
    private EINPUT_TYPE m_ePrevInputType = EINPUT_TYPE.eACTION;

    // Use this for initialization
    void Start()
    {
        // Registers as the dialog part, caches its child widgets, then stays hidden until an
        // OpenDialog call.
        RegisterUI(UI.EUI_PARTS_ID.eID_DIALOG);
        DialogInit();
        SetActive(false);

        m_eDecideID = SoundLabel.ESEID.eID_SE_ENTER1;
        m_eCancelID = SoundLabel.ESEID.eID_SE_CANCEL;
    }

    /// <summary>
    /// Finds widgets by child name: for i = 2 the button is "Button_02", since i is formatted with
    /// two digits. Each button needs Text, Image_Cursor and Image_Cursor_Active children.
    /// </summary>
    private void DialogInit()
    {
        Transform cBgTrans = UIUtility.GetComponent<Transform>(m_cDialogRoot, "Image_BG");
        for (int i = 0; i < m_cButtonDataList.Length; i++)
        {
            UIDialogButtonData cButtonData = new UIDialogButtonData();

            // インスペクタで設定した0～3のボタンを取得する
            cButtonData.m_cTrans = UIUtility.GetComponent<RectTransform>(m_cDialogButtonRoot, "Button_" + i.ToString("00"));
            cButtonData.m_cButton = UIUtility.GetComponent<Button>(cButtonData.m_cTrans);
            cButtonData.m_cButtonText = UIUtility.GetComponent<Text>(cButtonData.m_cTrans, "Text");
            cButtonData.m_cCursorDeactive = UIUtility.GetComponent<Image>(cButtonData.m_cTrans, "Image_Cursor");
            cButtonData.m_cCursorActive = UIUtility.GetComponent<Image>(cButtonData.m_cTrans, "Image_Cursor_Active");
            m_cButtonDataList[i] = cButtonData;
        }

        m_cInfoText = UIUtility.GetComponent<Text>(m_cDialogRoot, "Text_Info");
        m_cTitleText = UIUtility.GetComponent<Text>(m_cDialogRoot, "Text_Title");
        m_cInfoImage = UIUtility.GetComponent<Image>(m_cDialogRoot, "Image_Info");
    }

    /// <summary>
    /// Does nothing unless this part holds UI focus. Decide acts on m_nSelectedIndex from the
    /// previous frame, because UpdateCursor runs after the input check.
    /// </summary>
    override protected void UpdateUI()
    {
        // アクティブなUIのみ
        if (UIScreenManager.GetFocusParts() != GetPartsID()) { return; }

        // Switches the operator index to each pad 0 to 3 in turn. The first pad showing decide or
        // cancel wins, and the operator is set back to the first pad. Cancel only records
        // ePUSH_BACK here; no close is started.
        for (GamepadInput.GamePad.Index padID = GamepadInput.GamePad.Index.Min; (int)padID < 4; ++padID)
        {
            ScrapDollInputManager.SetGamePadOperatorIndex(padID);
            if (ScrapDollInputManager.IsDecide())
            {
                ButtonProcess(m_eCurrentType, m_nSelectedIndex);
                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
            else if (ScrapDollInputManager.IsCancel())
            {
                m_ePushType = EDIALOGPUSHTYPE.ePUSH_BACK;
                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
        }

        UpdateCursor();

        // On a resize, layout is redone for the recorded content type. This uses the text
        // currently shown, not the original message.
        if (m_nPrevScreenWidth != Screen.width || m_nPrevScreenHeight != Screen.height)
        {
            m_nPrevScreenWidth = Screen.width;
            m_nPrevScreenHeight = Screen.height;
            var strText = m_cInfoText.text;

            switch ( m_eDialogType ){
                case EDIALOG_TYPE.eTEXT:
                    m_cAdjstSizeTransText.UpdateSize();
                    SetupPadIcon(ref strText);
                    m_cAdjstSizeTransText.UpdateSize();
                    UpdateAdjustButtonLayoutHeight(m_eCurrentType);
                    break;
                case EDIALOG_TYPE.eIMAGE:
                    m_cAdjstSizeTransImage.UpdateSize();
                    UpdateAdjustButtonLayoutHeight(m_eCurrentType);
                    break;
                case EDIALOG_TYPE.eTEXT_AND_IMAGE:
                    m_cAdjstSizeTransImageAndText.UpdateSize();
                    UpdateAdjustButtonLayoutHeight(m_eCurrentType);
                    SetupPadIcon(ref strText);
                    m_cAdjstSizeTransImageAndText.UpdateSize();
                    break;
            }
        }
    }

    /// <summary>
    /// Matches the EventSystem's selected object to a button by instance ID. The match gets the
    /// active cursor and becomes m_nSelectedIndex; the other buttons get the inactive cursor. With
    /// no EventSystem or no selection, nothing changes.
    /// </summary>
    void UpdateCursor()
    {
        EventSystem cEventSystem = EventSystem.current;

        if (cEventSystem != null)
        {
            GameObject cGameObject = cEventSystem.currentSelectedGameObject;
            if (cGameObject != null)
            {
                for (int i = 0; i < m_cButtonDataList.Length; i++)
                {
                    // どれのボタンが現在選択状態なのか
                    if (m_cButtonDataList[i].m_cTrans.gameObject.GetInstanceID() == cGameObject.GetInstanceID())
                    {
                        m_nSelectedIndex = i;
                        SetCursorEnable(i, true);
                    }
                    else
                    {
                        SetCursorEnable(i, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Exactly one of the two cursor images is enabled per button.
    /// </summary>
    void SetCursorEnable(int nIndex, bool bEnable)
    {
        if (bEnable == true)
        {
            m_cButtonDataList[nIndex].m_cCursorDeactive.enabled = false;
            m_cButtonDataList[nIndex].m_cCursorActive.enabled = true;
        }
        else
        {
            m_cButtonDataList[nIndex].m_cCursorDeactive.enabled = true;
            m_cButtonDataList[nIndex].m_cCursorActive.enabled = false;
        }
    }

    /// <summary>
    /// Once the close has happened (bChange), releases the filter by handle and restores the
    /// selection saved in Open.
    /// </summary>
    override protected void UpdateCloseUI(bool bChange)
    {
        if (bChange == true)
        {
            UIUtility.DetachFilterParent(ref m_nFilterHandle);
            // 前回のオブジェクトに戻す
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(m_cPrevSelectedObject);
                m_cPrevSelectedObject = null;
            }
        }
    }

    /// <summary>
    /// Handles a click only while no result is recorded yet, so further clicks after a choice are
    /// ignored.
    /// </summary>
    override protected void OnButtonClickSelect(ref UIButtonEventData cEventData, UI.EUI_BUTTON_TYPE eType, int nIndex)
    {
        if (m_ePushType != EDIALOGPUSHTYPE.ePUSH_ERROR)
        {
            return;
        }
        ButtonProcess(m_eCurrentType, nIndex);
    }

    /// <summary>
	/// ダイアログのボタン処理
	/// </summary>
	/// <param name="type">ダイアログ種別</param>
	/// <param name="nNum">押されたボタン</param>
	private void ButtonProcess(EDIALOGTYPE type, int nNum)
    {
        // 決定音か選択音か
        switch (type)
        {
            // NONE and unknown types record ePUSH_ERROR with no sound; the close below still
            // starts.
            case EDIALOGTYPE.eDIALOG_NONE:
                m_ePushType = EDIALOGPUSHTYPE.ePUSH_ERROR;
                break;

            case EDIALOGTYPE.eDIALOG_OK:
                m_ePushType = EDIALOGPUSHTYPE.ePUSH_OK;
                SoundManager.PlaySE(m_eDecideID);
                break;

            // Index 0 is YES and any other is NO; NO plays the cancel sound, YES the decide sound.
            case EDIALOGTYPE.eDIALOG_YESNO:
                m_ePushType = (nNum == 0) ? EDIALOGPUSHTYPE.ePUSH_YES : EDIALOGPUSHTYPE.ePUSH_NO;
                if (m_ePushType == EDIALOGPUSHTYPE.ePUSH_NO)
                {
                    SoundManager.PlaySE(m_eCancelID);
                }
                else
                {
                    SoundManager.PlaySE(m_eDecideID);
                }
                break;

            // Index 0 gives ePUSH_01 and 1 gives ePUSH_02; any other index, e.g. 2, gives
            // ePUSH_03.
            case EDIALOGTYPE.eDIALOG_OTHER_01:
                if (nNum == 0)
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_01;
                    SoundManager.PlaySE(m_eDecideID);
                }
                else if (nNum == 1)
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_02;
                    SoundManager.PlaySE(m_eDecideID);
                }
                else
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_03;
                    SoundManager.PlaySE(m_eDecideID);
                }
                break;

            // Indices 0 to 2 map to ePUSH_01..03; anything else maps to ePUSH_04.
            case EDIALOGTYPE.eDIALOG_OTHER_02:
                if (nNum == 0)
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_01;
                    SoundManager.PlaySE(m_eDecideID);
                }
                else if (nNum == 1)
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_02;
                    SoundManager.PlaySE(m_eDecideID);
                }
                else if (nNum == 2)
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_03;
                    SoundManager.PlaySE(m_eDecideID);
                }
                else
                {
                    m_ePushType = EDIALOGPUSHTYPE.ePUSH_04;
                    SoundManager.PlaySE(m_eDecideID);
                }
                break;
            default:
                m_ePushType = EDIALOGPUSHTYPE.ePUSH_ERROR;
                break;
        }

        // Closing starts for every result, including ePUSH_ERROR.
        StartCloseUI();
    }

    /// <summary>
    /// 使用するボタンを変更
    /// </summary>
    /// <param name="eType"></param>
    private void ButtonSetting(EDIALOGTYPE eType)
    {
        // ボタンのアクティブをリセット
        for (int i = 0; i < m_cButtonDataList.Length; i++)
        {
            // All four buttons are hidden first, so buttons from a larger previous dialog don't
            // stay visible.
            m_cButtonDataList[i].m_cButton.gameObject.SetActive(false);
        }

        switch (eType)
        {
            case EDIALOGTYPE.eDIALOG_NONE:
                {
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OK:
                {
                    // Every type that shows buttons selects button 0 first; NONE shows none.
                    m_cButtonDataList[0].m_cButton.Select();
                    m_cButtonDataList[0].m_cButton.gameObject.SetActive(true);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_YESNO:
                {
                    m_cButtonDataList[0].m_cButton.Select();
                    m_cButtonDataList[0].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[1].m_cButton.gameObject.SetActive(true);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_01:
                {
                    m_cButtonDataList[0].m_cButton.Select();
                    m_cButtonDataList[0].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[1].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[2].m_cButton.gameObject.SetActive(true);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_02:
                {
                    m_cButtonDataList[0].m_cButton.Select();
                    m_cButtonDataList[0].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[1].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[2].m_cButton.gameObject.SetActive(true);
                    m_cButtonDataList[3].m_cButton.gameObject.SetActive(true);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// ボタンの文字列設定を行う
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="aParams"></param>
    public void ButtonTextSetting(EDIALOGTYPE eType, params string[] aParams)
    {
        // aParams needs one entry per shown button (OK 1, YESNO 2, OTHER_01 3, OTHER_02 4); fewer
        // throws IndexOutOfRangeException. OpenDialog writes default labels, so call this after
        // opening to keep custom ones.
        switch (eType)
        {
            case EDIALOGTYPE.eDIALOG_NONE:
                {
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OK:
                {
                    m_cButtonDataList[0].m_cButtonText.text = aParams[0];
                    break;
                }
            case EDIALOGTYPE.eDIALOG_YESNO:
                {
                    m_cButtonDataList[0].m_cButtonText.text = aParams[0];
                    m_cButtonDataList[1].m_cButtonText.text = aParams[1];
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_01:
                {
                    m_cButtonDataList[0].m_cButtonText.text = aParams[0];
                    m_cButtonDataList[1].m_cButtonText.text = aParams[1];
                    m_cButtonDataList[2].m_cButtonText.text = aParams[2];
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_02:
                {
                    m_cButtonDataList[0].m_cButtonText.text = aParams[0];
                    m_cButtonDataList[1].m_cButtonText.text = aParams[1];
                    m_cButtonDataList[2].m_cButtonText.text = aParams[2];
                    m_cButtonDataList[3].m_cButtonText.text = aParams[3];
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// デフォルトの文字を設定する
    /// </summary>
    /// <param name="eType"></param>
    private void ButtonDefaultTextSetting(EDIALOGTYPE eType)
    {
        // Fills the shown buttons with default labels from GameTextManager; OTHER_02 extends
        // OTHER_01 with a fourth.
        switch (eType)
        {
            case EDIALOGTYPE.eDIALOG_NONE:
                {
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OK:
                {
                    m_cButtonDataList[0].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_OK);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_YESNO:
                {
                    m_cButtonDataList[0].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_YES);
                    m_cButtonDataList[1].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_NO);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_01:
                {
                    m_cButtonDataList[0].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_01);
                    m_cButtonDataList[1].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_02);
                    m_cButtonDataList[2].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_03);
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_02:
                {
                    m_cButtonDataList[0].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_01);
                    m_cButtonDataList[1].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_02);
                    m_cButtonDataList[2].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_03);
                    m_cButtonDataList[3].m_cButtonText.text = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_DEFUALT_04);
                    break;
                }
            default:
                break;
        }
    }


    /// <summary>
    /// 手動でナビゲーションの設定をする
    /// </summary>
    /// <param name="eType"></param>
    private void UpdateButtonNavigationSettings(EDIALOGTYPE eType)
    {
        // 最大値で配列をつくる
        Navigation[] cNavigations = new Navigation[m_cButtonDataList.Length];

        // Explicit mode with no targets stops all movement. OK, NONE and hidden buttons keep this.
        for (int i = 0; i < cNavigations.Length; i++)
        {
            cNavigations[i] = new Navigation();
            cNavigations[i].mode = Navigation.Mode.Explicit;
        }

        // ナビゲーションの設定をする(上下移動のみ、守備入力ではないので、右左の設定は不要)
        switch (eType)
        {
            // Up and down wrap around: down from the last button goes to 0, and up from 0 goes to
            // the last.
            case EDIALOGTYPE.eDIALOG_YESNO:
                {
                    cNavigations[0].selectOnDown = m_cButtonDataList[1].m_cButton;
                    cNavigations[0].selectOnUp = m_cButtonDataList[1].m_cButton;
                    cNavigations[1].selectOnDown = m_cButtonDataList[0].m_cButton;
                    cNavigations[1].selectOnUp = m_cButtonDataList[0].m_cButton;
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_01:
                {
                    cNavigations[0].selectOnDown = m_cButtonDataList[1].m_cButton;
                    cNavigations[1].selectOnDown = m_cButtonDataList[2].m_cButton;
                    cNavigations[2].selectOnDown = m_cButtonDataList[0].m_cButton;

                    cNavigations[0].selectOnUp = m_cButtonDataList[2].m_cButton;
                    cNavigations[1].selectOnUp = m_cButtonDataList[0].m_cButton;
                    cNavigations[2].selectOnUp = m_cButtonDataList[1].m_cButton;
                    break;
                }
            case EDIALOGTYPE.eDIALOG_OTHER_02:
                {
                    cNavigations[0].selectOnDown = m_cButtonDataList[1].m_cButton;
                    cNavigations[1].selectOnDown = m_cButtonDataList[2].m_cButton;
                    cNavigations[2].selectOnDown = m_cButtonDataList[3].m_cButton;
                    cNavigations[3].selectOnDown = m_cButtonDataList[0].m_cButton;

                    cNavigations[0].selectOnUp = m_cButtonDataList[3].m_cButton;
                    cNavigations[1].selectOnUp = m_cButtonDataList[0].m_cButton;
                    cNavigations[2].selectOnUp = m_cButtonDataList[1].m_cButton;
                    cNavigations[3].selectOnUp = m_cButtonDataList[2].m_cButton;
                    break;
                }
            default:
                break;
        }

        // Written to all four buttons, so hidden ones also lose any earlier targets.
        for (int i = 0; i < m_cButtonDataList.Length; i++)
        {
            m_cButtonDataList[i].m_cButton.navigation = cNavigations[i];
        }
    }

    /// <summary>
    /// 指定したボタンの数によってレイアウトを上下へ移動する
    /// </summary>
    /// <param name="eType"></param>
    private void UpdateAdjustButtonLayoutHeight(EDIALOGTYPE eType)
    {
        // ボタンの間のスペースを１０ピクセルと決めているので、１０足している。
        float fDeltaPos = m_cButtonDataList[0].m_cTrans.sizeDelta.y + 10f;
        // Grows the dialog by one step per button beyond the first. With 60-high buttons, a step
        // is 70, so YESNO adds 70 and OTHER_02 adds 210. The amount is added to m_cTransform's
        // current height, so every call grows it again.
        int nAddPos = 0;

        switch (eType)
        {
            case EDIALOGTYPE.eDIALOG_OK:
            {
                nAddPos = 0;
                break;
            }
            case EDIALOGTYPE.eDIALOG_YESNO:
            {
                nAddPos = 1;
                break;
            }
            case EDIALOGTYPE.eDIALOG_OTHER_01:
            {
                nAddPos = 2;
                break;
            }
            case EDIALOGTYPE.eDIALOG_OTHER_02:
            {
                nAddPos = 3;
                break;
            }
            default:
                break;
        }

        m_cTransform.sizeDelta += new Vector2(0, fDeltaPos * nAddPos);
    }


    public void SetTextAnchor(EDIALOG_ANCHOR_TYPE eType)
    {
        // Unknown values fall back to MiddleLeft. Applies to all four button labels; OpenDialog
        // forces centre, so another alignment must be set after opening.
        TextAnchor eAnchor = TextAnchor.MiddleLeft;

        switch (eType)
        {
            case EDIALOG_ANCHOR_TYPE.eLEFT:
            {
                eAnchor = TextAnchor.MiddleLeft;
                break;
            }
            case EDIALOG_ANCHOR_TYPE.eCENTER:
            {
                eAnchor = TextAnchor.MiddleCenter;
                break;
            }
            case EDIALOG_ANCHOR_TYPE.eRIGHT:
            {
                eAnchor = TextAnchor.MiddleRight;
                break;
            }
            default:
                break;
        }

        for (int i = 0; i < m_cButtonDataList.Length; i++)
        {
            m_cButtonDataList[i].m_cButtonText.alignment = eAnchor;
        }
    }

    /// <summary>
    /// Text-only overload: shows the message and hides the icon image.
    /// </summary>
    public void OpenDialog(EDIALOGTYPE eType, ref string strTitle, ref string strText, bool bFilter = false)
    {
        // NONE returns before anything opens.
        if (eType == EDIALOGTYPE.eDIALOG_NONE)
        {
            return;
        }

        StartOpenUI();

        m_eCurrentType = eType;
        m_cInfoText.enabled = true;
        m_cInfoImage.enabled = false;

        m_cTitleText.text = strTitle;
        m_cInfoText.text = strText;
        ButtonSetting(eType);
        ButtonDefaultTextSetting(eType);
        UpdateButtonNavigationSettings(eType);

        SetTextAnchor( EDIALOG_ANCHOR_TYPE.eCENTER );
        // The sizer runs before pad icons are placed, because placement reads the text rect's
        // offsets and preferred width. It runs again after, because the text was rewritten.
        m_cAdjstSizeTransText.UpdateSize();
        SetupPadIcon(ref strText);
        m_cAdjstSizeTransText.UpdateSize();
        UpdateAdjustButtonLayoutHeight(eType);
        // The handle is kept for UpdateCloseUI; this passes the negation of bFilter. The input
        // type is saved before switching to UI so Close can restore it.
        m_nFilterHandle = UIUtility.AttachFilterParent(transform, !bFilter);
        m_ePrevInputType = ScrapDollInputManager.GetInputType();
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
        // Set last so UpdateUI's resize path uses the text sizer.
        m_eDialogType = EDIALOG_TYPE.eTEXT;
    }

    /// <summary>
    /// Text-and-icon overload using the combined sizer. Here the button height adjustment runs
    /// between the two sizer passes.
    /// </summary>
    public void OpenDialog(EDIALOGTYPE eType, ref string strTitle, ref string strText, UI.EICON_ID eIconID, bool bFilter = false)
    {
        if (eType == EDIALOGTYPE.eDIALOG_NONE)
        {
            return;
        }

        StartOpenUI();

        m_eCurrentType = eType;
        m_cInfoText.enabled = true;
        m_cInfoImage.enabled = true;
        m_cInfoText.text = strText;
        m_cTitleText.text = strTitle;
        m_cInfoImage.sprite = UIManager.GetIconSprite(eIconID);
        ButtonSetting(eType);
        ButtonDefaultTextSetting(eType);
        UpdateButtonNavigationSettings(eType);

        SetTextAnchor(EDIALOG_ANCHOR_TYPE.eCENTER);
        m_cAdjstSizeTransImageAndText.UpdateSize();
        UpdateAdjustButtonLayoutHeight(eType);
        SetupPadIcon(ref strText);
        m_cAdjstSizeTransImageAndText.UpdateSize();
        m_nFilterHandle = UIUtility.AttachFilterParent(transform, !bFilter);
        m_ePrevInputType = ScrapDollInputManager.GetInputType();
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
        m_eDialogType = EDIALOG_TYPE.eTEXT_AND_IMAGE;
    }

    /// <summary>
    /// Icon-only overload: the message is hidden and no pad tokens are parsed.
    /// </summary>
    public void OpenDialog(EDIALOGTYPE eType, ref string strTitle, UI.EICON_ID eIconID, bool bFilter = false)
    {
        if (eType == EDIALOGTYPE.eDIALOG_NONE)
        {
            return;
        }

        StartOpenUI();

        m_eCurrentType = eType;
        m_cInfoText.enabled = false;
        m_cInfoImage.enabled = true;
        m_cInfoImage.sprite = UIManager.GetIconSprite(eIconID);
        m_cTitleText.text = strTitle;
        ButtonSetting(eType);
        ButtonDefaultTextSetting(eType);
        UpdateButtonNavigationSettings(eType);

        SetTextAnchor(EDIALOG_ANCHOR_TYPE.eCENTER);
        m_cAdjstSizeTransImage.UpdateSize();
        UpdateAdjustButtonLayoutHeight(eType);
        m_nFilterHandle = UIUtility.AttachFilterParent(transform, !bFilter);
        m_ePrevInputType = ScrapDollInputManager.GetInputType();
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
        m_eDialogType = EDIALOG_TYPE.eIMAGE;
    }

    /// <summary>
    /// UI開始処理
    /// </summary>
    protected override void Open()
    {
        // Hides every pad icon, since SetupPadIcon re-enables only those it uses, and resets all
        // cursors to inactive.
        SetActive(true);

        for ( int i = 0; i < m_aPadIcons.Length; ++i )
        {
            m_aPadIcons[i].enabled = false;
        }

        for (int i = 0; i < m_cButtonDataList.Length; i++)
        {
            m_cButtonDataList[i].m_cCursorActive.enabled = false;
            m_cButtonDataList[i].m_cCursorDeactive.enabled = true;
        }

        // Marks no result yet; OnButtonClickSelect acts only while this holds.
        m_ePushType = EDIALOGPUSHTYPE.ePUSH_ERROR;

        UIScreenManager.ChangeFocusParts(GetPartsID());
        // Taking focus and saving the current selection here pairs with Close and UpdateCloseUI,
        // which undo both.
        m_cPrevSelectedObject = UIUtility.GetSelectedGameObject();

        // Baseline for UpdateUI's resize check, so no relayout happens on the first frame.
        m_nPrevScreenWidth = Screen.width;
        m_nPrevScreenHeight = Screen.height;
    }

    /// <summary>
    /// UI終了処理
    /// </summary>
    protected override void Close()
    {
        // Custom sounds last for one dialog only.
        m_eDecideID = SoundLabel.ESEID.eID_SE_ENTER1;
        m_eCancelID = SoundLabel.ESEID.eID_SE_CANCEL;
        UIScreenManager.BackFocusParts();
        ScrapDollInputManager.ChangeInputType(m_ePrevInputType);
    }

    /// <summary>
    /// Stays ePUSH_ERROR until a button or cancel sets it.
    /// </summary>
    public EDIALOGPUSHTYPE GetPushType()
    {
        return m_ePushType;
    }

    /// <summary>
    /// Rebuilds the displayed text one character at a time from strMessage. A '{' followed by a
    /// PAD_TABLE letter places that icon at the width of the text so far and appends five spaces as
    /// room. Then one more character, the closing brace, is skipped. E.g. "Press {A} now" shows
    /// "Press" plus six spaces then "now", with icon 3 after "Press ". Every '{' must be followed
    /// by a character.
    /// </summary>
    private void SetupPadIcon(ref string strMessage)
    {
        m_cInfoText.text = string.Empty;
        var fPosX = m_cInfoText.rectTransform.offsetMin.x;
        var fPosY = m_cInfoText.rectTransform.offsetMax.y;
        int nIconNum = 0;
        for (int i = 0; i < strMessage.Length; ++i)
        {
            var strChar = strMessage.Substring(i, 1);
            if (strChar == "{")
            {
                ++i;
                strChar = strMessage.Substring(i, 1);
                // If the letter matches nothing, both '{' and the letter are dropped. A letter
                // used twice moves the same icon, so only its last position stays.
                for (int j = 0; j < PAD_TABLE.Length; ++j)
                {
                    if (strChar == PAD_TABLE[j])
                    {
                        // preferredWidth of the text built so far gives the icon's x position.
                        var fPreferredWidth = m_cInfoText.preferredWidth;
                        m_aPadIcons[j].rectTransform.anchoredPosition = new Vector2(fPosX + fPreferredWidth, fPosY + m_fPadIconOffsetY);
                        m_aPadIcons[j].enabled = true;
                        m_cInfoText.text += "     ";
                        ++nIconNum;
                        ++i;
                        break;
                    }
                }
            }
            else
            {
                m_cInfoText.text += strChar;
            }
        }
    }

    /// <summary>
    /// Lasts until Close resets it; must be set before a button is pressed.
    /// </summary>
    public void SetDecideID(SoundLabel.ESEID eID)
    {
        m_eDecideID = eID;
    }

    public void SetCancelID(SoundLabel.ESEID eID)
    {
        m_eCancelID = eID;
    }
}
