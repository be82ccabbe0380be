/*
 * Serializable skin database rows, wrapped as an array by CharacterSkinInfoMstd.
 * CharacterSkinManager looks rows up by id or label_hash and builds material load paths from the
 * string fields.
 */
namespace SelroZa
{
	[System.Serializable]
	public class CharacterSkinInfoMstd : MstdBase
	{
		public CharacterSkinInfo[]		data;
	}

	// キャラクタースキン
	[System.Serializable]
	public class CharacterSkinInfo : InfoBase
	{
		public long			player;						//!< PLAYER
		public long			name;						//!< キャラクター名
		/// <summary>
		/// CharacterSkinManager loads folder immediately followed by a material name with no
		/// separator added, so folder must carry any trailing slash the path needs.
		/// </summary>
		public string		folder;						//!< マテリアルのフォルダー
		public string		lv1_material_name;			//!< Lv1マテリアルの名前
		/// <summary>
		/// A null or empty Lv3 name makes CharacterSkinManager skip the second body material,
		/// leaving that slot null.
		/// </summary>
		public string		lv3_material_name;			//!< Lv3マテリアルの名前
		public long			shop_content_icon;			//!< ショップ内アイコン	

		public long			battleprepare_chara_bg_00;	//!< キャラクター選択背景
		public long			battleprepare_chara_readyok;//!< プレイヤー選択：『準備ＯＫ！』

		public long			battleprepare_teamsettings_chara_panel;	//!< チーム設定：立ち絵パネル
		public long			battleprepare_teamsettings_ok_panel;	//!< チーム設定：OKパネル							

		public long			bat_crush;					//!< 失敗演出
		public long			bat_response_icon;			//!< キャラクターのクローズドアップ							
		public long			bat_kill_cutin_left;		//!< キルカットイン（キラーを取るキャラの勝利時,左側）									
		public long			bat_kill_cutin_right;		//!< キルカットイン（キラーを取られる側の勝利時,右側）							
		public long			bat_kill_icon;				//!< キル数のアイコン画像						
		public long			bat_player_panel;			//!< プレイヤー画面左上						
		public long			bat_player_panel_team;		//!< プレイヤー画面左上（team)							
		public long			bat_player_panel_off;		//!< プレイヤー画面左上off						
		public long			bat_player_panel_off_team;	//!< プレイヤー画面左上(team)off							
		public long			bat_player_score_off;		//!< プレイヤー画面左上（スコア,xxキル)						
		public long			bat_player_score_on;		//!< プレイヤー画面左上（スコア,xxキル)						
		public long			bat_player_evolution_chara;	//!< 進化ＵＩのキャラクター立ち絵
		public long			bat_player_evolution_bg_00;	//!< 進化ＵＩの背景00						
		public long			bat_player_evolution_bg_01;	//!< 進化ＵＩの背景01						
		public long			bat_survival_team_life_icon;			//!< サバイバルの残機						
		/// <summary>
		/// Becomes part of three my-block paths, after the myblock folder prefix and before the
		/// suffixes 00, 01 and 02.
		/// </summary>
		public string		my_block_material_name;		//!< マイブロックマテリアル名
		
		public long			cube_push_effect_lv1;		//!< キューブ押しエフェクトLv1(通常）
		public long			cube_push_effect_lvmax;		//!< キューブ押しエフェクトLvMax(通常）
		public long			cube_move_effect	;       //!< キューブ移動エフェクト(移動)
		public long			charge_effect		;       //!< チャージエフェクト
		public long			charge_finish_effect;       //!< チャージ完了エフェクト
		public long			chara_dead_effect;			//!< 死亡エフェクト			
		public long			suction_powerup_effect;		//!< 吸った時のエフェクト			
	}
}
