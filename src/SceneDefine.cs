/*
 * Maps each scene enum value to the scene name loaded at runtime, with a byte-backed enum and a
 * parallel name table.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン名規約
/// </summary>
public static class SceneDefine
{
    /// <summary>
    /// eMAX equals the table length, 14. A new scene must go at the same position in this enum and
    /// in SCENE_NAME_TBL, before eMAX, or every later lookup shifts by one.
    /// </summary>
    public enum ESCENE : byte
    {
        eNONE = 0,

        eROOT,

        eENTRY,   // エントリー画面

        eSPLASH,   // スプラッシュ画面

        eTITLE,        // タイトル

        eGAMESTART,    // ゲームスタート画面

        eHOME,        // ホーム

        eBATTLE_PREPARE,//バトル準備

        eBATTLE,        // バトル

        eBATTLE_RESULT, //バトルリザルト

        eBATTLE_MAP_00,     //バトル▼ステージ0

        eBATTLE_MAP_01,     //バトル▼ステージ1

        eBATTLE_MAP_02,     //バトル▼ステージ2

        eBATTLE_MAP_RUSH,   //バトル▼ラッシュステージ

        eMAX,
    }

    /// <summary>
    /// シーン名
    /// </summary>
    public static readonly string SCENE_NAME_NONE = "NONE";

    public static readonly string SCENE_NAME_ROOT = "MainScene";

    public static readonly string SCENE_NAME_ENTRY = "EntryScene";     // エントリー画面

    public static readonly string SCENE_NAME_SPLASH = "SplashScene";    // スプラッシュ画面

    public static readonly string SCENE_NAME_TITLE = "TitleScene";         // タイトル

    public static readonly string SCENE_NAME_GAME_START = "GameStartScene";     // ゲームスタート画面

    public static readonly string SCENE_NAME_HOME = "HomeScene";         // ホーム

    public static readonly string SCENE_NAME_BATTLE_PREPARE = "BattlePrepareScene"; //バトル準備

    public static readonly string SCENE_NAME_BATTLE = "BattleScene";     // バトル

    /// <summary>
    /// eBATTLE_RESULT resolves to the survival result scene name, so the enum label and the string
    /// differ.
    /// </summary>
    public static readonly string SCENE_NAME_BATTLE_RESULT = "BattleSurvivalResultScene";  //バトルリザルト

    public static readonly string SCENE_NAME_BATTLE_MAP_00 = "BattleMap00_Scene";   //バトル▼ステージ0

    public static readonly string SCENE_NAME_BATTLE_MAP_01 = "BattleMap01_Scene";   //バトル▼ステージ1

    public static readonly string SCENE_NAME_BATTLE_MAP_02 = "BattleMap02_Scene";   //バトル▼ステージ2

    public static readonly string SCENE_NAME_BATTLE_MAP_RUSH = "BattleMapRush_Scene";   //バトル▼ラッシュステージ

    /// <summary>
    /// Listed in ESCENE order, so casting a value to int indexes its name: eTITLE is 4 and
    /// SCENE_NAME_TBL[4] is TitleScene, while eNONE at 0 gives the NONE placeholder.
    /// </summary>
    public static readonly string[] SCENE_NAME_TBL = new string[] {
        SCENE_NAME_NONE,
        SCENE_NAME_ROOT,
        SCENE_NAME_ENTRY,
        SCENE_NAME_SPLASH,
        SCENE_NAME_TITLE,
        SCENE_NAME_GAME_START,
        SCENE_NAME_HOME,
        SCENE_NAME_BATTLE_PREPARE,
        SCENE_NAME_BATTLE,
        SCENE_NAME_BATTLE_RESULT,
        SCENE_NAME_BATTLE_MAP_00,
        SCENE_NAME_BATTLE_MAP_01,
        SCENE_NAME_BATTLE_MAP_02,
        SCENE_NAME_BATTLE_MAP_RUSH,
    };
}
