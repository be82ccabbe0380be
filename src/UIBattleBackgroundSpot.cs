/*
 * Registers as the battle background light spot part and shows or hides its GameObject when the UI
 * system opens or closes it.
 */
using UnityEngine;

public class UIBattleBackgroundSpot : UIPartsBase
{
    [SerializeField]
    private UnityEngine.UI.CanvasScaler m_cCanvasScaler = null;


    // Use this for initialization
    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_BG_LIGHT_SPOT, true);
    }

    protected override void Open()
    {
        SetActive(true);
    }

    protected override void Close()
    {
        SetActive(false);
    }
}
