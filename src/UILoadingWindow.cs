/*
 * Shows a loading window with a status text, a percentage label and a fill gauge over a black
 * background. Start looks up the child Text and Image components by name and hides the window.
 * StartLoading opens the window, sets the label to 0 and empties the gauge. Callers then report
 * progress through SetLoadingInfo or its two halves, close the window with LoadingFinish, and poll
 * IsLoadingStartAnimeEnd and IsLoadingFinishAnimeEnd. Those two return false only while the base
 * state is eOPEN or eCLOSE respectively.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading.
/// </summary>
public class UILoadingWindow : UIPartsBase
{
    private const int MAX_PERCENT = 100;

    [SerializeField] private Image m_cBackGround = null;

    ////************************
    // オリジナル
    ////************************
    public Transform m_cTrans;

    public Text m_cInfoText;
    public Text m_cPercentNumText;
    public Image m_cGaugeImage;

    //=========================================================================
    //
    //=========================================================================
    protected void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eID_LOADING, true);

        m_cTrans = transform;

        // These public fields are overwritten here with the children named Text_Info,
        // Text_PercentNum and Image_Gauge, so any references assigned in the inspector are
        // replaced.
        m_cInfoText = UIUtility.GetComponent<Text>(m_cTrans, "Text_Info");
        m_cPercentNumText = UIUtility.GetComponent<Text>(m_cTrans, "Text_PercentNum");
        m_cGaugeImage = UIUtility.GetComponent<Image>(m_cTrans, "Image_Gauge");

        // 今は真っ黒表示
        m_cBackGround.color = GlobalParam.cColorBlack;

        SetActive(false);
    }

    //=========================================================================
    //
    //=========================================================================
    protected override void UpdateUI()
    {
    }

    //*************************************************************************
    // アニメーション処理
    //*************************************************************************
    public void StartLoading()
    {
        StartOpenUI();

        SetActive(true);

        // ％の表示
        m_cPercentNumText.text = "0" + GameTextManager.GetText(GameText.EGAMEID.eID_PERCENT);

        // ゲージ表示
        m_cGaugeImage.fillAmount = 0.0f;

        // 背景表示
        m_cBackGround.color = GlobalParam.cColorBlack;
    }

    //=========================================================================
    //
    //=========================================================================
    public bool IsLoadingStartAnimeEnd()
    {
        // Returns true in every state except eOPEN, including before StartLoading has been called.
        if (GetBaseState() == ESEQ_STATE.eOPEN)
        {
            return false;
        }
        return true;
    }

    //=========================================================================
    //
    //=========================================================================
    public void LoadingFinish()
    {
        StartCloseUI();
    }

    //=========================================================================
    //
    //=========================================================================
    public bool IsLoadingFinishAnimeEnd()
    {
        // Returns true in every state except eCLOSE, so a window that was never closed also counts
        // as finished.
        if (GetBaseState() == ESEQ_STATE.eCLOSE)
        {
            return false;
        }
        return true;
    }

    //*************************************************************************
    // ファイル読み込み
    //*************************************************************************
    public void SetLoadingInfo(string strText, float fRate)
    {
        // The text is set first, then the label and gauge from the same rate.
        SetLoadingText(strText);
        SetLoadingRate(fRate);
    }

    //=========================================================================
    //
    //=========================================================================
    public void SetLoadingText(string strText)
    {
        if (m_cInfoText.text != null)
        {
            m_cInfoText.text = strText;
        }
    }

    //=========================================================================
    //
    //=========================================================================
    public void SetLoadingRate(float fRate)
    {
        // パーセントの表記
        float fPercentNum = fRate * MAX_PERCENT;

        //表示の時はちゃんと100にしよう
        if (fPercentNum >= MAX_PERCENT)
        {
            // Only the upper end is clamped, so a negative rate produces a negative label.
            fPercentNum = MAX_PERCENT;
        }

        if (m_cPercentNumText != null)
        {
            // The label uses the float's default string form followed by the localized percent
            // text; e.g. a rate of 0.25 gives "25", and 1.3 gives "100" after the clamp.
            m_cPercentNumText.text = fPercentNum.ToString() + GameTextManager.GetText(GameText.EGAMEID.eID_PERCENT);
        }
        //バー
        if (m_cGaugeImage != null)
        {
            // The gauge takes the raw rate rather than the clamped percentage; Image.fillAmount
            // itself limits the value to 0..1.
            m_cGaugeImage.fillAmount = fRate;
        }
    }
}
