//-----------------------------------------------
/// BattleGameParam.cs
/// バトルのゲームパラメータクラス
//-----------------------------------------------
using UnityEngine;

/// <summary>
/// One instance is created by GameParam.SetDefaultParam, and GameParam reads and writes it through
/// its static accessors.
/// </summary>
public class BattleGameParam
{
	/// <summary>
	/// Upper bound that GameParam.SetPlayerMaxHpStock clamps to, so a requested stock of 7 is
	/// stored as 5.
	/// </summary>
	public const int MAX_PLAYER_HP_STOCK_COUNT	= 5;

	//参加人数
	public int				m_nPlayerJoinCount;

	// プレイヤーのライフ数 (プレイ回数)
	public int				m_nPlayerMaxHpStock;

	// 選択ルール情報
	public EBATTLE_MODE		m_eBattleMode				= EBATTLE_MODE.eSURVIVAL;
	/// <summary>
	/// Each battle mode has its own rule object, and GetRuleParam picks one of these four by mode.
	/// </summary>
	public BattleRuleGameParam		m_cPointParam		= new BattleRuleGameParam();
	public BattleRuleGameParam		m_cSurvivalParam	= new BattleRuleGameParam();
	public BattleRuleGameParam		m_cJunkStealParam	= new BattleRuleGameParam();
	public BattleRuleGameParam		m_cBossBattleParam	= new BattleRuleGameParam();


	/// <summary>
	/// Any mode other than the four listed returns null, and GameParam.SetDefaultBattleRule
	/// dereferences the result.
	/// </summary>
	public BattleRuleGameParam		GetRuleParam( EBATTLE_MODE eMode )
	{
		switch( eMode )
		{
		case EBATTLE_MODE.ePOINT:
			return m_cPointParam;
		case EBATTLE_MODE.eSURVIVAL:
			return m_cSurvivalParam;
		case EBATTLE_MODE.eJUNK_STEAL:
			return m_cJunkStealParam;
		case EBATTLE_MODE.eBOSS:
			return m_cBossBattleParam;
		default:
			return null;
		}
	}
}

// ルールパラメータ
public class BattleRuleGameParam
{
	public int	m_nLimiteTime;
	public int	m_nPlayerLife;
	/// <summary>
	/// UI selector indices, from which SetDefaultBattleRule derives the real values: time index 1
	/// gives (1+1)*60 = 120, and life index 2 gives 3.
	/// </summary>
	public int	m_nUILimiteTimeIndex;
	public int	m_nUIPlayerLifeIndex;

	/// <summary>
	/// SetDefaultBattleRule replaces this array with a fresh zero-filled one of four entries.
	/// </summary>
	public int[]	m_anDefaultPoints = new int[4];	// 初期所持点
}

// アイテムパラメータ
public class BattleItemGameParam
{
	// アイテム出現の確認用
	public enum EAPPEAR_ITEM_ID
	{
		eATTACK_POWER_UP,
		eSUCTION_POWER_UP,
		eMOVE_SPEED_POWER_UP,
		eULTIMATE_DISK,
	}
	public bool		m_bAppear = true;
	/// <summary>
	/// Indexed by EAPPEAR_ITEM_ID values 0 to 3; SetDefaultItemSetting sets every entry to true.
	/// </summary>
	public bool[]	m_abItemAppear = new bool[4];
}
