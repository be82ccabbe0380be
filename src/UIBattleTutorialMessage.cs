/*
 * Displays a tutorial message whose {X}, {B}, {Y} or {A} tokens become gamepad icons placed
 * inline. It then resizes the frame and plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTutorialMessage : UIPartsBase
{
	[SerializeField]
	private Text				m_cMessageText;
	[SerializeField]
	private AdjustSizeTransText m_cAdjustSizeTransText;
	[SerializeField]
	private Image[]				m_aPadIcons;

	/// <summary>
	/// Order matches m_aPadIcons: the letter at table index j shows icon j. Each letter therefore
	/// has one icon, and a repeated token moves the same icon.
	/// </summary>
	private readonly string[] PAD_TABLE =
	{
		"X",
		"B",
		"Y",
		"A"
	};

	[SerializeField]
	private float m_fPadIconOffsetY = 10.0f;

	[SerializeField]
	private float m_fPadIconOffsetY_Zhtw = 10.0f;

	[SerializeField]
	private float m_fPadIconOffsetY_Zhcn = 10.0f;

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE );
        SetActive( false );
	}

    protected override void UpdateCloseUI( bool bChange )
    {
		if( bChange ) {
            SetActive( false );
        }
    }

	protected override void Open()
	{
		SetActive( true );
	}

	public void SetMessage( string strMessage )
	{
		for( int j = 0; j < m_aPadIcons.Length; j++ ) {
			m_aPadIcons[j].enabled = false;
		}
		m_cMessageText.text = string.Empty;

		float fMessageTextPosX = m_cMessageText.rectTransform.anchoredPosition.x;
		float fMessageTextPosY = m_cMessageText.rectTransform.anchoredPosition.y;
		int nPadIconCount = 0;
		string strSource = strMessage;
		for( int i = 0; i < strSource.Length; i++ )
		{
			string cChar = strSource.Substring( i, 1 );
			// At "{" the next character picks the icon. On a match the icon sits at the width of
			// the text built so far, and "i += 1" skips the closing character. An unknown letter
			// drops both "{" and that letter. For example, "Press {A}" yields "Press " plus
			// spaces, with icon 3 after it.
			if( cChar == "{" )
			{
				i++;
				string strPad = strSource.Substring( i, 1 );
				for( int j = 0; j < PAD_TABLE.Length; j++ )
				{
					if( strPad != PAD_TABLE[j] ) {
						continue;
					}
					
					// パッドを表示.
					float fPadIconPosX = m_cMessageText.preferredWidth;
					// Second and later icons get 10 extra units of gap.
					if( nPadIconCount > 0 ) {
						// パッド表示間隔.
						fPadIconPosX += 10.0f;
					}
					float padIconPosY = m_fPadIconOffsetY;

					switch( GameParam.GetLanguage() ) {
						case SystemLanguage.ChineseSimplified: {
							padIconPosY = m_fPadIconOffsetY_Zhcn;
						}break;

						case SystemLanguage.ChineseTraditional: {
							padIconPosY = m_fPadIconOffsetY_Zhtw;
						}break;

						default: {
							padIconPosY = m_fPadIconOffsetY;
						}break;
					}

					m_aPadIcons[j].rectTransform.anchoredPosition = new Vector2( fMessageTextPosX + fPadIconPosX, fMessageTextPosY + padIconPosY );
					m_aPadIcons[j].enabled = true;

					// パッド表示分空ける.
					m_cMessageText.text += "     ";
					nPadIconCount++;

					i += 1;
					break;
				}
			}
			else
			{
				m_cMessageText.text += cChar;
			}
		}

		m_cAdjustSizeTransText.UpdateSize();
		SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CHOSE_03, 0.0f );
	}
}
