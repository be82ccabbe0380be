/*
 * Shows the two team scores of a battle: junk points in point and junk-steal modes, or
 * per-character life icons in survival mode. Entry 0 of the score array stands for the eMIN team
 * and entry 1 for eTEAM_B. Open seeds the display. UpdateUI runs each frame to animate counts,
 * color the leading team and start or stop the advantage effect. StartCount is called when a team
 * gains points. Close, also run from Start after the child lookups, zeroes the counters and hides
 * the board.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTeamScoreBoard : UIPartsBase
{
	/// <summary>
	/// スコアデータ.
	/// </summary>
	public class ScoreData
	{
		public RectTransform	m_cRectTransform		= null;

		public Text				m_cValue				= null;

		public Transform		m_cLifeLayoutTrans		= null;

		/// <summary>
		/// While this is set, UpdateUI eases the shown value from m_nStartPoint to m_nResultPoint
		/// over one second measured from m_fStartTime. m_nCurrentPoint is the value last written by
		/// SendPoint.
		/// </summary>
		public bool				m_bIsCountFlag			= false;

		public int				m_nStartPoint			= 0;
		public int				m_nAddPoint				= 0;
		public int				m_nCurrentPoint			= 0;
		public int				m_nResultPoint			= 0;

		public float			m_fSystemTime			= 0;
		public float			m_fStartTime			= 0;
		/// <summary>
		/// Four slots per team, one per member's life icon. Survival mode indexes them by position
		/// in the team's character list, so team lists are expected to hold at most four
		/// characters.
		/// </summary>
		public Image[]			m_aLifeIcons			= new Image[4];
		public int[]			m_aHpStockList			= new int[4];
		public int[]			m_aDamageAnimHandles	= new int[4];
	}

	private readonly Vector3 OFFSET_POS			= new Vector2( -40.0f, -20.0f );

	/// <summary>
	/// 勝ってるチームの色.
	/// </summary>
	[SerializeField]
	private Color m_cWinColor					= GlobalParam.cColorBlack;

	/// <summary>
	/// 負けてるチームの色.
	/// </summary>
	[SerializeField]
	private Color m_cLoseColor					= GlobalParam.cColorBlack;

	/// <summary>
	/// デットの色.
	/// </summary>
	[SerializeField]
	private Color m_cDeadColor					= GlobalParam.cColorBlack;

	/// <summary>
	/// スコアデータ.
	/// </summary>
	private ScoreData[] m_aScoreDatas			= new ScoreData[2];

	/// <summary>
	/// Handle of the effect marking the leading team; it is stopped before any new one is played,
	/// so at most one runs.
	/// </summary>
	private int m_nWinEffectHandle				= -1;

	/// <summary>
	/// Team currently marked as leading, where eMAX stands for no leader. The effect is restarted
	/// only when this changes, not every frame.
	/// </summary>
	private GameDefine.ETEAM_TYPE
						m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMAX;

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE );

		for( int i = 0; i < m_aScoreDatas.Length; i++ )
		{
			m_aScoreDatas[i] = new ScoreData();

			// Each team panel is found by a child named Team00 or Team01. Its life icons are
			// Image_LifeIcon00 to Image_LifeIcon03 under LifeLayoutGroup.
			RectTransform cRectTrans = UIUtility.GetComponent<RectTransform>( transform, "Team" + i.ToString("00") );
			m_aScoreDatas[i].m_cRectTransform = cRectTrans;
			m_aScoreDatas[i].m_cValue = UIUtility.GetComponent<Text>( cRectTrans, "Text_Value" );
			m_aScoreDatas[i].m_cLifeLayoutTrans = UIUtility.GetComponent<Transform>( cRectTrans, "LifeLayoutGroup" );
			for( int j = 0; j < m_aScoreDatas[i].m_aLifeIcons.Length; j++ )
			{
				m_aScoreDatas[i].m_aLifeIcons[j] = UIUtility.GetComponent<Image>( m_aScoreDatas[i].m_cLifeLayoutTrans, "Image_LifeIcon" + j.ToString("00") );
			}
		}
		
		// Closing here starts the board zeroed and hidden until Open is called.
		Close();
	}

	protected override void Open()
	{
		SetActive( true );

		// Point mode shows the live team totals at once instead of the zeros left by Close.
		if( GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT )
		{
			int nScore = BattleUtility.GetTeamJunkPoint( GameDefine.ETEAM_TYPE.eMIN );
			SendPoint( nScore, 0 );
			nScore = BattleUtility.GetTeamJunkPoint( GameDefine.ETEAM_TYPE.eTEAM_B );
			SendPoint( nScore, 1 );
		}

		// Survival replaces the numeric score with life icons. All icons are first reset to white
		// and hidden, then one is shown per character.
		bool bIsHpStock = (GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL );
		for( int i = 0; i < m_aScoreDatas.Length; i++ )
		{
			m_aScoreDatas[i].m_cValue.enabled = !bIsHpStock;

			for( int j = 0; j < m_aScoreDatas[i].m_aLifeIcons.Length; j++ )
			{
				m_aScoreDatas[i].m_aLifeIcons[j].color = GlobalParam.cColorWhite;
				m_aScoreDatas[i].m_aLifeIcons[j].gameObject.SetActive( false );
			}

			if( bIsHpStock )
			{
				// life生成
				System.Collections.Generic.List<Character> cCharas = BattleUtility.GetTeamCharacters( GameDefine.ETEAM_TYPE.eMIN );
				for( int j = 0; j < cCharas.Count; j++ )
				{
					SelroZa.CharacterSkinInfo cCharaSkinInfo = CharacterSkinManager.GetCharacterSkinInfo( cCharas[j].GetSkinID() );
					m_aScoreDatas[0].m_aLifeIcons[j].sprite = UIManager.GetIconSprite( cCharaSkinInfo.bat_survival_team_life_icon );
					m_aScoreDatas[0].m_aLifeIcons[j].gameObject.SetActive( true );

					// Caching the current stock as the baseline keeps UpdateUI from flashing icons
					// on its first frame.
					m_aScoreDatas[0].m_aHpStockList[j] = cCharas[j].GetPlayerHpStock();
				}

				cCharas = BattleUtility.GetTeamCharacters( GameDefine.ETEAM_TYPE.eTEAM_B );
				for( int j = 0; j < cCharas.Count; j++ ) {
					SelroZa.CharacterSkinInfo cCharaSkinInfo = CharacterSkinManager.GetCharacterSkinInfo( cCharas[j].GetSkinID() );
					m_aScoreDatas[1].m_aLifeIcons[j].sprite = UIManager.GetIconSprite( cCharaSkinInfo.bat_survival_team_life_icon );
					m_aScoreDatas[1].m_aLifeIcons[j].gameObject.SetActive( true );

					m_aScoreDatas[1].m_aHpStockList[j] = cCharas[j].GetPlayerHpStock();
				}
			}
		}
	}

	protected override void UpdateOpenUI( bool bChange )
	{
		// Scales the board inversely to the resolution relative to 1920x1080; on a 3840x2160
		// screen both axes scale by 0.5.
		m_cTransform.localScale = new Vector3( 1920.0f / Screen.width, 1080.0f / Screen.height, 1.0f );
	}

	protected override void UpdateUI()
	{
		m_cTransform.localScale = new Vector3( 1920.0f / Screen.width, 1080.0f / Screen.height, 1.0f );
	
		// ジャンクポイントは隠蔽する
		if( BattleManager.IsFerverTime()
			&& BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT 
			&& GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE
		) {
			// Scores are masked with a white "????" and any leader effect is stopped. Returning
			// here also leaves any running count untouched until fever ends.
			for( int i=0; i<m_aScoreDatas.Length; i++ ) {
				m_aScoreDatas[i].m_cValue.text = "????";
				m_aScoreDatas[i].m_cValue.color = GlobalParam.cColorWhite;
			}

			if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eMAX ) {
				EffectManager.StopEffect( ref m_nWinEffectHandle );
				m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMAX;
			}

			return;
		}

		if( GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT || GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
		{
			for( int i = 0; i < m_aScoreDatas.Length; i++ )
			{
				if( m_aScoreDatas[i].m_bIsCountFlag )
				{
					m_aScoreDatas[i].m_fSystemTime = GlobalParam.s_Time;
					float fDiffSec = ( m_aScoreDatas[i].m_fSystemTime - m_aScoreDatas[i].m_fStartTime ) / 1.0f;

					// Mathf.Lerp clamps its factor to 0..1, so the shown value reaches
					// m_nResultPoint once a second has passed. Counting from 10 to 30, half a
					// second in shows 20, and the count ends at or after one second.
					float fScore = Mathf.Lerp( (float)m_aScoreDatas[i].m_nStartPoint, (float)m_aScoreDatas[i].m_nResultPoint, fDiffSec );
					SendPoint( (int)fScore, i );

					if( fDiffSec >= 1.0f ) {
						m_aScoreDatas[i].m_bIsCountFlag = false;
					}
				}
			}
			int nMinScore = BattleUtility.GetTeamJunkPoint( GameDefine.ETEAM_TYPE.eMIN );
			int nTeamBScore = BattleUtility.GetTeamJunkPoint( GameDefine.ETEAM_TYPE.eTEAM_B );

			// In point mode the live totals overwrite, in the same frame, the eased value written
			// above.
			if( GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT ) {
				SendPoint( nMinScore, 0 );
				SendPoint( nTeamBScore, 1 );
			}

			// The higher score gets m_cWinColor and the effect on its panel, while a tie turns
			// both white and removes the effect. The leader check keeps the effect from restarting
			// each frame.
			if( nTeamBScore > nMinScore )
			{
				m_aScoreDatas[0].m_cValue.color = m_cLoseColor;
				m_aScoreDatas[1].m_cValue.color = m_cWinColor;

				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eTEAM_B )
				{
					EffectManager.StopEffect( ref m_nWinEffectHandle );
					Vector3 vPos = GlobalParam.vZero;
					Quaternion qRot = GlobalParam.qIdentity;
					Transform cParent = m_aScoreDatas[1].m_cRectTransform;
					m_nWinEffectHandle = EffectManager.PlayEffect(
						Effect.EEFFECTID.eID_ADVANTAGE_TEAMSCORE_02,
						ref cParent,
						ref vPos,
						ref qRot,
						Effect.EEFFECTATTACH.eID_FULL,
						true,
						true
					);
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eTEAM_B;
				}
			}
			else if( nTeamBScore < nMinScore )
			{
				m_aScoreDatas[0].m_cValue.color = m_cWinColor;
				m_aScoreDatas[1].m_cValue.color = m_cLoseColor;

				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eMIN )
				{
					EffectManager.StopEffect( ref m_nWinEffectHandle );
					Vector3 vPos = GlobalParam.vZero;
					Quaternion qRot = GlobalParam.qIdentity;
					Transform cParent = m_aScoreDatas[0].m_cRectTransform;
					m_nWinEffectHandle = EffectManager.PlayEffect(
						Effect.EEFFECTID.eID_ADVANTAGE_TEAMSCORE_01,
						ref cParent,
						ref vPos,
						ref qRot,
						Effect.EEFFECTATTACH.eID_FULL,
						true,
						true
					);
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMIN;
				}
			}
			else if( nTeamBScore == nMinScore )
			{
				m_aScoreDatas[0].m_cValue.color = GlobalParam.cColorWhite;
				m_aScoreDatas[1].m_cValue.color = GlobalParam.cColorWhite;

				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eMAX )
				{
					EffectManager.StopEffect( ref m_nWinEffectHandle );
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMAX;
				}
			}
		}
		else
		{
			// Survival mode: a character counts as alive while it still has HP stock, and icons of
			// characters with none take m_cDeadColor.
			int nMinTeamAliveCount = 0;
			int nTeamBAliveCount = 0;

			System.Collections.Generic.List<Character> cMinTeam = BattleUtility.GetTeamCharacters( GameDefine.ETEAM_TYPE.eMIN );
			for( int i = 0; i < cMinTeam.Count; i++ )
			{
				int nHpStock = cMinTeam[i].GetPlayerHpStock();
				// Any change against the cached stock, up or down, flashes that member's icon
				// once. Updating the cache keeps it from flashing again next frame.
				if( nHpStock != m_aScoreDatas[0].m_aHpStockList[i] ) {
					m_aScoreDatas[0].m_aDamageAnimHandles[i] = PlayAnimation( m_aScoreDatas[0].m_aLifeIcons[i].transform, "uianim_battle_team_score_life_flash" );
					m_aScoreDatas[0].m_aHpStockList[i] = nHpStock;
				}
				
				if( cMinTeam[i].IsNotHpStock() ) {
					m_aScoreDatas[0].m_aLifeIcons[i].color = m_cDeadColor;
				} else {
					nMinTeamAliveCount++;
				}
			}

			System.Collections.Generic.List<Character> cTeamB = BattleUtility.GetTeamCharacters( GameDefine.ETEAM_TYPE.eTEAM_B );
			for( int i = 0; i < cTeamB.Count; i++ )
			{
				int nHpStock = cTeamB[i].GetPlayerHpStock();
				if( nHpStock != m_aScoreDatas[1].m_aHpStockList[i] ) {
					m_aScoreDatas[1].m_aDamageAnimHandles[i] = PlayAnimation( m_aScoreDatas[1].m_aLifeIcons[i].transform, "uianim_battle_team_score_life_flash" );
					m_aScoreDatas[1].m_aHpStockList[i] = nHpStock;
				}

				if( cTeamB[i].IsNotHpStock() ) {
					m_aScoreDatas[1].m_aLifeIcons[i].color = m_cDeadColor;
				} else {
					nTeamBAliveCount++;
				}
			}

			// Survival only records the leader from the alive counts; no effect or score color is
			// applied here.
			if( nMinTeamAliveCount == nTeamBAliveCount ) {
				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eMAX ) {
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMAX;
				}
			} else if( nMinTeamAliveCount > nTeamBAliveCount ) {
				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eMIN ) {
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eMIN;
				}
			} else if( nMinTeamAliveCount < nTeamBAliveCount ) {
				if( m_eAdvantageTeam != GameDefine.ETEAM_TYPE.eTEAM_B ) {
					m_eAdvantageTeam = GameDefine.ETEAM_TYPE.eTEAM_B;
				}
			}

			// Each frame, handles that IsStopAnimation reports are passed to StopAnimation, across
			// all four slots of both teams.
			for( int i = 0; i < m_aScoreDatas.Length; i++ ) {
				for( int j = 0; j < m_aScoreDatas[i].m_aDamageAnimHandles.Length; j++ ) {
					if( IsStopAnimation( m_aScoreDatas[i].m_aDamageAnimHandles[j] ) ) {
						StopAnimation( ref m_aScoreDatas[i].m_aDamageAnimHandles[j] );
					}
				}
			}
		}

	}

	/// <summary>
	/// ポイント送信.
	/// </summary>
	public void SendPoint( int nPoint, int nIndex )
	{
		// Only the text and m_nCurrentPoint change, and nIndex must be 0 or 1.
		m_aScoreDatas[nIndex].m_cValue.text = nPoint.ToString();

		m_aScoreDatas[nIndex].m_nCurrentPoint = nPoint;
	}

	/// <summary>
	/// ポイント加算開始.
	/// </summary>
	public void StartCount( GameDefine.ETEAM_TYPE eTeamID, int nAddPoint )
	{
		// A zero gain neither starts nor extends a count.
		if( nAddPoint == 0 ) {
			return;
		}

		// The team enum value is used directly as the score array index, so only teams whose value
		// is 0 or 1 can be passed.
		int nID = (int)eTeamID;

		if( m_aScoreDatas[nID].m_bIsCountFlag )
		{
			// During a running count the animation restarts from the value now shown, and the
			// target grows by the gain. For example, shown 15, target 30 and gain 10 give a new
			// count from 15 to 40, with m_nAddPoint 25.
			m_aScoreDatas[nID].m_fStartTime		= GlobalParam.s_Time;
			m_aScoreDatas[nID].m_nStartPoint	= m_aScoreDatas[nID].m_nCurrentPoint;
			m_aScoreDatas[nID].m_nResultPoint	+= nAddPoint;
			m_aScoreDatas[nID].m_nAddPoint		= m_aScoreDatas[nID].m_nResultPoint - m_aScoreDatas[nID].m_nCurrentPoint;
		}
		else
		{
			m_aScoreDatas[nID].m_fStartTime		= GlobalParam.s_Time;
			m_aScoreDatas[nID].m_nStartPoint	= m_aScoreDatas[nID].m_nCurrentPoint;
			m_aScoreDatas[nID].m_nAddPoint		= nAddPoint;
			// A fresh count targets the team's live junk total rather than current plus gain, so
			// the end value matches BattleUtility.
			m_aScoreDatas[nID].m_nResultPoint	= BattleUtility.GetTeamJunkPoint( eTeamID );
			m_aScoreDatas[nID].m_bIsCountFlag	= true;
		}
	}

	protected override void Close()
	{
		for( int i = 0; i < m_aScoreDatas.Length; i++ )
		{
			// Clears every count field and shows "0" on both panels.
			m_aScoreDatas[i].m_bIsCountFlag = false;
			m_aScoreDatas[i].m_nAddPoint = 0;
			m_aScoreDatas[i].m_nCurrentPoint = 0;
			m_aScoreDatas[i].m_nResultPoint = 0;
			m_aScoreDatas[i].m_nStartPoint = 0;
			string strValue = "0";
			m_aScoreDatas[i].m_cValue.text = strValue;
			m_aScoreDatas[i].m_fStartTime = 0.0f;
			m_aScoreDatas[i].m_fSystemTime = 0.0f;
		}

		EffectManager.StopEffect( ref m_nWinEffectHandle );

		SetActive( false );
	}
}
