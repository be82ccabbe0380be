/*
 * Runs a language picker with four buttons, each tied to one SystemLanguage. Open places the
 * cursor on the button for the current language and takes focus. Each update then follows the
 * button the event system has selected and swaps its highlight images. A decide press on a
 * language other than the saved one switches to a dialog state, and confirming that dialog writes
 * the language into save data, saves and goes back a scene. Cancel goes back without changing
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeLangaugeMenu : UIPartsBase
{
    /// <summary>
    /// eSELECT runs only while this part has focus; eDIALOG runs on every update until the OK
    /// press, and only the next Open sets the state back to eSELECT.
    /// </summary>
    private enum EUPDATE_STATE
    {
        eSELECT,
        eDIALOG,
    }

    /// <summary>
    /// Cached references for one child button: its Selectable, the Active and Deactive image
    /// objects that show the cursor, the Selected image that marks the chosen language, and the
    /// language the button stands for.
    /// </summary>
    private class MenuButton
    {
        public GameObject m_cGameObject;
        public Transform m_cTrans;
        public Selectable m_cButton;
        public GameObject m_cActive;
        public GameObject m_cDeactive;
        public GameObject m_cSelected;
        public SystemLanguage m_eLangauge;
    }

    [SerializeField]
    private Transform m_cMenuTrans;

    /// <summary>
    /// Index into both m_aMenuButtons and LANGAUGE_BUTTON_LIST for the button under the cursor;
    /// UpdateDialog later saves the language at this index.
    /// </summary>
    private int m_nSelectedIndex = 0;

    /// <summary>
    /// Start reads LANGAUGE_BUTTON_LIST with the same index, so this length of 4 must not exceed
    /// that list's length.
    /// </summary>
    private MenuButton[] m_aMenuButtons = new MenuButton[4];

    private UtilSequence<EUPDATE_STATE> m_eUpdateState = new UtilSequence<EUPDATE_STATE>();

    /// <summary>
    /// Entry i is the language of child Button_0i, so this order decides which button shows which
    /// language.
    /// </summary>
    public static readonly SystemLanguage[] LANGAUGE_BUTTON_LIST = new SystemLanguage[]
    {
        SystemLanguage.Japanese,
        SystemLanguage.English,
        SystemLanguage.ChineseSimplified,
        SystemLanguage.ChineseTraditional,
    };

    // Start is called before the first frame update
    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eHOME_LANGAUGE_MENU, true);

        // Child names use two digits, so i = 0 looks up Button_00 and i = 3 looks up Button_03;
        // each child needs Image_Active, Image_Deactive and Image_Selected under it.
        for (int i = 0; i < m_aMenuButtons.Length; ++i)
        {
            MenuButton cMenuButton = new MenuButton();

            cMenuButton.m_cTrans = UIUtility.GetComponent<Transform>(m_cMenuTrans, "Button_" + i.ToString("00"));
            cMenuButton.m_cGameObject = cMenuButton.m_cTrans.gameObject;
            cMenuButton.m_cButton = UIUtility.GetComponent<Selectable>(cMenuButton.m_cTrans, null);
            cMenuButton.m_cActive = UIUtility.GetComponent<Image>(cMenuButton.m_cTrans, "Image_Active").gameObject;
            cMenuButton.m_cDeactive = UIUtility.GetComponent<Image>(cMenuButton.m_cTrans, "Image_Deactive").gameObject;
            cMenuButton.m_cSelected = UIUtility.GetComponent<Image>(cMenuButton.m_cTrans, "Image_Selected").gameObject;
            cMenuButton.m_eLangauge = LANGAUGE_BUTTON_LIST[i];

            m_aMenuButtons[i] = cMenuButton;
        }

        // The part stays hidden until Open shows it.
        SetActive(false);
    }

    protected override void UpdateUI()
    {
        // This runs before the focus test, so the dialog state is polled even while another part
        // holds focus.
        if (this.m_eUpdateState.GetSequence() == EUPDATE_STATE.eDIALOG)
        {
            UpdateDialog();
            return;
        }

        if (UIScreenManager.GetFocusParts() != GetPartsID())
        {
            return;
        }

        switch (this.m_eUpdateState.GetSequence())
        {
            case EUPDATE_STATE.eSELECT:
                {
                    UpdateSelect();
                }
                break;

        }
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            SetActive(false);
        }
    }

    /// <summary>
    /// Reads the event system's current selection rather than direction input, so moving between
    /// buttons is left to the Selectable components.
    /// </summary>
    private void UpdateSelect()
    {
        GameObject cSelectGameObject = UIUtility.GetSelectedGameObject();
        if (cSelectGameObject == null)
        {
            return;
        }

        int nInstanceID = cSelectGameObject.GetInstanceID();

        // Only buttons whose images are out of date get toggled. m_nSelectedIndex changes only
        // when the selected button's Active image was hidden, that is, when the cursor has just
        // arrived on it.
        for (int i = 0; i < m_aMenuButtons.Length;++i)
        {
            int nID = m_aMenuButtons[i].m_cGameObject.GetInstanceID();

            if (nID == nInstanceID)
            {
                if (m_aMenuButtons[i].m_cActive.activeInHierarchy == false)
                {
                    m_aMenuButtons[i].m_cActive.SetActive(true);
                    m_aMenuButtons[i].m_cDeactive.SetActive(false);
                    this.m_nSelectedIndex = i;
                }
            }
            else
            {
                if (m_aMenuButtons[i].m_cActive.activeInHierarchy == true)
                {
                    m_aMenuButtons[i].m_cActive.SetActive(false);
                    m_aMenuButtons[i].m_cDeactive.SetActive(true);
                }
            }
        }

        // Polls every pad index from Min while its integer value is below 5, setting each one as
        // the operator before its input is read.
        for (GamepadInput.GamePad.Index ePadIndex = GamepadInput.GamePad.Index.Min; (int)ePadIndex < 5; ++ePadIndex)
        {
            //---------------------
            // 操作者設定
            //
            ScrapDollInputManager.SetGamePadOperatorIndex(ePadIndex);

            if (ScrapDollInputManager.IsDecide(false))
            {
                // A decide press on the language already in save data does nothing, so the dialog
                // opens only for a real change; for example, with English saved and the cursor on
                // Japanese at index 0, the state moves to eDIALOG.
                if(GameParam.GetSaveData().m_nLangauge != (int)m_aMenuButtons[m_nSelectedIndex].m_eLangauge)
                {
                    m_eUpdateState.ChangeSequence(EUPDATE_STATE.eDIALOG);
                    SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
                }
            }
            else if (ScrapDollInputManager.IsCancel())
            {
                SceneHome.BackScene();
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
            }

        }
    }

    /// <summary>
    /// The sequence's init flag makes the OK dialog open only once per entry into this state, and
    /// the OK press is then checked on every update.
    /// </summary>
    private void UpdateDialog()
    {
        if (m_eUpdateState.GetSequenceInit() == false)
        {
            string sTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_LANGAUGE_SETTING_TITLE);
            string sInfo = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_LANGAUGE_SETTING_INFO);
            UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref sTitle, ref sInfo);

            m_eUpdateState.SetSequenceInit(true);
        }


        if (UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
        {
            // Moves the Selected marker to the chosen button before leaving.
            for(int i = 0; i < m_aMenuButtons.Length;++i)
            {
                m_aMenuButtons[i].m_cSelected.SetActive(i == this.m_nSelectedIndex);
            }

            // 言語を変更する
            GameParam.GetSaveData().m_nLangauge = (int)m_aMenuButtons[m_nSelectedIndex].m_eLangauge;
            // Writes the language just stored as its integer SystemLanguage value to file, then
            // goes back a scene. The state stays eDIALOG.
            ScrapDollFileSystem.Save();

            SceneHome.BackScene();
        }
    }

    protected override void Open()
    {
        SetActive(true);

        // If GameParam.GetLanguage() is not in the list, m_nSelectedIndex keeps its previous
        // value, which is 0 on the first open.
        for (int i = 0; i < UIHomeLangaugeMenu.LANGAUGE_BUTTON_LIST.Length; ++i)
        {
            if (UIHomeLangaugeMenu.LANGAUGE_BUTTON_LIST[i] == GameParam.GetLanguage())
            {
                this.m_nSelectedIndex = i;
                break;
            }
        }

        for (int i = 0; i < m_aMenuButtons.Length; ++i)
        {
            if (this.m_nSelectedIndex == i)
            {
                // Selecting the button here gives UpdateSelect a starting selection to follow.
                m_aMenuButtons[i].m_cButton.Select();
                m_aMenuButtons[i].m_cSelected.SetActive(true);
                m_aMenuButtons[i].m_cActive.SetActive(true);
                m_aMenuButtons[i].m_cDeactive.SetActive(false);
            }
            else
            {
                m_aMenuButtons[i].m_cActive.SetActive(false);
                m_aMenuButtons[i].m_cDeactive.SetActive(true);
                m_aMenuButtons[i].m_cSelected.SetActive(false);
            }

        }

        // This reset is needed because the confirm path in UpdateDialog never leaves eDIALOG by
        // itself.
        m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);

        UIScreenManager.ChangeFocusParts(GetPartsID());
    }

    protected override void Close()
    {
        UIScreenManager.BackFocusParts();
    }
}
