/*
 * Shows the remaining battle time as minutes and two-digit seconds, plus the battle mode name and
 * a background chosen by mode. Open resets the display from BattleManager's sudden-death flag and
 * battle mode. SetPlayTime is then fed seconds and replays the fever animation whenever the value
 * changes while fever time is active. Close stops that animation and moves the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCounter : UIPartsBase
{
	[SerializeField]
	private Text	m_cTimeText				= null;

	[SerializeField]
	private Text	m_cBattleMatchText		= null;

	[SerializeField]
	private Image	m_cBackground			= null;

	private int		m_nMinute				= 0;

	private int		m_nRankTen				= 0;

	private int		m_nRankOne				= 0;

	private int		m_nPrevTime				= 0;

	[SerializeField]
	private Sprite[] m_aBattleModeBGSprites	= new Sprite[3];

	private int		m_nFerverAnimHandle		= -1;

	private Color	m_cDefaultColor			= new Color();

	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eID_TIME_LIMITE );

		// Open restores the text color to this value, undoing any color change made while the
		// counter was shown.
		m_cDefaultColor = m_cTimeText.color;
	}

	protected override void UpdateUI()
	{
	}

	public void SetPlayTime( int nTime )
	{
		// Zero or negative seconds show "0:00" and leave m_nPrevTime unchanged, so the next
		// positive value counts as a change.
		if( nTime <= 0 )
		{
			m_cTimeText.text = "0:00";
			return ;
		}
		
		CalculationFunc( nTime );
		m_cTimeText.text = string.Format( "{0}:{1}{2}", m_nMinute.ToString(), m_nRankTen.ToString(), m_nRankOne.ToString() );

		// Comparing with the last value plays the fever animation once per new value rather than
		// on every call.
		if( m_nPrevTime != nTime ) {
			if( BattleManager.IsFerverTime() ) {
				m_nFerverAnimHandle = PlayAnimation( "uianim_battle_timelimite_ferver" );
			}
		}

		m_nPrevTime = nTime;
	}

	/// <summary>
	/// 計算.
	/// </summary>
	private void CalculationFunc( int nTime )
	{
		// Splitting seconds into minutes and the tens and ones digits keeps the seconds at two
		// digits. For example, 125 gives 2, 0 and 5, shown as "2:05". Minutes are not padded, so
		// 605 shows "10:05".
		m_nMinute = nTime / 60;
		m_nRankTen = ( nTime - m_nMinute * 60 ) / 10;
		m_nRankOne = ( nTime - m_nMinute * 60 ) % 10;
	}

	protected override void Close()
	{
		if( IsStopAnimation( m_nFerverAnimHandle ) ) {
			StopAnimation( ref m_nFerverAnimHandle );
		}

		int nTimeUpAnimHandle = 0;
		if( !IsStopAnimation( nTimeUpAnimHandle ) ) {
			StopAnimation( ref nTimeUpAnimHandle );
		}

		m_cTransform.anchoredPosition = GlobalParam.vUp * 300.0f;
	}

	protected override void Open()
	{
		StopAnimation( ref m_nFerverAnimHandle );

		if( BattleManager.IsSuddenDeath() ) {
			m_cTimeText.enabled = false;
		} else {
			m_cTimeText.enabled = true;
		}

		m_cTimeText.color = m_cDefaultColor;
		m_cTimeText.text = "0:00";
		m_nPrevTime = 0;
		Color cModeTextColor = GlobalParam.cColorWhite;

		switch( BattleManager.GetBattleMode() )
		{
			case EBATTLE_MODE.eJUNK_STEAL:
				m_cBattleMatchText.text = GameTextManager.GetText( GameText.EGAMEID.eBATTLE_MODE_NAME_02 );
				ColorUtility.TryParseHtmlString( "#1cdd29", out cModeTextColor );
				m_cBattleMatchText.color = cModeTextColor;
				break;

			case EBATTLE_MODE.eSURVIVAL:
				m_cBattleMatchText.text = GameTextManager.GetText( GameText.EGAMEID.eBATTLE_MODE_NAME_01 );
				ColorUtility.TryParseHtmlString( "#dd0b2e", out cModeTextColor );
				m_cBattleMatchText.color = cModeTextColor;
				break;

			case EBATTLE_MODE.ePOINT:
				m_cBattleMatchText.text = GameTextManager.GetText( GameText.EGAMEID.eBATTLE_MODE_NAME_00 );
				ColorUtility.TryParseHtmlString( "#0bb8dd", out cModeTextColor );
				m_cBattleMatchText.color = cModeTextColor;
				break;
		}

		int nBgImageIndex = 0;
		EBATTLE_MODE eBattleMode = BattleManager.GetBattleMode();
		// Boss battles reuse background 1; every other mode indexes the three-entry sprite array
		// by its enum value.
		if( eBattleMode == EBATTLE_MODE.eBOSS ) {
			nBgImageIndex = 1;
		} else {
			nBgImageIndex = (int)eBattleMode;
		}

		m_cBackground.sprite = m_aBattleModeBGSprites[ nBgImageIndex ];
	}
}
