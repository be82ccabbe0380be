//-----------------------------------------------
/// SaveGameData.cs
/// セーブ用ゲームパラメータクラス
//-----------------------------------------------
using UnityEngine;

/// <summary>
/// Serialized as a whole with UtilMsgPack by ScrapDollFileSystem. Its arrays are sized in
/// GameParam.SetDefaultSaveData and padded to the current lengths by SetDefaultParam after an older
/// save is loaded, so a new array field needs an entry in both places.
/// </summary>
public class SaveGameData
{
	//バージョン
	public int		m_nVersion;

	//ブロック開放適用
	public int[]	m_aUnlockCubeList;

	//スキン開放フラグ適用
	public bool[]	m_aUnlockSkinList;

	//キャラ開放フラグ適応
	public bool[]	m_aUnlockCharacterList;

	//ステージパック開放フラグ
	public bool[]	m_aUnlockStagePackList;

	//残ライフリスト
	public int[]	m_aRestLifeList;

	//アイテムパワーアップ
	public int[]	m_aItemPushPowerupList;
	/// <summary>
	/// Like the other two power-up arrays, it is allocated and padded to four entries.
	/// </summary>
	public int[]	m_aItemMoveSpeedPowerupList;
	public int[]	m_aItemSuctionPowerupList;

	//ミッション選択インデックス
	public int		m_nSelectMissionIndex;

	//ミッションタイプ
	public int		m_nSelectMissionType;

	public bool		m_bClearMission;
	//キャラごとの最大クリア済みミッション
	public int[]	m_aClearMissionIndex;

	//ミッションのバトルデータが存在した
	public bool		m_bExistsMissionBattleData;

	//難易度ハード専用現在のステージインデックス
	public int		m_nMissionStageCycleIndex;

	//ジャンクポイント総数
	public int		m_nJunkPoint;

	//チュートリアル完了
	public bool		m_bCompleteTutorial;

	//言語
	public int		m_nLangauge;

	//ミッションモードクリア回数(キャラごと)
	public int[]	m_aMissionClearCount;

	public int		m_nMissionHardOnePersonClearCount;

	//バトルのプレイ回数
	public int[]	m_aBattlePlayedCount;

	//総撃破数(スコア更新時の操作キャラクターのスコア加算)
	public int		m_nEnemyDestroyCount;

	//総フレンドリーファイア数(スコア更新時の操作キャラクターのスコア加算)
	public int		m_nAllyDestroyCount;

	//ジャンクポイント総数が最大値から始める予定コンテンツか
	public bool		m_bAllJunkPointMaxStart;

	// ギミックの落下の総撃破数(スコア更新時の操作キャラクターのスコア加算)
	public int		m_nBlockFallDestroyCount;

	// ジャンクポイントのハイスコア(手に入れたハイスコア)
	public int		m_nJunkPointHighScore;

	// バトルを誰にも倒されなかったか
	public bool		m_bBattleNotDestroy;

	//システムフラグ
	//ビットフラグを想定して実装してください
	public int[]	m_aSystemFlags;

	//ショップコンテンツ開放フラグリスト
	public bool[]	m_aShopContentsUnlockFlags;

	//余っている復活回数
	public int		m_nRemainContinueCount;

	//体験版でのランダムバトル残りプレイできる回数
	public int		m_nTrialVersion_CanBattlePlayCount;

	//ゴミラッシュカウント
	public int[]	m_aRushSumPointScoreList;
	/// <summary>
	/// The two rush score arrays and the date-time list below are each allocated and padded to five
	/// entries.
	/// </summary>
	public int[]	m_aRushWaveScoreList;
	/// <summary>
	/// Held as long, and padded with 0L when an older save is extended.
	/// </summary>
	public long[]	m_aRushScoreDateTimeList;

	public int		m_nRushEnemyDestroyCount;
	public int		m_nRushPlayTime;
	public int		m_nRushMaxComboCount;
	public int		m_nRushEnemyPoint;
}
