/*
 * Runs a picture-story screen for mission start or mission clear and reports when the player has
 * dismissed it. PlayStartMissionStory and PlayClearMissionStory start opening and record the story
 * type, and UpdateOpenUI plays the matching story animation. Once that animation stops, UpdateUI
 * loops the matching next-button animation and accepts decide; start or back is accepted after two
 * seconds. Ending the story resets the type to eNONE, which IsStoryEnd reports, and sets the input
 * type to eNONE. Open resets the timer, moves both panels to GlobalParam.s_vDisablePos3 and
 * switches input to eUI.
 */
using UnityEngine;

//*****************************************************************************
// メニュー紙芝居
//*****************************************************************************
public class UIPictureStoryShow : UIPartsBase
{
    [SerializeField] private Transform m_cStartStory = null;
    [SerializeField] private Transform m_cEndStory = null;

    private Transform m_cStartStoryNextButton = null;
    private Transform m_cEndStoryNextButton = null;

    private float m_fTime = 0.0f;

    /// <summary>
    /// Which story is showing. eNONE means either that no story has started or that the player has
    /// ended it, and IsStoryEnd tests for that value.
    /// </summary>
    private enum ESTORY_TYPE
    {
        eNONE,
        eSTART,
        eCLEAR,
    }

    private ESTORY_TYPE m_eStoryType = ESTORY_TYPE.eNONE;

    private int m_nAnimHandle = -1;
    /// <summary>
    /// Handle of the looping next-button animation; UpdateUI starts the animation only while this
    /// value is negative.
    /// </summary>
    private int m_nButtonAnimHandle = -1;

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW, true);

        // Both story panels must contain a child named Image_NextButton.
        m_cStartStoryNextButton = UIUtility.GetComponent<Transform>(m_cStartStory, "Image_NextButton");
        m_cEndStoryNextButton = UIUtility.GetComponent<Transform>(m_cEndStory, "Image_NextButton");
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            switch (m_eStoryType)
            {
            case ESTORY_TYPE.eSTART:
                    m_nAnimHandle = PlayAnimation("uianim_story_start");
                break;

            case ESTORY_TYPE.eCLEAR:
                    m_nAnimHandle = PlayAnimation("uianim_story_end");
                break;
            }
        }
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void UpdateUI()
    {
        bool bEnd = false;

        // Decide input waits for the story animation to stop, and from then on it is accepted even
        // before the two-second mark.
        if (IsStopAnimation(m_nAnimHandle))
        {
            // ボタンのアニメ開始
            if (m_nButtonAnimHandle < 0)
            {
                if (m_eStoryType == ESTORY_TYPE.eSTART)
                {
                    m_nButtonAnimHandle = PlayAnimation(m_cStartStoryNextButton, "uianim_story_button_alpha_lp");
                }
                else
                if (m_eStoryType == ESTORY_TYPE.eCLEAR)
                {
                    m_nButtonAnimHandle = PlayAnimation(m_cEndStoryNextButton, "uianim_story_button_alpha_lp");
                }
            }

            // 決定ボタン
            if (ScrapDollInputManager.IsDecide(false))
            {
                bEnd = true;
            }
        }

        // 誤操作防止のため、２秒は操作できないようにする
        m_fTime += GlobalParam.s_DeltaTime;
        // m_fTime counts up from the 0 set in Open. Start and back count only once it exceeds 2.0,
        // and from then on the pad operator index is set to Min on every frame.
        if (m_fTime > 2.0f)
        {
            ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);

            if (ScrapDollInputManager.IsStart() || ScrapDollInputManager.IsBack())
            {
                bEnd = true;
            }
        }

        if (bEnd)
        {
            // Ending sets the input type back from the eUI set in Open to eNONE, and clearing the
            // story type makes IsStoryEnd return true.
            ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);
            m_eStoryType = ESTORY_TYPE.eNONE;

            StopAnimation(ref m_nButtonAnimHandle);
        }
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void Open()
    {
        SetActive(true);

        m_fTime = 0.0f;

        // 画面外へ
        m_cStartStory.localPosition = GlobalParam.s_vDisablePos3;
        m_cEndStory.localPosition = GlobalParam.s_vDisablePos3;

        m_eStoryType = ESTORY_TYPE.eNONE;

        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void Close()
    {
        // Only the story animation is stopped here; the button animation is stopped when the
        // player ends the story in UpdateUI.
        StopAnimation(ref m_nAnimHandle);
        SetActive(false);
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public void PlayStartMissionStory()
    {
        StartOpenUI();
        // The type is set after StartOpenUI. UpdateOpenUI reads it to choose the start animation,
        // and Open resets it to eNONE.
        m_eStoryType = ESTORY_TYPE.eSTART;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public void PlayClearMissionStory()
    {
        StartOpenUI();
        m_eStoryType = ESTORY_TYPE.eCLEAR;
        // Only the clear story starts BGM here, using track 002 set to loop.
        SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_KAMISHIBAI_002, 0.0f, 0.0f, true );
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public bool IsStoryEnd()
    {
        return m_eStoryType == ESTORY_TYPE.eNONE;
    }
}
