/*
 * Shows the keyboard and mouse controls panel as a UI part placed in the scene. Start registers it
 * as eKEYBOARD_OPERATOR_DIALOG and hides it. Open refreshes all ten labels before showing, and
 * Close hides it again. Disp toggles visibility directly.
 */
using UnityEngine;

/// <summary>
/// UIKeyboardDialogParts
/// ゲーム内に直接配置する場合のソースです
/// </summary>
public class UIKeyboardDialogParts : UIPartsBase
{
    [SerializeField]
    private UITextLocalize m_cTitle;    //テキスト:タイトル[SELECT]INPUT KEY MONITORING
    [SerializeField]
    private UITextLocalize m_cRun;      //テキスト:走る(R-SHIFT)
    [SerializeField]
    private UITextLocalize m_cDecide;   //テキスト:決定(ENTER)
    [SerializeField]
    private UITextLocalize m_cCansel;   //テキスト:キャンセル(BACK SPASE)
    [SerializeField]
    private UITextLocalize m_cPause;    //テキスト:ポーズ(ESC)
    [SerializeField]
    private UITextLocalize m_cPush;     //テキスト:マウスを押す(LEFT CLICK)
    [SerializeField]
    private UITextLocalize m_cChargePush;//テキスト:マウスを長押(LEFT CLICK HOLD)
    [SerializeField]
    private UITextLocalize m_cPetitPush;//テキスト:とても短い間隔でクリック(MOUSE_LIGHT_CLICK)
    [SerializeField]
    private UITextLocalize m_cRecycle; //テキスト:コントローラを振る(M)
    [SerializeField]
    private UITextLocalize m_cClose; //テキスト:ウィンドウを閉じる(F11)

    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eKEYBOARD_OPERATOR_DIALOG, true);
        SetActive(false);
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange == true)
        {
        }
    }

    /// <summary>
    /// UI開始処理
    /// </summary>
    protected override void Open()
    {
        // Labels are refreshed before the panel becomes visible, so it shows current text.
        RefreshText();
        SetActive(true);
    }

    /// <summary>
    /// UI終了処理
    /// </summary>
    protected override void Close()
    {
        SetActive(false);
    }

    /// <summary>
    /// Refreshes the labels in field order; each one has to be assigned in the inspector.
    /// </summary>
    public void RefreshText()
    {
        m_cTitle.Refresh();
        m_cRun.Refresh();
        m_cDecide.Refresh();
        m_cCansel.Refresh();
        m_cPause.Refresh();
        m_cPush.Refresh();
        m_cChargePush.Refresh();
        m_cPetitPush.Refresh();
        m_cRecycle.Refresh();
        m_cClose.Refresh();
    }

    /// <summary>
    /// Only calls SetActive, skipping Open and Close, so showing the panel this way does not
    /// refresh its labels.
    /// </summary>
    public void Disp(bool val)
    {
        SetActive(val);
    }
}
