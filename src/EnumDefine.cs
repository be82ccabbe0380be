/// <summary>
/// アセットロード所有者
/// </summary>
public enum EASSET_LOAD_OWNER
{
	/// <summary>
	/// eNULL is 0, so an owner field left at its default reads as no owner.
	/// </summary>
	eNULL = 0,
	eASSET_LOAD_JOB,
	eDATABASE_MANAGER,
	eANIMATION,
	eEFFECT,
	eSOUND,
	eCHARACTER,
	eMAP,
	eSTATE_MACHINE,
	eINPUT_VIBRATION,
	eSTAGE,
	eUI,
	eAI,
    eTIMELINE_MANAGER,
}

/// <summary>
/// アセットロードの状態
/// </summary>
public enum EASSET_LOAD_STATE
{
	/// <summary>
	/// eNONE is 0, so a state that has never been set reads as neither failed nor succeeded.
	/// </summary>
	eNONE = 0,
	eFAIL,
	eSUCCESS,
}

/// <summary>
/// アセットのロードタイプ
/// </summary>
public enum EASSET_LOAD_OBJECT_TYPE
{
	eNORMAL = 0,		// 通常
	eMULTI,				// 複数データをまとめて保存
}

/// <summary>
/// バトルモード
/// </summary>
public enum EBATTLE_MODE
{
	ePOINT = 0,
	eSURVIVAL,
	eJUNK_STEAL,
	/// <summary>
	/// eBOSS comes after eMAX, so a loop from 0 up to eMAX never reaches it.
	/// </summary>
	eMAX,
	eBOSS
}

/// <summary>
/// バトル中のメニューボタンタイプ
/// </summary>
public enum EBATTLE_PAUSE_BUTTON_TYPE
{
	/// <summary>
	/// eNONE is -1 so that eRESUME starts at 0 and the real buttons can be used as zero-based
	/// indices.
	/// </summary>
	eNONE = -1,
	eRESUME,		// 再開
	eRESTART,		// やり直し
	eRETIRE,		// リタイア
}


/// <summary>
/// キャラクターの番号
/// </summary>
public enum ECHARACTER_NO
{
	eNONE = -1, 

	// ★ユーザー操作キャラクターに関する定義
	eNO_1 = 0,
	eNO_2 = 1,
	eNO_3 = 2,
	eNO_4 = 3,
	ePLAYER_MAX = 3,

	// ★AIキャラクターに関する定義
	eENEMY_01 = 4,	// ※ゲーム後半：←のキャラクターへ、逆に強いキャラに変わる
	eENEMY_02 = 5,	// ※ゲーム後半：←のキャラクターへ、逆に強いキャラに変わる
	eENEMY_03 = 6,	// ※ゲーム後半：←のキャラクターへ、逆に強いキャラに変わる
	eENEMY_04 = 7,	// ※ゲーム後半：←のキャラクターへ、逆に強いキャラに変わる
	/// <summary>
	/// eENEMY_MAX equals eENEMY_04 (7), an inclusive bound like ePLAYER_MAX.
	/// </summary>
	eENEMY_MAX = 7,
	
	//ボス
	eSMALL_BOSS = 8,
	eBIG_BOSS = 9,

	// ★イベントキャラクターに関する定義
	eRUSH_ENEMY_MIN = 10,
	eENEMY_05 = 10,
	eENEMY_06 = 11,
	eENEMY_07 = 12,
	eENEMY_08 = 13,
	eENEMY_09 = 14,
	eENEMY_10 = 15,
	eRUSH_ENEMY_MAX = 15,


	/// <summary>
	/// eMAX is the total count (16), one past eRUSH_ENEMY_MAX, unlike the inclusive *_MAX bounds
	/// above.
	/// </summary>
	eMAX = 16, 
}


/// <summary>
/// キャラクターのアニメーションタイプ
/// </summary>
public enum ECHARA_ANIM_TYPE
{
	eNONE = -1,
	eIDLE = 0,

	eRUN,
	eDAMANGE,
	eSTUN,

	eATTACK_CHARGE,
	eATTACK,
	eDEATH,
	eSUCTION,
	eCRUSH,
	eATTACK_CHARGE_RUN,
	eATTACK_RUN,
}

public enum ECHARA_TYPE
{
    eNONE = 0,
    eDOLL_DEFAULT,
    eDOLL_01_LV_1,
    eDOLL_01_LV_3,
}

/// <summary>
/// 衝突時のタイプ
/// </summary>
public enum ECOLLISION_HIT_TYPE
{
	eENTER = 0,		// 衝突時
	eSTAY,			// 衝突継続中
	eEXIT,			// 衝突抜け時
}

public enum ECUBE_ACTION
{
	eNONE = -1,
	eCHECK_FALL=0,
}

/// <summary>
/// ダイアログのプッシュ結果
/// </summary>
public enum EDIALOGPUSHTYPE
{
	/// <summary>
	/// ePUSH_ERROR is 0, so a result that was never assigned reads as an error.
	/// </summary>
	ePUSH_ERROR = 0,	// エラー
	ePUSH_OK,
	ePUSH_YES,
	ePUSH_NO,
	ePUSH_01,
	ePUSH_02,
	ePUSH_03,
	ePUSH_04,
	ePUSH_BACK,
}

/// <summary>
/// ダイアログの種類
/// </summary>
public enum EDIALOGTYPE
{
	eDIALOG_ERROR = 0,	// エラーが起こった時
	eDIALOG_NONE,		// 何なのかを知らせる時 何も押せない
	eDIALOG_OK,			// ダイアログ遷移先 ボタンが1つ「OK」のみ
	eDIALOG_YESNO,		// ダイアログ遷移先 ボタンが2つ「YES・NO」
	eDIALOG_OTHER_01,	// ダイアログ遷移先 ボタンが3つ
	eDIALOG_OTHER_02,	// ダイアログ遷移先 ボタンが4つ
}

/// <summary>
/// ダイアログアンカータイプ
/// </summary>
public enum EDIALOG_ANCHOR_TYPE
{
	eLEFT = 0,
	eCENTER,
	eRIGHT,
}

public enum EICON_CATEGORY
{
	eNONE = 0,							// 未設定
	eCOMMON,							// 共通パーツ
	eCOMMON_PLAYER_INFO,                // 共通パーツ - プレイヤー情報
	eLOAD_TIPS,							// ロード中のTips
	eHOME,								// ホーム画面
	eBATTLE,							// バトル画面(UIのみ)
}

/// <summary>
/// インプットアクション（操作アクション）
/// </summary>
public enum EINPUT_ACTION
{
	/// <summary>
	/// eNONE (-1) and eNOT_INPUT (0) differ: the first means no action at all, the second an action
	/// slot with no input.
	/// </summary>
	eNONE = -1,
	eNOT_INPUT = 0,
	eDIRECTION,
	eMOVE,
	eROTATION,
	ePUSH,
	ePETIT_PUSH,
    eCREATE_JUNKBALL,
	eMAX,
}

/// <summary>
/// インプットビヘイビア（状態確認）
/// </summary>
public enum EINPUT_BEHABIOR
{
	eNONE = -1,
	eDEFAULT = 0,
	eNOCK_UP,
	eDEATH,
	eCHARGE,
	eSUCTION,
	eINVICIBLE,
	eEND,
	eMAX,
}

/// <summary>
/// インプットモード
/// </summary>
public enum EINPUT_MODE
{
	eNONE = -1,
	eMOVE = 0,
	eRESERVOIR_ACTION,
	eDIRECTION,
	eROTATION,
	eITEM,
	eDEC_MOVE,
	ePETIT_PUSH,
	eSUCTION,
    eCREATE_JUNKBALL,
    eMAX,
}

/// <summary>
/// 入力タイプ
/// </summary>
public enum EINPUT_TYPE
{
	eNONE = 0,
	eACTION,
	eUI,
}

/// <summary>
/// ジャンクの移動タイプ
/// </summary>
public enum EJUNK_MOVE
{
	eNONE = -1,
	eNATURAL = 0,
	eSUCTION,
}

/// <summary>
/// ジャンクの状態
/// </summary>
public enum EJUNK_STATE
{
	eNONE = -1,
	eDEFAULT = 0,
	ePARABOLA,
    eFALL,
}

/// <summary>
/// レイヤーの定義
/// </summary>
public enum ELAYER
{
	/// <summary>
	/// Values are Unity layer indices and must match the project's layer settings; 3, 6 and 7 are
	/// left unused.
	/// </summary>
	eDEFAULT				= 0,
	eTRANSPARENTFX			= 1,
	eIGNORERAYCAST			= 2,
	eWATER					= 4,
	eUI						= 5,
	eCAMERA					= 8,
	eCHARA					= 9,
	eMAP					= 10,
	eEFFECT					= 11,
	eJUNK					= 12,
	eMETAL					= 13,
	eNORMALCUBE				= 14,
	eGETJUNK				= 15,
	eITEM					= 16,
	eITEM_BODY				= 17,
	eRESULT					= 18,
	eFAN					= 19,
	eCHARAEVOLUTION			= 20,
	eRESPAWNBOX				= 21,
    eRESULT_JUNK_TEAMA		= 22,
    eRESULT_JUNK_TEAMB		= 23,
    eRESULT_JUNK_TEAMC		= 24,
    eRESULT_JUNK_TEAMD		= 25,
    eTILE                   = 26,
	/// <summary>
	/// eMAX is one past the highest layer used (26), not the number of entries.
	/// </summary>
	eMAX					= 27,
}

/// <summary>
/// マネージャータイプ
/// </summary>
public enum EMANAGER_TYPE
{
	eNONE = 0,
	eSOUND,				// サウンドマネージャー
	eCHARA,				// キャラマネージャー
	eDEBUG,				// デバッグマネージャー
	eUI,				// UIマネージャー
	eVALUE_DEFINE,		// 共通定義値管理
	eDATA_HOT_RELOAD,	// マスターデータホットリロード用
	eASSET_LOAD,		// アセットロード用
	eCAMERA,			// カメラ管理
	eANIMATION,			// アニメーション管理
	eDATABASE,			// データベース管理
	eUI_SCREEN,			// UIスクリーン管理（UIの状態遷移などを管理）
	eEFFECT,			// エフェクト管理
	eGAME_TEXT,			// ゲーム中のテキスト管理
	eINPUT,				// 入力制御
	eINPUT_VIBRATION,	// 入力バイブレーション制御
	eSCENE,				// シーン管理
	eFILE_SYSTEM,		// ファイルシステム管理
	eTILE,				// 地面管理（もともとは地面のみを管理するだけだったが、現在は色々管理）
	eOBJECT_POOL,		// オブジェクトプール管理
	eDOTWEEN,			// アニメーション用
	eUIMANAGER,         // 新UIマネージャー 
	eJUNKMANAGER,       // ジャンク管理
	eCHARA_MANAGER,     // 新キャラマネージャー
	eCHARA_ANIMATION,   // 新キャラの顔アニメーションマネージャー
	eITEM_MANAGER,      // 新アイテムマネージャー
	eAUDIENCE,          // 新観客マネージャー
	eAIMANAGER,         // 新AIマネージャー
	eSTAGE,             // 新ステージマネージャー
	eBATTLE,            // バトルマネージャー
	eBATTLE_RESULT,     // バトルリザルトマネージャー
	eAUTO_PLAY,         // オートプレイ
	eMISSION,			// ミッション管理
	eENEMY,				//敵マネージャー
	eTUTORIAL,			//TUTORIALマネージャー
    eTIMELINE_EVENT,     // タイムライン管理
    eCHARACTER_SKIN,     // キャラクタースキン管理
    eAchievement,        // アチーブメント管理
    eMAX,
    /// <summary>
    /// eSCRAP_RUSH comes after eMAX, so a loop from 0 up to eMAX never reaches it.
    /// </summary>
    eSCRAP_RUSH
}

/// <summary>
/// 守備範囲での立ち位置
/// </summary>
public enum EMOVE_AFFILIATION_POSITION
{
	eNONE = -1,
	/// <summary>
	/// eMIN aliases the first entry, so valid positions run from eMIN up to eMAX - 1.
	/// </summary>
	eMIN = 0,
	eR_TOP = 0,
	eR_BOTTOM,
	eL_TOP,
	eL_BOTTOM,
	eMAX,
}

/// <summary>
/// 移動方向
/// </summary>
public enum EMOVE_DIRECTION
{
	eNONE = -1,
	/// <summary>
	/// eMIN aliases eRIGHT; valid directions run from eMIN up to eMAX - 1.
	/// </summary>
	eMIN = 0,
	eRIGHT = 0,
	eLEFT,
	eTOP,
	eBOTTOM,
	eMAX,
}

/// <summary>
/// 移動インターフェース
/// </summary>
public enum EMOVE_INTAERFACE
{
	eNONE = -1,
	eMOVE_DIR = 0,
}

/// <summary>
/// オブジェクトタイプ
/// </summary>
public enum EOBJECT_TYPE
{
	/// <summary>
	/// Values are implicit, so inserting an entry anywhere but the end shifts every later value.
	/// </summary>
	eNONE = -1,
	eTILE = 0,
	eMETAL_CUBE,
	eNORMAL_CUBE,
	eJUNK_NUT,
	eJUNK_SCREW,
	eJUNK_TV,
	eITEM_ARROW,
	eITEM_BOX,
	eITEM_BOMB,
	eITEM_DECELERATION,
	eITEM_OIL,
	eITEM_HAND_CLEANER,
	eTEAM_FLAG_A,
	eTEAM_FLAG_B,
	eTEAM_FLAG_C,
	eTEAM_FLAG_D,
	eJUNK_NUT_RARE,
	eJUNK_SCREW_RARE,
	eJUNK_TV_RARE,
	eJUNK_BALL,
	eJUNK_METEOR,
	eITEM_SHOP,
	eITEM_EVOLUTION,
	eAUDIENCE_BOMB,
	eRESPAWN_BOX_001,
	eRESPAWN_BOX_002,
	eRESPAWN_BOX_003,
	eRESPAWN_BOX_004,
	eITEM_MOVE_SPEED,
	eHEAD_PLAYER_LV_01,
	eHEAD_PLAYER_LV_03,
	eCROWN,
	eSPECIAL_BOMB,
	eSPECIAL_COUNT,
	eSPECIAL_DEC,
	eSPECIAL_ENDURANCE,
	eJUNK_GEAR,
	eRESPAWN_BOX_005,
	eRESPAWN_BOX_006,
	eRESPAWN_BOX_007,
	eRESPAWN_BOX_008,
	eITEM_LOST,
	eITEM_TELEPORT_A,
	eITEM_TELEPORT_B,
	eITEM_ULTIMATE,
	eITEM_LIFEUP,
	eTERRITORY_GEAR,
	eTERRITORY_SPANNER,
	eDARK_JUNK_SHEET,
	eJUNK_MINI_GEAR,
	eJUNK_PULG,
	eJUNK_DRY_BATTERY,
	eJUNK_ARM,
	eJUNK_DUCT,
	eJUNK_IC_CHIP,
	eJUNK_VACUUM_TUBE,
	eENEMY_RESPAWN_BOX_001,
	eITEM_CHANGEBLOCK_BOMB,
	eITEM_CHANGEBLOCK_SLOW,
	eITEM_CHANGEBLOCK_COUNT,
	eITEM_CHANGEBLOCK_MY,
	eRUSH_HISSATSU_BLOCK,
	eRESPAWN_BOX_009,
	eMAX,
}

/// <summary>
/// プレイヤーのアクション
/// </summary>
public enum EPLAYER_ACTION
{
	eNONE = -1,
	eFAINT = 0,
	eDEATH,
	eINVINCIVLE,
	eLEVEL_CHECKER,
	eDEC,
	eULTIMATE_DISK,
	eDAMAGE,
	eMAX,
}

/// <summary>
/// プッシュのオブジェクトタイプ
/// </summary>
public enum EPUSH_OBJECT_TYPE
{
	eNONE = -1,
	eCHARA = 0,		// キャラクター
	eARROW,			// 矢印
	eCUBE,			// 立方体
}

/// <summary>
/// スクリーンロックオーナー
/// </summary>
public enum ESCREEN_LOCK_OWNER
{
	eSCREEN_MANAGER = 0,	// スクリーンマネージャーからの呼び出し
	eID_PARTS,				// IDパーツからの呼び出し
	eAPI,					// APIからの呼び出し
	eMAX,
}

/// <summary>
/// スクリーン状態
/// </summary>
public enum ESCREEN_STATUS
{
	/// <summary>
	/// eMIN aliases eCHANGE_SCREEN, so the real statuses start at 1001 and eMAX is 1004.
	/// </summary>
	eMIN			= 1000,

	// 仕組み上使用不可のためブロック
	eCHANGE_SCREEN	= 1000,	// スクリーン切り替え中

	eDMM_SCREEN		= 1001,	// APIスクリーン初期化中（DMM）
	eTUTORIAL_SCREEN		= 1002,	// チュートリアル
	eAPI	= 1003,	// APIスクリーン初期化中（DMM）
	eMAX,
}

/// <summary>
/// 周りのサーチギミックオブジェクトのID
/// </summary>
public enum ESEARCH_OBJECT_ID
{
	eNONE = -1,
	eTILE = 0,			// タイル
	eTILE_WARNING,		// 警告が必要なタイル
	eNORMALCUBE,		// ノーマルキューブ
	eMETALCUBE,			// メタルキューブ
	eITEM,				// アイテムキューブ
	eSHOP,				// ショップ
	ePLAYER,			// プレイヤー
	eENEMY,				// 敵
	eEVENT_CHARA,		// イベントキャラ
	eLOST_PANEL,		// 忘却パネル
	eARROW_PANEL,		// 矢印パネル
	eBOMB_PANEL,		// ボムパネル
	eTELEPORT_PANEL,	// テレポートパネル
	eDEC_PANEL,			// デクパネル
	eRESPAWN_BOX,		// リスポーン
	/// <summary>
	/// eNOT_OBJECT is pinned to 15 because the implicit values end at eRESPAWN_BOX = 14; an entry
	/// inserted above it would silently share 15.
	/// </summary>
	eNOT_OBJECT = 15,	//オブジェクトではない
}

/// <summary>
/// タッチフェーズ
/// </summary>
public enum ETOUCH_PHASE
{
	eNONE = 0,
	ePUSH,
	eEND,
	eBEGIN_DRAG,
	eDRAG,
	eEND_DRAG,
}

public enum EVALUE_TYPE
{
	eSTRING = 0,
	eINT,
	eFLOAT,
	eBYTE,
}
