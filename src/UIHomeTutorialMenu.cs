/*
 * Runs the tutorial selection menu: seven buttons found by name under m_cMenuTrans, an info text
 * for the highlighted button, and decide or cancel input from the pads. The highlighted index is
 * stored in the global game param, so Open restores it and the decide handler reads it to choose
 * which tutorial scene to start. Input is accepted only while this part holds UI focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeTutorialMenu : UIPartsBase
{
    [SerializeField]
    Transform m_cMenuTrans = null;
    [SerializeField]
    UITextLocalize m_cInfoText = null;

    /// <summary>
    /// One info text per menu button, indexed like m_aMenuButtons. Both must keep seven entries.
    /// </summary>
    readonly GameText.EGAMEID[] TUTORIAL_INFO_TABLE =
    {
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_00,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_01,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_02,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_03,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_04,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_05,
        GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_06,
    };

    class MenuButton
    {
        public GameObject m_cGameObject;
        public Transform m_cTrans;
        public Button m_cButton;
        public GameObject m_cActive;
        public GameObject m_cDeactive;
    }
    MenuButton[] m_aMenuButtons = new MenuButton[7];

    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eHOME_TUTORIAL_MENU, true);

        for (int i = 0; i < m_aMenuButtons.Length; ++i)
        {
            MenuButton cButton = new MenuButton();

            // Children are named Button_00 to Button_06, with i.ToString("00") producing the
            // two-digit suffix.
            cButton.m_cTrans        = UIUtility.GetComponent<Transform>(m_cMenuTrans, "Button_" + i.ToString("00"));
            cButton.m_cGameObject   = cButton.m_cTrans.gameObject;
            cButton.m_cButton       = UIUtility.GetComponent<Button>(cButton.m_cTrans, null);
            cButton.m_cActive       = UIUtility.GetComponent<Image>(cButton.m_cTrans, "Image_Active").gameObject;
            cButton.m_cDeactive     = UIUtility.GetComponent<Image>(cButton.m_cTrans, "Image_Deactive").gameObject;

            m_aMenuButtons[i] = cButton;
        }

        SetActive(false);
    }

    protected override void UpdateUI()
    {
        // フォーカス切り替わっていれば操作付けない.
        if (UIScreenManager.GetFocusParts() != GetPartsID())
        {
            return;
        }


        GameObject cSelectButton = UIUtility.GetSelectedGameObject();
        if(cSelectButton == null)
        {
            return;
        }

        // ボタン状態更新.
        for (int i = 0; i < m_aMenuButtons.Length; ++i)
        {
            int nInstanceID    = m_aMenuButtons[i].m_cGameObject.GetInstanceID();

            // 選択中.
            if (nInstanceID == cSelectButton.GetInstanceID())
            {
                // The activeInHierarchy test means the text update and the index save happen only
                // on the frame the highlight moves, not on every frame.
                if (!m_aMenuButtons[i].m_cActive.activeInHierarchy)
                {
                    m_cInfoText.text = GameTextManager.GetText(TUTORIAL_INFO_TABLE[i]);
                    m_aMenuButtons[i].m_cActive.SetActive(true);
                    m_aMenuButtons[i].m_cDeactive.SetActive(false);

                    // 選択されたメニューを保存.
                    GameParam.GetGlobalGameParam().m_nTutorialMenuSelectedIndex = i;
                }
            }
            // 非選択中.
            else
            {
                if (m_aMenuButtons[i].m_cActive.activeInHierarchy)
                {
                    m_aMenuButtons[i].m_cActive.SetActive(false);
                    m_aMenuButtons[i].m_cDeactive.SetActive(true);
                }
            }
        }
        
        // 戦闘開始.
        for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; (int)eIndex < 5; ++eIndex)
        {
            ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);

            // Pads from Index.Min are polled while the index stays below 5. The first decide or
            // cancel is handled, the operator index is reset to Index.Min, and the loop ends.
            if (ScrapDollInputManager.IsDecide(true))
            {
                // Reads the index saved by the highlight loop above, which has already run this
                // frame.
                int         nSelected = GameParam.GetGlobalGameParam().m_nTutorialMenuSelectedIndex;

                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0.0f);

                // 操作説明.
                if (nSelected == 0)
                {
                    SceneHome.ChangeTutorialScene(TutorialManager.ESEQ_STATE.eUPDATE_MOVE, true);
                }
                else
                {
                    // Entries after the first map onto consecutive tutorial states starting at 3:
                    // index 1 gives state 3, and index 6 gives state 8. Only index 0 passes true.
                    SceneHome.ChangeTutorialScene((TutorialManager.ESEQ_STATE)(3 + (nSelected - 1)), false);
                }
                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
            else if (ScrapDollInputManager.IsCancel())
            {
                // Cancel calls SceneHome.BackScene and plays the cancel sound instead of the enter
                // sound.
                SceneHome.BackScene(true);

                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL, 0.0f);

                ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
                break;
            }
        }
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        // 切り替え開始.
        if (bChange)
        {
            // 非アクティブ.
            SetActive(false);
        }
    }

    protected override void Open()
    {
        SetActive(true);

        // ボタン選択状態にする.
        int         nDefaultIndex   = GameParam.GetGlobalGameParam().m_nTutorialMenuSelectedIndex;
        // Restores the last highlighted entry from the global param. An index outside 0 to 6
        // leaves every button inactive and none of them selected.
        for (int i = 0; i < m_aMenuButtons.Length; ++i)
        {
            if (nDefaultIndex == i)
            {
                m_aMenuButtons[i].m_cButton.Select();
                m_aMenuButtons[i].m_cActive.SetActive(true);
                m_aMenuButtons[i].m_cDeactive.SetActive(false);
                m_cInfoText.text = GameTextManager.GetText(TUTORIAL_INFO_TABLE[i]);
            }
            else
            {
                m_aMenuButtons[i].m_cActive.SetActive(false);
                m_aMenuButtons[i].m_cDeactive.SetActive(true);
            }
        }

        // Focus is taken after the highlight is set, so UpdateUI accepts input from then on.
        UIScreenManager.ChangeFocusParts(GetPartsID());
    }

    protected override void Close()
    {
        // Hands focus back through UIScreenManager when the menu closes.
        UIScreenManager.BackFocusParts();
    }

}
