/*! @file AISearchEnum.cs
 *  @brief 探索結果を格納するenum定義.
 *  @date 2015/12/10
 */

//-------------------------------------------------------------------------------------------------
namespace AI_Search
{
    /// <summary>
    /// Members take implicit values from 0 upward in declaration order, so inserting one in the
    /// middle shifts every later value, including eNOT_SET and eMAX, and any value stored or
    /// compared as an integer would then name a different entry.
    /// </summary>
    public enum EPRIORITY
    {
        /// <summary>
        /// eNONE is 0, so a default-initialized field of this type reads as eNONE.
        /// </summary>
        eNONE,                                 //!< 探索なし（どれかが探索されなければならない）
        eNEXT_STATE,                           //!< 予約状態
        eATTACK_ANYONE_DODGE_AROUND,           //!< 周りを晒してる奴を倒す（ポイント・納品）
        eMETEORJUNK,                           //!< 玉落ちするやつを狙う
        eMETEORJUNK_CLASHED,                   //!< すでに発生している隕石に乗る
        eEVENT_CHARA,                          //!< 特定キャラを攻撃する
        eWHALE,                                //!< 超接近したとき謎の行動をとる
        eCOL_CHARA,                            //!< すれ違いざまに攻撃する
        eRANK_CHANGE,                          //!< 勝ち馬に乗る
        eEVOLUTION,                            //!< 進化する
        eCHECK_STATE,                          //!< ※未確認状態
        eINVINCIBLE,                           //!< 無敵状態
        ePLAYER_ATTACK,                        //!< プレイヤーが走っている奴を攻撃する
        eRARE,                                 //!< 希少アイテム優先
        eITEM,                                 //!< 指定アイテム優先
        eSHOP,                                 //!< アイテムショップ優先
        eCUBE_PUSH,                            //!< キューブ押し
        eCUBE_MOVE,                            //!< キューブ拾う
        eRAMDOM_MOVE,                          //!< ランダム移動（プレイヤーに取りに行かせる）
        eESCAPE_PLAYER,                        //!< プレイヤー逃げ
        eJS_ALLY_DELIVERY,                     //!< JSルール味方納品行動
        eJS_ENEMY_STEAL_POINT,                 //!< JSルール敵盗む行動
        eJS_DEFENCE_ALLY_AREA,                 //!< JSルール味方領域防衛行動

        /// <summary>
        /// The blank line only groups members; ePLAYER_MOVE continues the count at 23, right after
        /// eJS_DEFENCE_ALLY_AREA at 22.
        /// </summary>
        ePLAYER_MOVE,                          //!< プレイヤー攻撃失敗後の移動（プレイヤー）
        eAROUND_GIMMICK_PANEL,                 //!< 周囲ギミック
        /// <summary>
        /// eARROW_CUBE_MOVE (25) is a separate value from eCUBE_MOVE (17), even though both carry
        /// the same description.
        /// </summary>
        eARROW_CUBE_MOVE,                      //!< キューブ拾う
        eARROW_PLAYER_ATTACK,                  //!< 失敗矢印
        eARROW_ITEM,                           //!< 緊急アイテム
        eARROW_RARE,                           //!< 緊急レアアイテム

        /// <summary>
        /// The three rush-version members take 29 through 31.
        /// </summary>
        ePLAYER_MOVE_RUSH_MODE_VER,            //!< プレイヤー攻撃失敗後の移動（対プレイヤー同士）
        ePLAYER_ATTACK_RUSH_VER,               //!< プレイヤーが走っている奴を攻撃する（対プレイヤー同士）
        ePLAYER_ESCAPE_RUSH_VER,               //!< プレイヤー逃げ（対プレイヤー同士）

        /// <summary>
        /// eNOT_SET is 32 and is a different value from eNONE (0) despite the matching description;
        /// eMAX that follows is 33, the count of members before it.
        /// </summary>
        eNOT_SET,                           //!< 探索なし
        eMAX,                               //!< 探索なし
    };
//-------------------------------------------------------------------------------------------------
}
//-------------------------------------------------------------------------------------------------
//---<EOF>---
