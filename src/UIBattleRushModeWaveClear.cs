/*
 * Wave-clear banner that is hidden at start, shown on Open, and requests closing when its open
 * state reports a change.
 */
using UnityEngine;

public class UIBattleRushModeWaveClear : UIPartsBase
{
	void Start()
	{
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_RUSH_WAVE_CLEAR);
		
		SetActive(false);
	}

    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            StartCloseUI();
        }
    }

    protected override void Open()
    {
        SetActive(true);
    }

    protected override void Close()
    {
        SetActive(false);
    }
};
