/*
 * Shows the time warning panel and plays the warning sound effect on each open; closing only hides
 * it.
 */
using UnityEngine;

public class UIBattleTimeWarning : UIPartsBase
{
	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eID_BATTLE_TIME_WARNING, false );
		SetActive( false );
	}

	protected override void Open()
	{
		SetActive( true );
		SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_WARNING, 0.0f );
	}

	protected override void Close()
	{
		SetActive( false );
	}
}
