//-----------------------------------------------
/// PlayerGameParam.cs
/// 遊ぶユーザーのゲームパラメータクラス
//-----------------------------------------------
using UnityEngine;

//-----------------------------------------------
// ユーザー用バトル結果パラメータ
//-----------------------------------------------
public class BattleResultPlayerGameParam
{
	public int		m_nJunkPoint;
	public int		m_nAllJunkPoint;
	public int		m_nRareJunkPoint;
	public int		m_nSelfDestroyCount;
	public int		m_nEnemyDestoryCount;
	public int		m_nDeliveryPoint;
	public int		m_nStealPoint;
	/// <summary>
	/// Fixed at four entries when the object is constructed.
	/// </summary>
	public int[]	m_aPlayerDestroyCountList = new int[4];
}

/// <summary>
/// One instance per player slot, created four times by GameParam.SetDefaultParam, which sets the
/// team index to the slot number and the skin to slot plus one. Players start in CPU mode.
/// </summary>
public class PlayerGameParam
{
	//プレイヤー操作種別
	public enum EMODE_TYPE
	{
		ePLAYER,
		/// <summary>
		/// m_nModeIndex stores these values as an int: 0 for a player and 1 for the CPU.
		/// </summary>
		eCPU
	}

	//スキン種別
	public int		m_nSkinID;
	
	//キャラクター種別
	public int		m_nCharacterID;
	
	//キャンパスのブロック種別
	public int		m_nGimmickCubeID;
	
	//プレイヤー操作タイプ(0=プレイヤー,1=CPU,他は予約枠)
	public int		m_nModeIndex = (int)EMODE_TYPE.eCPU;
	
	//所属チームインデックス
	public int		m_nTeamIndex;

	//アイテムで強化したパラメータ
	public int		m_nItemPushPowerup;
	public int		m_nItemMoveSpeedPowerup;
	public int		m_nItemSuctionPowerup;

	//RatingGameParam...
	public int		m_nJunkPoint;
	public int		m_nEnemyDestroyCount;
	public int		m_nAllyDestroyCount;
	public int		m_nBlockFallDestroyCount;
	public int		m_nRushEnemyPoint;
	public int		m_nRushMaxComboCount;

	//コンストラクタ
	public PlayerGameParam(){}
}
