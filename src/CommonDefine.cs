/*! @file CommonDefine.cs
 *  @brief 定数定義クラス群.
 *  @date 2017/07/19
 */

using UnityEngine;

//-------------------------------------------------------------------------------------------------
/*! タグ定義クラス.
 *  @date 2017/07/19
 */
public static class TagDefine
{
    // ビルトインタグ
    public const string Untagged = "Untagged";
    /// <summary>
    /// Built-in tag names must match the tag names Unity defines, and tag comparisons are
    /// case-sensitive, so spelling and case have to stay exact.
    /// </summary>
    public const string Respawn = "Respawn";
    public const string Finish = "Finish";
    public const string EditorOnly = "EditorOnly";
    public const string MainCamera = "MainCamera";
    public const string Player = "Player";
    public const string GameController = "GameController";

    // カスタムタグ
    public const string DebugOnly = "DebugOnly";
    /// <summary>
    /// Custom tags must also be defined in the project's tag list before Unity can assign or
    /// compare them.
    /// </summary>
    public const string Character = "Character"; 	//!< キャラクター.
    public const string NormalCube = "NormalCube"; 	//!< 通常キューブ.
    public const string Metal = "Metal"; 	//!< 金属キューブ.
    public const string Junk = "Junk"; 	//!< ジャンク（大玉）.
    public const string Junk_Col_Area = "Junk_Col_Area"; 	//!< ジャンクの当たり判定.
    public const string Effects = "Effects"; 	//!< エフェクト.
    public const string Flashing_Body = "Flashing_Body"; 	//!< 瞬間光るボディ.
    public const string Item = "Item"; 	//!< アイテム.

    /// <summary>
    /// effect and loweffect are separate strings from Effects; effect differs from Effects in case
    /// and the trailing s, so they name different tags.
    /// </summary>
    public const string effect = "effect";
    public const string loweffect = "loweffect";
    public const string Tile = "Tile"; 	//!< タイル(ライトパネル).
    public const string ring = "ring";
    public const string Fan = "Fan"; 	//!< ファン.

    // ビルトインタグ
    public const int Untagged_hash = 69913957; 	//!< "Untagged"のハッシュ値.
    /// <summary>
    /// Each _hash constant pairs with the tag string named in its comment; renaming a tag string
    /// without updating its paired hash leaves the two out of step.
    /// </summary>
    public const int Respawn_hash = -1532926712; 	//!< "Respawn"のハッシュ値.
    public const int Finish_hash = 2104391859; 	//!< "Finish"のハッシュ値.
    public const int EditorOnly_hash = 436933337; 	//!< "EditorOnly"のハッシュ値.
    public const int MainCamera_hash = 1982636638; 	//!< "MainCamera"のハッシュ値.
    public const int Player_hash = -1901885695; 	//!< "Player"のハッシュ値.
    public const int GameController_hash = -1512664754; 	//!< "GameController"のハッシュ値.

    // カスタムタグ
    public const int DebugOnly_hash = 1805576319; 	//!< "DebugOnly"のハッシュ値.
    public const int Character_hash = -726803703; 	//!< "Character"のハッシュ値.
    public const int NormalCube_hash = 737281500; 	//!< "NormalCube"のハッシュ値.
    public const int Metal_hash = 74234599; 	//!< "Metal"のハッシュ値.
    public const int Junk_hash = 2320488; 	//!< "Junk"のハッシュ値.
    public const int Junk_Col_Area_hash = 1842646563; 	//!< "Junk_Col_Area"のハッシュ値.
    public const int Effects_hash = -169275166; 	//!< "Effects"のハッシュ値.
    public const int Flashing_Body_hash = -442590257; 	//!< "Flashing_Body"のハッシュ値.
    public const int Item_hash = 2289459; 	//!< "Item"のハッシュ値.
    public const int effect_hash = -1306084975; 	//!< "effect"のハッシュ値.
    public const int loweffect_hash = -525496859; 	//!< "loweffect"のハッシュ値.
    public const int Tile_hash = 2606798; 	//!< "Tile"のハッシュ値.
    public const int ring_hash = 3500592; 	//!< "ring"のハッシュ値.
    public const int Fan_hash = 70387; 	//!< "Fan"のハッシュ値.
}
//-------------------------------------------------------------------------------------------------
/*! レイヤーマスク定義クラス.
 *  @date 2017/07/19
 */
public static class LayerMaskDefine
{
    // 標準レイヤー
    public const int DEFAULT = 1 << 0; 	//!< 標準.
    /// <summary>
    /// Each mask is a single bit, 1 shifted by the layer index, so masks combine with bitwise OR:
    /// CHARA | MAP = 512 + 1024 = 1536 selects both layers.
    /// </summary>
    public const int TRANSPARENTFX = 1 << 1; 	//!< 透明な演出.
    public const int IGNORERAYCAST = 1 << 2; 	//!< レイキャスト無視.
    /// <summary>
    /// Layer 3 has no constant here, so WATER jumps from bit 2 to bit 4.
    /// </summary>
    public const int WATER = 1 << 4; 	//!< 水.
    public const int UI = 1 << 5; 	//!< UI.

    // ユーザー作成レイヤー
    public const int CAMERA = 1 << 8; 	//!< カメラ.
    /// <summary>
    /// A layer's index is the bit position of its mask; for example CHARA = 1 &lt;&lt; 9 = 512.
    /// </summary>
    public const int CHARA = 1 << 9; 	//!< キャラクター.
    public const int MAP = 1 << 10; 	//!< マップ.
    public const int EFFECT = 1 << 11; 	//!< エフェクト.
    public const int JUNK = 1 << 12; 	//!< ジャンク（大玉）.
    public const int METAL = 1 << 13; 	//!< 金属キューブ.
    public const int NORMALCUBE = 1 << 14; 	//!< 通常キューブ.
    public const int GETJUNK = 1 << 15; 	//!< キャラに絡みつくジャンク.
    public const int ITEM = 1 << 16; 	//!< アイテム.
    public const int ITEM_BODY = 1 << 17; 	//!< アイテム当たり判定.
    public const int RESULT = 1 << 18; 	//!< リザルト.
    public const int FAN = 1 << 19; 	//!< ファン.
    public const int CHARAEVOLUTION = 1 << 20; 	//!< キャラ進化のエフェクト用.
    public const int RESPAWNBOX = 1 << 21; 	//!< リスポーンボックス.
    /// <summary>
    /// The four result junk team layers sit on consecutive bits 22 to 25, so shifting team A's mask
    /// left by n gives the mask n teams later, e.g. RESULT_JUNK_TEAMA &lt;&lt; 2 equals
    /// RESULT_JUNK_TEAMC.
    /// </summary>
    public const int RESULT_JUNK_TEAMA = 1 << 22; 	//!< リザルトで使用するジャンク（大玉）チームA用.
    public const int RESULT_JUNK_TEAMB = 1 << 23; 	//!< リザルトで使用するジャンク（大玉）チームB用.
    public const int RESULT_JUNK_TEAMC = 1 << 24; 	//!< リザルトで使用するジャンク（大玉）チームC用.
    public const int RESULT_JUNK_TEAMD = 1 << 25; 	//!< リザルトで使用するジャンク（大玉）チームD用.
    /// <summary>
    /// TILE is the highest bit used, 1 &lt;&lt; 26 = 67108864, which still fits in a positive int.
    /// </summary>
    public const int TILE = 1 << 26; 	//!< タイル(ライトパネル).
}
//---<EOF>---
