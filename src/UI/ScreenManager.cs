/*
 * Declares the UI layer's enumerations: node list types, screen lock owners, screen status codes
 * starting at 1000, button trigger flags, button kinds, UI part IDs and screen IDs. The code holds
 * only value definitions and no behaviour or shared state.
 */
namespace UI {
    /// <summary>
    /// ENODELIST_TYPE holds just eNODE_NONE (0) and eMAX (1), so eMAX equals the count of entries
    /// before it.
    /// </summary>
    public enum ENODELIST_TYPE : int {
        eNODE_NONE,
        
        eMAX
    }
    /// <summary>
    /// eSCREEN_MANAGER is 0, eID_PARTS 1 and eAPI 2, so eMAX is 3, the number of owners.
    /// </summary>
    public enum ESCREEN_LOCK_OWNER : int {
        eSCREEN_MANAGER,
        eID_PARTS,
        eAPI,
        
        eMAX
    }

    public enum ESCREEN_STATUS : int {
        /// <summary>
        /// Status codes start at 1000, keeping them apart from the small values of the other enums
        /// here.
        /// </summary>
        eMIN = 1000,
        /// <summary>
        /// eCHANGE_SCREEN aliases eMIN, so both are 1000, and the rest follow: eDMM_SCREEN 1001,
        /// eTUTORIAL_SCREEN 1002, eAPI 1003, eMAX 1004.
        /// </summary>
        eCHANGE_SCREEN = ESCREEN_STATUS.eMIN,
        eDMM_SCREEN,
        eTUTORIAL_SCREEN,
        eAPI,
        eMAX
    }

    /// <summary>
    /// The values are separate bits, so they combine: eDOWN | eRELEASE is 3 and matches both press
    /// and release.
    /// </summary>
    [System.FlagsAttribute]
    public enum EUI_BUTTON_TRIGGER_TYPE : int {
        eDOWN = 1,  //! キーを押した瞬間トリガー
        eRELEASE = 2, //! キーを離した瞬間トリガー
    }

    /// <summary>
    /// Values are implicit, from eOK = 0 to eNODE = 5.
    /// </summary>
    public enum EUI_BUTTON_TYPE : int {
        eOK,      //! 決定ボタン
        eYES,     //! YESボタン
        eNO,      //! NOボタン.
        eCANCEL,  //! キャンセルボタン
        eBACK,    //! 戻るボタン.
        eNODE,  //! ノード
    }

    public enum EUI_PARTS_ID : int {
        /// <summary>
        /// Zero is the default for an unset enum field, so such a field reads as eID_NULL.
        /// </summary>
        eID_NULL = 0,

        /// <summary>
        /// Later members take positional values, so inserting an entry shifts every member after
        /// it, eID_MAX included.
        /// </summary>
        eID_TITLE,					// タイトル
        eID_DIALOG,					// ダイアログ
        eID_DIALOG_SYSTEM,			// ダイアログ(よく使うフォーマット集)
        eID_LOADING,				// ローディング

        // ローディングアイコン(アニメーションさせるので)
        eID_LOADING_ICON,

        eID_NETWORK_CONNECTION,

        eID_INPUT_DIALOG,			// 入力ダイアログ

        // DOTween
        eID_SCREENFILTER,
        eID_SCREENCAPTRUEFILTER,

        // Battle
        eID_TIME_LIMITE,
        eID_BATTLE_PAUSE,
        eID_BATTLE_FINISH,
        eID_BATTLE_PLAYER_CROWN,
        eID_BATTLE_TIME_WARNING,
        eID_BATTLE_DESTROY_NOTICE,
        eBATTLE_RESULT_TRANSITION_FADE,
        eBATTLE_RESULT,
        eBATTLE_SUDDEN_DEATH,
        eBATTLE_ITEM_SHOP,
        eBATTLE_BONUS_TIME_NOTICE,
        eBATTLE_CHARA_EVOLUTION,
        eBATTLE_FANTASTIC,    //! 陣地配送
        eBATTLE_REMAIN_CHARA_LIFE_COUNT, //! 残機数
        eBATTLE_EVOLUTION_POPUP, //! 進化ポップアップ
        eBATTLE_RESULT_VICTORY_CUTIN,
        eBATTLE_TEAM_SCORE, //! チームスコア
        eBATTLE_REFEREE_COMMENT,

        // Home
        eHOME_TOP,
        eHOME_BATTLE_PREPARE,
        eHOME_BATTLE_PREPARE_MENU,
        eBATTLE_RESULT_SURVIVAL_VICTORY,
        eBATTLE_NOT_CREATE_CUBE,
        eBATTLE_RESPORN_CHARA_ICON,
        eBATTLE_KILL_CUTIN,
        eBATTLE_TEAM_EMBLEM,
        eBATTLE_BG_LIGHT_SPOT,
        eHOME_MISSION_TOP,
        eHOME_MISSION_SELECT,
        eHOME_SHOP,
        eHOME_STAGE_SELECT,
        eBATTLE_TUTORIAL_START_CUT,
        eBATTLE_TUTORIAL_CLEAR_CUT,
        eBATTLE_TUTORIAL_MESSAGE,
        eHOME_BATTLE_MODE_MENU,
        eHOME_TUTORIAL_MENU,
        eHOME_LANGAUGE_MENU,
        eHOME_BATTLE_PREPARE_TEAM,
        eHOME_HELP_MENU,
        eHOME_KEYCONFIG_MENU,
        eBATTLE_ENEMY_JUNK_POINT,
        eBATTLE_ENEMY_LIFE_COUNT,
        eBATTLE_RESULT_POINT_VICTORY,
        ePICTURE_STORY_SHOW,
        eBATTLE_PLAYER_RUSH_MODE_INFO,
        eBATTLE_RUSH_WAVE_CLEAR,
        eBATTLE_ENEMY_DESTROY_COMBO,
        eDEBUG_BOSS_AI_INFO,
        eBATTLE_RESULT_RUSH,

        ePRODUCT_GUIDE,

        eKEYBOARD_OPERATOR_DIALOG,

        /// <summary>
        /// Debug dialog IDs come after eID_MAX, so eID_DEBUG_LIST is eID_MAX + 1 and a range
        /// bounded by eID_MAX leaves out all four debug IDs.
        /// </summary>
        eID_MAX,

        // ここから下はデバッグDialog
        eID_DEBUG_LIST,
        eID_DEBUG_PARAM_LIST,
        eID_DEBUG_AI_INFO,
        eID_DEBUG_AI_DETAIL,
    };

    public enum EUI_SCREEN_ID {
        /// <summary>
        /// Zero is the default enum value, so an unset screen ID reads as eID_NULL.
        /// </summary>
        eID_NULL = 0,

        eID_HOME_TOP_MENU,			// パーティーに集合中
        eID_HOME_SUB_MENU,	        // ホームメニュー

        //! パーティー編成画面		12月
        eID_PARTY_EDIT,

        eID_SHOP,					// ショップ夏以降

        eID_OPTION,					// オプション　12月

        eID_GIFT,					// プレゼント　夏以降

        // 強化画面　夏以降
        eID_ENHANCE_CHARA,					// キャラクター強化
        eID_ENHANCE_WEAPON,					// 玩具強化
        eID_ENHANCE_PROTECTION,				// 基盤強化
        eID_ENHANCE_MYSTERY,					// なぞパーツ強化

        // 装備パーツ選択画面　夏以降
        eID_EQUIP_WEAPON,					// 玩具
        eID_EQUIP_PROTECTION,				// 基盤
        eID_EQUIP_MYSTERY,					// なぞパーツ

        eID_MISSION_MAP_SELECT,				//　マップ回収	夏以降
        eID_MISSION_GOAL_SELECT,				//　目的回収	夏以降
        eID_MISSION_SELECT,						//　ミッションセレクト	夏以降

        eID_MISSION_BRIEFING,					//　ミッション準備画面	12月
        eID_GACHA,								// ガチャ　夏以降

        eID_MAP_EDIT,							// マップエディット　夏以降

        eID_MISSION_MULTI_LOBBY,				// マルチプレイ　後日

        eID_MISSION_RESULT_CLEAR,

        eID_MISSION_RESULT_FAILURE,

        eID_MISSION_RESULT_REWARD,

        eID_MISSION_RESULT_ENERGY,

        /// <summary>
        /// eID_MAX is one past the last screen ID, eID_MISSION_RESULT_ENERGY.
        /// </summary>
        eID_MAX,
    };
}
