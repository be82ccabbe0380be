/*
 * Shows the tutorial clear cut-in when opened, and asks to close it as soon as UpdateOpenUI
 * receives a true change flag.
 */
using UnityEngine;

public class UIBattleTutorialClearCut : UIPartsBase
{
	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT );
        SetActive( false );
	}

	protected override void UpdateOpenUI( bool bChange )
	{
		if( bChange ) {
			StartCloseUI();
		}
	}

    protected override void Open()
    {
		SetActive( true );
    }

    protected override void Close()
    {
		SetActive( false );
    }
}
