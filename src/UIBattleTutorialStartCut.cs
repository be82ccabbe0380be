/*
 * Shows the tutorial start cut-in with text set through SetText. It requests its own close once
 * UpdateOpenUI receives a true change flag, and closing hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTutorialStartCut : UIPartsBase
{
	[SerializeField]
	private Text	m_cText = null;

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT );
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

	public void SetText( string strText )
	{
		m_cText.text = strText;
	}
}
