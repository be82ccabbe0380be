/*
 * Shows the rush mode ranking panel. Start looks up the Text fields under five score rows and
 * hides the canvas. Open then fills those fields from the save data and the user name and enables
 * the canvas. The first row shows a full breakdown of the best run, while rows two to five show
 * only wave, total points and date. Open must run after Start, because it writes through the
 * references that Start caches. Close and IsOpend act only on the canvas's enabled flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeBattlePrepareScreen_RushModeRanking : MonoBehaviour
{
	/// <summary>
	/// Cached Text references for one ranking row. Rows after the first set only m_cTrans, m_cWave,
	/// m_cSumPoint and m_cDateTime, so their other fields stay null.
	/// </summary>
	private class RankingData
	{
		public Transform	m_cTrans				= null;
		public Text			m_cWave					= null;
		public Text			m_cPlayTime				= null;
		public Text			m_cEnemyDestroyCount	= null;
		public Text			m_cMaxComboCount		= null;

		public Text			m_cEnemyPoint			= null;
		public Text			m_cWavePoint			= null;
		public Text			m_cComboPoint			= null;
		public Text			m_cDestroyPoint			= null;
		public Text			m_cSumPoint				= null;
		public Text			m_cDateTime				= null;
	};

	private Canvas			m_cCanvas				= null;
	private Text			m_cUserName				= null;
	/// <summary>
	/// Five rows, one per rank. Index i is bound to the child named Score_ plus i in two digits
	/// (Score_03 for i = 3) and is read from index i of each saved ranking list.
	/// </summary>
	private RankingData[]	m_aRankingList			= new RankingData[5];

	//=============================================================
	// 初期化関連
	//=============================================================
	void Start()
	{
		// ユーザー名
		m_cUserName = UIUtility.GetComponent<Text>( transform, "Text_UserName_Value" );

		// ランキング１位
		m_aRankingList[0] = new RankingData();
		m_aRankingList[0].m_cTrans				= UIUtility.GetComponent<Transform>(	transform, "Score_00" );
		m_aRankingList[0].m_cWave				= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_Wave_Value" );
		m_aRankingList[0].m_cPlayTime			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_PlayTime_Value" );
		m_aRankingList[0].m_cMaxComboCount		= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_MaxComboCount_Value" );
		m_aRankingList[0].m_cEnemyDestroyCount	= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_EnemyDestroyCount_Value" );
		m_aRankingList[0].m_cEnemyPoint			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_EnemyPoint_Value" );
		m_aRankingList[0].m_cWavePoint			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_WavePoint_Value" );
		m_aRankingList[0].m_cComboPoint			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_ComboPoint_Value" );
		m_aRankingList[0].m_cDestroyPoint		= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_DestroyPoint_Value" );
		m_aRankingList[0].m_cSumPoint			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_SumPoint_Value" );
		m_aRankingList[0].m_cDateTime			= UIUtility.GetComponent<Text>(			m_aRankingList[0].m_cTrans,	"Text_Time_Value" );

		// ランキング2～5位
		for( int i=1; i<m_aRankingList.Length; i++ )
		{
			m_aRankingList[i] = new RankingData();
			// The loop starts at 1 because row 0 was set up above with its extra detail fields.
			m_aRankingList[i].m_cTrans			= UIUtility.GetComponent<Transform>(	transform, "Score_" + i.ToString("00") );
			m_aRankingList[i].m_cWave			= UIUtility.GetComponent<Text>(			m_aRankingList[i].m_cTrans,	"Text_Wave_Value" );
			m_aRankingList[i].m_cSumPoint		= UIUtility.GetComponent<Text>(			m_aRankingList[i].m_cTrans,	"Text_SumPoint_Value" );
			m_aRankingList[i].m_cDateTime		= UIUtility.GetComponent<Text>(			m_aRankingList[i].m_cTrans,	"Text_Time_Value" );
		}

		m_cCanvas = GetComponent<Canvas>();
		// The panel starts hidden, and only Open makes it visible.
		m_cCanvas.enabled = false;
	}

	//=============================================================
	// 開く・閉じる
	//=============================================================
	public void Open()
	{
		SaveGameData cSaveData = GameParam.GetSaveData();

		// １位のランキングを表示
		m_aRankingList[0].m_cWave.text					= cSaveData.m_aRushWaveScoreList[0].ToString();
		m_aRankingList[0].m_cSumPoint.text				= cSaveData.m_aRushSumPointScoreList[0].ToString();

		m_aRankingList[0].m_cMaxComboCount.text			= cSaveData.m_nRushMaxComboCount.ToString();
		m_aRankingList[0].m_cEnemyDestroyCount.text		= cSaveData.m_nRushEnemyDestroyCount.ToString();

		// The saved play time is a count of seconds, and only the Minutes and Seconds parts of the
		// span are shown, so hours are dropped. For example, 3725 seconds is 1 h 2 min 5 s and
		// shows as 2 and 05.
		TimeSpan cPlayTimeSpan = new TimeSpan( 0, 0, cSaveData.m_nRushPlayTime );
		int nMinute = cPlayTimeSpan.Minutes;
		int nSeconds = cPlayTimeSpan.Seconds;
		// The unit text holds {MINUTE} and {SECONDS} placeholders, which are replaced in two
		// passes. Seconds are zero-padded to two digits.
		m_aRankingList[0].m_cPlayTime.text = GameTextManager.GetText(GameText.EGAMEID.eBATTLE_RUSH_RESULT_PLAYTIME_UNIT).Replace( "{MINUTE}",	nMinute.ToString() );
		m_aRankingList[0].m_cPlayTime.text = m_aRankingList[0].m_cPlayTime.text.Replace( "{SECONDS}", nSeconds.ToString("00") );

		m_aRankingList[0].m_cEnemyPoint.text	= cSaveData.m_nRushEnemyPoint.ToString();

		// Each point value is a saved count times a coefficient from ValueDefineManager, so wave
		// 12 with a coefficient of 100 shows 1200. The sum shown above is the saved value, not the
		// total of these.
		m_aRankingList[0].m_cWavePoint.text		= ( cSaveData.m_aRushWaveScoreList[0] * ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_WAVE_POINT_COEFFICIENT ) ).ToString();
		
		m_aRankingList[0].m_cDestroyPoint.text	= ( cSaveData.m_nRushEnemyDestroyCount * ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_DESTROY_POINT_COEFFICIENT ) ).ToString();
		
		m_aRankingList[0].m_cComboPoint.text	= ( cSaveData.m_nRushMaxComboCount * ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_COMBO_POINT_COEFFICIENT ) ).ToString();

		// A stored time of 0 or less means no run is recorded for this rank, so placeholder text
		// is shown instead of a date formatted with the localized pattern.
		if( cSaveData.m_aRushScoreDateTimeList[0] > 0 )
		{
			DateTime cDateTime = GameParamUtil.ConvertUnixTimeToDateTime(cSaveData.m_aRushScoreDateTimeList[0]);
			m_aRankingList[0].m_cDateTime.text = cDateTime.ToString(GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_RUSH_RANKING_DATETIME));
		}
		else
		{
			m_aRankingList[0].m_cDateTime.text = GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_RUSH_RANKING_DATETIME_INIT);
		}

		// ２～５位のランキングを表示
		for( int i=1; i<m_aRankingList.Length; i++ )
		{
			m_aRankingList[i].m_cWave.text = cSaveData.m_aRushWaveScoreList[i].ToString();
			m_aRankingList[i].m_cSumPoint.text = cSaveData.m_aRushSumPointScoreList[i].ToString();

			if( cSaveData.m_aRushScoreDateTimeList[i] > 0 )
			{
				DateTime cDateTime = GameParamUtil.ConvertUnixTimeToDateTime(cSaveData.m_aRushScoreDateTimeList[i]);
				m_aRankingList[i].m_cDateTime.text = cDateTime.ToString(GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_RUSH_RANKING_DATETIME));
			}
			else
			{
				m_aRankingList[i].m_cDateTime.text = GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_RUSH_RANKING_DATETIME_INIT);
			}
		}

		// ユーザー名の取得
		m_cUserName.text = GameParam.s_strUserName;

		m_cCanvas.enabled = true;
	}
	public void Close()
	{
		m_cCanvas.enabled = false;
	}
	public bool IsOpend()
	{
		return( m_cCanvas.enabled );
	}
}
