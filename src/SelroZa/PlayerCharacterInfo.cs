/*
 * Serializable records for player character settings, wrapped as an array by
 * PlayerCharacterInfoMstd; each row lists its character IDs plus respawn box and UI timing values.
 */
namespace SelroZa
{
	// プレイヤーキャラクター情報
	[System.Serializable]
	public class PlayerCharacterInfoMstd : MstdBase
	{
		public PlayerCharacterInfo[]			data;			//!< プレイヤーキャラクター情報
	}

	[System.Serializable]
	public class PlayerCharacterInfo : InfoBase
	{
		public long							name;			//!< 名前のラベルID
		public long[]						characters;		//!< 対応するキャラクターのID
		public float						response_box_fall_speed;		//!< レスポンスBOXの落下速度
		public float						respawn_ui_open_time;			//!< リスポーンUIが開くまでの時間
		public float						respawn_box_open_wait_time;     //!< リスポーンBOX開くまでの時間
	}
}
