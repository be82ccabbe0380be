//! @cond Doxygen_Suppress
using UnityEngine;
namespace Effect
{
    //! 表示タイプ
    public enum EEFFECTATTACH
    {
        /// <summary>
        /// eID_NULL is 0 and eID_MAX is 5, so the valid attach types are 1 to 4.
        /// </summary>
        eID_NULL,                   	//!< NULL	
        eID_FULL,                       //!< 座標およびローテーション追従.	
        eID_POS,                        //!< 座標追従.	
		eID_ONCE_POS_ROT ,              //!< 位置一度だけ合わせる.
        eID_ONCE_POS_ROT_ONLY ,         //!< 位置一度だけ合わせて座標をこれから動かさない.
        eID_MAX ,                       //!< MAX
    };

    //! エフェクトのID設定
    public enum EEFFECTID
    {
        /// <summary>
        /// Every value is set explicitly and neither runs in sequence nor follows source order. A
        /// new effect needs a number not already in use, because the compiler accepts duplicate
        /// values without a warning.
        /// </summary>
        eID_NULL						= 0, 					//!< NULL 
        /// <summary>
        /// Numbers such as 2, 4 and 6 are unused, so a loop from 0 to eID_MAX meets values with no
        /// name. An array indexed by ID needs eID_MAX slots, not one per entry.
        /// </summary>
        eID_STURN						= 1, 					//!< ドール爆発
		eID_CHARGE_01					= 3, 					//!< ドール破裂
		eID_APPEAL_RARE					= 5, 					//!< スペシャルアイテムBOX シャング！！
		eID_BREAK_DOLL					= 7, 					//!< ドール破裂
		eID_HIT_CUBE					= 8, 					//!< HIT時のエフェクト(キューブ用)
		eID_HIT_DOLL					= 9, 					//!< HIT時のエフェクト(ドール用)
		eID_LVUP_3						= 13, 					//!< 必殺1段目
		eID_ITEM_SET_ARROW				= 15, 					//!< アイテム矢印
		eID_ITEM_SET_BOMB				= 16, 					//!< アイテム爆弾
		eID_PANEL_ARROW					= 17, 					//!< パネル矢印
		eID_PANEL_BOMB					= 18, 					//!< パネル爆弾
		eID_CHARGE_FINISH				= 19, 					//!< 必殺1段目
		eID_CHARGE_NOW_01				= 23, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_02				= 24, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_03				= 25, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_04				= 26, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		/// <summary>
		/// The charge-wait group is split: entries 01 to 04 are 23 to 26 and 05 to 08 are 94 to 97.
		/// Adding an offset to 01 does not give the later numbers.
		/// </summary>
		eID_CHARGE_NOW_05				= 94, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_06				= 95, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_07				= 96, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
		eID_CHARGE_NOW_08				= 97, 					//!< 必殺ブロックアイテムチャージ待機中エフェクト
        /// <summary>
        /// The enemy variant is 114, away from the rest of this group.
        /// </summary>
        eID_CHARGE_NOW_ENEMY_00         = 114,                  //!< 必殺ブロックアイテムチャージ待機中エフェクト（敵用）

		eID_ARROW_ANNOUNCE_TOP			= 31, 					//!< 矢印警告エフェクト
		eID_ARROW_ANNOUNCE_BOTTOM		= 32, 					//!< 矢印警告エフェクト
		eID_ARROW_ANNOUNCE_LEFT			= 33, 					//!< 矢印警告エフェクト
		eID_ARROW_ANNOUNCE_RIGHT		= 34, 					//!< 矢印警告エフェクト
		eID_SUCTION						= 35, 					//!< キューブキャッチ成功エフェクト
		eID_CUBE_LANDING				= 37, 					//!< キューブ着地2のエフェクト
		eID_APPEAL_ITEM_BOX             = 38,                   //!< アイテムボックス演出
		eID_APPEAL_ITEM_BOX_ULTIMATE    = 110,                  //!< アイテムボックス演出（ウルトラアイテム用）
		/// <summary>
		/// Only CHARGE01 and CHARGE03 are named. Players 1 to 4 step by 3 from 39 (39, 42, 45, 48),
		/// and players 5 to 8 step by 3 from 82 (82, 85, 88, 91).
		/// </summary>
		eID_CUBE_PLAYER01_CHARGE01		= 39, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER01_CHARGE03		= 41, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER02_CHARGE01		= 42, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER02_CHARGE03		= 44, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER03_CHARGE01		= 45, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER03_CHARGE03		= 47, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER04_CHARGE01		= 48, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER04_CHARGE03		= 50, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER05_CHARGE01		= 82, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER05_CHARGE03		= 84, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER06_CHARGE01		= 85, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER06_CHARGE03		= 87, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER07_CHARGE01		= 88, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER07_CHARGE03		= 90, 					//!< 必殺ブロックレベル3発動中エフェクト
		eID_CUBE_PLAYER08_CHARGE01		= 91, 					//!< 必殺ブロックレベル1発動中エフェクト
		eID_CUBE_PLAYER08_CHARGE03		= 93, 					//!< 必殺ブロックレベル3発動中エフェクト
        /// <summary>
        /// The enemy pair is 111 and 113, again two apart.
        /// </summary>
        eID_CUBE_ENEMY00_CHARGE01       = 111,                  //!< 必殺ブロックレベル1発動中エフェクト（敵用）
        eID_CUBE_ENEMY00_CHARGE03       = 113,                  //!< 必殺ブロックレベル3発動中エフェクト（敵用）

		eID_DOLL_CRUSH					= 51, 					//!< ヒビ入るエフェクト
		eID_PANEL_DECELERATION			= 52, 					//!< パネル配置時エフェクト
		eID_ITEM_OIL					= 53, 					//!< オイルエフェクト
		eID_ITEM_SUCTION				= 54, 					//!< 吸引エフェクト
		/// <summary>
		/// Trajectories for players 1 to 4 are 55 to 58, those for players 5 to 8 are 102 to 105,
		/// and the enemy one is 117.
		/// </summary>
		eID_PUSH_TRAJECTORY_PLAYER01	= 55, 					//!< プレイヤー1の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER02	= 56, 					//!< プレイヤー2の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER03	= 57, 					//!< プレイヤー3の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER04	= 58, 					//!< プレイヤー4の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER05	= 102,					//!< プレイヤー5の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER06	= 103,					//!< プレイヤー6の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER07	= 104,					//!< プレイヤー7の押した軌跡
		eID_PUSH_TRAJECTORY_PLAYER08	= 105,					//!< プレイヤー8の押した軌跡
        eID_PUSH_TRAJECTORY_ENEMY00     = 117,                  //!< プレイヤー9の押した軌跡(タンデム敵用)

        eID_APPEAL_JUNK_METEOR			= 59, 					//!< キューブ重なりストック数UI
		eID_CUBE_NOTIFICATION 			= 60,					//!< キューブ取得アナウンスエフェクト
		eID_THROW_BOMB					= 61, 					//!< 爆弾を投げる
		eID_RESULT_CONFETTI				= 62, 					//!< リザルトで出す紙吹雪エフェクト
		eID_CUBE_CREATE					= 63, 					//!< キューブがジャンクから生み出される際のエフェクト
		/// <summary>
		/// Restore effects are 64 to 67 for players 1 to 4, 106 to 109 for players 5 to 8, and 123
		/// to 126 for the four enemies.
		/// </summary>
		eID_CHARA_DEAD_PLAYER01			= 64, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER02			= 65, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER03			= 66, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER04			= 67, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER05			= 106, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER06			= 107, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER07			= 108, 					//!< 必殺アイテムプレイヤー復元
		eID_CHARA_DEAD_PLAYER08			= 109, 					//!< 必殺アイテムプレイヤー復元
        eID_CHARA_DEAD_ENEMY_01         = 123,                  //!< 必殺アイテム敵復元
        eID_CHARA_DEAD_ENEMY_02         = 124,                  //!< 必殺アイテム敵復元
        eID_CHARA_DEAD_ENEMY_03         = 125,                  //!< 必殺アイテム敵復元
        eID_CHARA_DEAD_ENEMY_04         = 126,                  //!< 必殺アイテム敵復元

		/// <summary>
		/// Only players 1 to 4 have a suction-invoke effect, 68 to 71.
		/// </summary>
		eID_ITEM_SUCTION_INVOKE_PLAYER_01	= 68,				//!< 吸引アイテム使用「吸収」
		eID_ITEM_SUCTION_INVOKE_PLAYER_02	= 69,				//!< 吸引アイテム使用「吸収」
		eID_ITEM_SUCTION_INVOKE_PLAYER_03	= 70,				//!< 吸引アイテム使用「吸収」
		eID_ITEM_SUCTION_INVOKE_PLAYER_04	= 71,				//!< 吸引アイテム使用「吸収」
		eID_ITEM_SPEED					= 72,					//!< スピードアップアイテム取得時出るエフェクト
		eID_TILE_FLASH					= 73, 					//!< ライトパネル下エフェクト
		eID_TILE_LIGHT					= 74, 					//!< ライトパネルの光エフェクト
		eID_ITEM_LOST					= 75,					//!< アイテム未使用で消失時エフェクト
		eID_JUNK_METEOR_FALL_WALL		= 76, 					//!< 壁ドンエフェクト

		eID_ITEM_LIFE					= 118,					//!< ライフ回復エフェクト
		eID_PANEL_DECELERATION_ACTIVATE	= 119,					//!< オイルパネル玉ドンエフェクト
		eID_ITEM_ULTIMATE				= 120,					//!< ウルトラアイテムの玉ドン、取得時エフェクト
        eID_JS_LOOTING                  = 121,                  //!< JSルール略奪エフェクト
        eID_JS_DELIVERY                 = 122,                  //!< JSルール納品エフェクト

        /// <summary>
        /// This entry is declared before 127 but holds 128, which splits the challenge trajectory
        /// group below.
        /// </summary>
        eID_RESULT_CHARA_EXPLOSION      = 128,                  //!< キャラの下につくリザルト放射状エフェクト

        /// <summary>
        /// 1P is 127 and 2P to 8P are 129 to 135. Adding the player offset to the 1P value is off
        /// by one from 2P on, since 127 + 1 = 128 is the result explosion.
        /// </summary>
        eID_PUSH_TRAJECTORY_02_CL_01    = 127,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 1P
        eID_PUSH_TRAJECTORY_02_CL_02    = 129,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 2P
        eID_PUSH_TRAJECTORY_02_CL_03    = 130,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 3P
        eID_PUSH_TRAJECTORY_02_CL_04    = 131,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 4P
        eID_PUSH_TRAJECTORY_02_CL_05    = 132,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 5P
        eID_PUSH_TRAJECTORY_02_CL_06    = 133,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 6P
        eID_PUSH_TRAJECTORY_02_CL_07    = 134,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 7P
        eID_PUSH_TRAJECTORY_02_CL_08    = 135,                  // 押されたときのキャラ軌跡エフェクト チャレンジ版 8P
                                                                
        /// <summary>
        /// The challenge groups below are unbroken blocks of eight: charge 136 to 143, aura03 144
        /// to 151 and aura04 152 to 159. In these, 1P + (player - 1) gives the right ID.
        /// </summary>
        eID_CHARGE02_CL_01              = 136,                  // キャラ下のチャージエフェクト チャレンジ版 1P
        eID_CHARGE02_CL_02              = 137,                  // キャラ下のチャージエフェクト チャレンジ版 2P
        eID_CHARGE02_CL_03              = 138,                  // キャラ下のチャージエフェクト チャレンジ版 3P
        eID_CHARGE02_CL_04              = 139,                  // キャラ下のチャージエフェクト チャレンジ版 4P
        eID_CHARGE02_CL_05              = 140,                  // キャラ下のチャージエフェクト チャレンジ版 5P
        eID_CHARGE02_CL_06              = 141,                  // キャラ下のチャージエフェクト チャレンジ版 6P
        eID_CHARGE02_CL_07              = 142,                  // キャラ下のチャージエフェクト チャレンジ版 7P
        eID_CHARGE02_CL_08              = 143,                  // キャラ下のチャージエフェクト チャレンジ版 8P
                                                                
        eID_BLOCKAURA03_CL_01           = 144,                  // チャージ継続のムラ光 チャレンジ版 1P
        eID_BLOCKAURA03_CL_02           = 145,                  // チャージ継続のムラ光 チャレンジ版 2P
        eID_BLOCKAURA03_CL_03           = 146,                  // チャージ継続のムラ光 チャレンジ版 3P
        eID_BLOCKAURA03_CL_04           = 147,                  // チャージ継続のムラ光 チャレンジ版 4P
        eID_BLOCKAURA03_CL_05           = 148,                  // チャージ継続のムラ光 チャレンジ版 5P
        eID_BLOCKAURA03_CL_06           = 149,                  // チャージ継続のムラ光 チャレンジ版 6P
        eID_BLOCKAURA03_CL_07           = 150,                  // チャージ継続のムラ光 チャレンジ版 7P
        eID_BLOCKAURA03_CL_08           = 151,                  // チャージ継続のムラ光 チャレンジ版 8P
                                                                
        eID_BLOCKAURA04_CL_01           = 152,                  // チャージMAXのムラ光 チャレンジ版 1P
        eID_BLOCKAURA04_CL_02           = 153,                  // チャージMAXのムラ光 チャレンジ版 2P
        eID_BLOCKAURA04_CL_03           = 154,                  // チャージMAXのムラ光 チャレンジ版 3P
        eID_BLOCKAURA04_CL_04           = 155,                  // チャージMAXのムラ光 チャレンジ版 4P
        eID_BLOCKAURA04_CL_05           = 156,                  // チャージMAXのムラ光 チャレンジ版 5P
        eID_BLOCKAURA04_CL_06           = 157,                  // チャージMAXのムラ光 チャレンジ版 6P
        eID_BLOCKAURA04_CL_07           = 158,                  // チャージMAXのムラ光 チャレンジ版 7P
        eID_BLOCKAURA04_CL_08           = 159,                  // チャージMAXのムラ光 チャレンジ版 8P

        eID_WARP_RDY_01                 = 160,                  // ワープアップ時のワープ出現エフェクト
        eID_WARP_SRC_01                 = 161,                  // ワープアップ時のワープ吸込みエフェクト
        eID_WARP_DST_01                 = 162,                  // ワープアップ時のワープ噴出しエフェクト

        eID_DMG_SMOKE_02                = 163,                  // ダメージ時の煙用エフェクト
        /// <summary>
        /// Related effects are not adjacent. SMOKE_02 is 163 and SMOKE_01 is 174, and the thunder
        /// entries are 164, 165, 170, 171 and 177.
        /// </summary>
        eID_DMG_SMOKE_01                = 174,                  // ダメージ時の煙用エフェクト（惑星チャレンジ用）

        eID_RCV_THUNDER_01              = 164,                  // 天候回復時の雷
        eID_RCV_THUNDER_01_LP           = 170,                  // 天候回復継続時の雷（天序の炎用）
        eID_RCV_THUNDER_02              = 165,                  // 天候回復時の雷（継続用）
        eID_RCV_THUNDER_02_LP           = 171,                  // 天候回復継続時の雷（光塵の霊晶用）
        eID_RCV_THUNDER_03_LP           = 177,                  // 天候回復継続時の雷

        eID_EXPLOSION_01                = 166,                  // 爆発エフェクト

        eID_SIGHTMARKER_01              = 167,                  // レーザーの照準

        eID_SHOCKWAVE_02                = 168,                  // 衝撃波 チャージ完了

        eID_REGENERATION_01             = 169,                  // 再生

        eID_SHOCKWAVE_01                = 172,                  // 衝撃波（4パターン）
        eID_TUTORIAL_MOVEPOINT          = 173,                  // チュートリアル　移動ポイント

        eID_DMG_HIT_01                  = 175,                  // ダメージ被弾（敵Hit専用）
        eID_DMG_HIT_02                  = 176,                  // ダメージ被弾

        eID_REPAIR_01                   = 178,                  // リペア1段目　足元四角リング
        eID_REPAIR_02                   = 179,                  // リペア2段目　エネルギー回復の矢印

        eID_IGNORE_DELIVERY             = 180,                  // ドロップポイント移動時の出現エフェクト
        eID_ADVANTAGE_TERRITORY_01      = 181,                  // 領地優位戦フレーム(青)
        eID_ADVANTAGE_TERRITORY_02      = 182,                  // 領地優位戦フレーム(赤)
        eID_ADVANTAGE_TEAMSCORE_01      = 183,                  // 獲得点数の優位転換エフェクト(青)
        eID_ADVANTAGE_TEAMSCORE_02      = 184,                  // 獲得点数の優位転換エフェクト(赤)

        eID_BOSS_ATTACK_TILE_WARNING    = 185,                  // ロボット攻撃位置予告
        eID_GODPUSH                     = 186,                  // 最大押し上げ用エフェクト
        eID_GODPUSHREADY                = 187,                  // 最大押し下げ用エフェクト
        eID_GODPUSHFALL                 = 188,                  // 最大押し下げ着地
        eID_GODPUSH_CUBELIGHT           = 189,                  // 最大押し出しキューブの光る演出
        eID_COUNT_BLOCK_BOMB            = 190,                  // 爆弾ブロック爆発演出エフェクト

        eID_PANEL_AND_BLOCK_BOMB        = 191,                  // ギミックパネルとの爆弾ブロック演出エフェクト
        eID_JUNK_RARE_APPEAL_02         = 192,                  // 隕石ブロック優位演出
        eID_APPEAL_JUNK_METEOR_02       = 193,                  // 隕石ブロック重なりストック数UI演出

        /// <summary>
        /// With no initializer, eID_MAX takes the preceding member's value plus one: 193 + 1 = 194.
        /// It stays above every ID only while the entry just before it holds the largest number.
        /// </summary>
        eID_MAX ,                       //!< MAX  必ずここは最下層で使用してね
    };
}
//! @endcond
//---<EOF>---
