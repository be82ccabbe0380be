/*
 * Shows a network-connection indicator made of a looping text animation and a looping stars
 * animation. StartConnection opens and activates the part and starts both animations by the names
 * of their transforms, keeping each handle. FinishConnection starts closing and stops both
 * animations through those handles.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//*****************************************************************************
// UINetworkConnection
//*****************************************************************************
public class UINetworkConnection : UIPartsBase
{
    [SerializeField] private Transform m_cStarsTrans = null;
    [SerializeField] private Transform m_cLoadingTextTrans = null;
    [SerializeField] private Image m_cMiniCharaIcon = null;

    private int m_nStarsAnimHandle = -1;
    private int m_nTextAnimHandle = -1;

    //=========================================================================
    // UnityEvents
    //=========================================================================
    private void Start()
    {
        // The part starts hidden, and only StartConnection makes it visible.
        RegisterUI(UI.EUI_PARTS_ID.eID_NETWORK_CONNECTION, true);
        SetActive(false);
    }

    //=========================================================================
    // UIBaseControl overrides
    //=========================================================================
    protected override void UpdateUI()
    {
    }

    //=========================================================================
    // Control functions
    //=========================================================================
    // 通信開始
    public void StartConnection()
    {
        StartOpenUI();
        SetActive(true);

        // PlayAnimation takes the name by ref, so the name goes through a local variable, which is
        // reused for the second call.
        string strName = m_cLoadingTextTrans.name;
        m_nTextAnimHandle = PlayAnimation(ref strName, "uianim_loading_text");
        strName = m_cStarsTrans.name;
        m_nStarsAnimHandle = PlayAnimation(ref strName, "uianim_loading_icon_stars");
    }

    //=========================================================================
    // 通信終了
    public void FinishConnection()
    {
        StartCloseUI();
        StopAnimation(ref m_nStarsAnimHandle);
        StopAnimation(ref m_nTextAnimHandle);
    }
}
