using UnityEngine;

/// <summary>
/// ゲーム中のオブジェクト名定義
/// </summary>
public class ObjectNameDefine
{
    /// <summary>
    /// プレイヤー名
    /// </summary>
    public const string PLAYER_NAME = "Player";
    /// <summary>
    /// NPC名
    /// </summary>
    public const string NPC_NAME = "Npc";
    /// <summary>
    /// キャラモデル名
    /// </summary>
    public const string CHARAMODEL_ROOT_NAME = "CharaModel";
    /// <summary>
    /// キャラのワーク名
    /// </summary>
    public const string CHARA_WORK_NAME = "Work";

    /// <summary>
    /// キャラの名前につくprefix名
    /// </summary>
    public const string CHARA_PREFIX = "CHARA_ID_";
    /// <summary>
    /// 壁の名前
    /// </summary>
    public const string MAP_WALL = "kabe";
    /// <summary>
    /// 床の名前
    /// </summary>
    public const string MAP_FLOOR = "yuka";
    /// <summary>
    /// 天井の名前
    /// </summary>
    public const string MAP_ROOF = "yane";
}
