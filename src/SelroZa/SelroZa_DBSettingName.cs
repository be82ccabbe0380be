/*! @file SelroZa_DBSettingName.cs
 *  @brief 取得のデータベースを格納する場所.
 *  @date 2015/07/01
 */
//-------------------------------------------------------------------------------------------------
using UnityEngine;
using SelroZa;                                                                 // 取得データベース

namespace SelroZa
{
    // -----------------------------------------------------------------------
    /*! @brief データベースID
    *  @date 2015/08/14
    */
    public enum EDB_ID
    {
        /// <summary>
        /// There is no null entry. eDB_EFFECT is 0, so an unset EDB_ID field selects the effect
        /// database.
        /// </summary>
        eDB_EFFECT,             //!< エフェクト
        eDB_GAMETEXT,           //!< ゲームテキスト
        eDB_SOUND_BGM,          //!< ゲーム音源データ
        eDB_SOUND_SE,           //!< ゲーム音源データ
        eDB_VALUE_DEFINE,       //!< ゲーム値格納データ
        eDB_MOTION_EVENT,       //!< モーションイベント
        eDB_STAGE,              //!< ステージデータ
        eDB_JUNK,               //!< ジャンクさ玉
        eDB_CUBE,               //!< キューブ
        eID_ITEM,               //!< アイテム
        eID_UI_ICON,            //!< UIアイコン
        eDB_CHARACTER,          //!< キャラクター
        eDB_PLAYER_CHARACTER,   //!< プレイヤーキャラクター
        eDB_VIBRATION,          //!< コントローラーバイブ
        eDB_CHARACTER_SKIN,     //!< キャラスキン
        eDB_ITEM_SHOP,          //!< ショップ商品
        eDB_AUDIENCE,           //!< 観客名
        eDB_CHARA_AI,           //!< キャラAI
        eDB_MISSION,            //!< ミッションデータ
        eDB_STAGE_SELECT,       //!< ステージセレクト
        eDB_SHOP,               //!< ショップ
        eDB_STAGE_PACK,         //!< ステージパック
		eDB_NPC_NUMBER,         //!< eDB_NPC_NUMBER
        eDB_ENEMY,              //!< 敵
        eDB_BOSS_ENEMY,         //!< ボス敵

        /// <summary>
        /// eDB_MAX is 25. Values follow source order, so inserting an entry moves every later ID,
        /// such as eDB_BOSS_ENEMY at 24.
        /// </summary>
        eDB_MAX
    }
};
//---<EOF>---
