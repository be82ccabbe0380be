using UnityEngine;

/// <summary>
/// フィールド生成で使用するインデッックス
/// </summary>
class FieldCreatorIndex
{
	/// <summary>
	/// Zero is an int's default, so a new index array reads as all EMPTY.
	/// </summary>
	public const int EMPTY				= 0;	// 空間
	/// <summary>
	/// Player values equal the player number.
	/// </summary>
	public const int PLAYER_1			= 1;	// プレイヤー１
	public const int PLAYER_2			= 2;	// プレイヤー２
	public const int PLAYER_3			= 3;	// プレイヤー３
	public const int PLAYER_4			= 4;	// プレイヤー４
	public const int METAL_CUBE			= 5;	// メタルキューブ
	public const int NORMAL_CUBE		= 6;	// ノーマルキューブ
	/// <summary>
	/// Arrows and kujira share the order up, right, left, down; each kujira is its arrow plus 4 (8
	/// + 4 = 12).
	/// </summary>
	public const int ARROW_UP			= 7;	// 上矢印
	public const int ARROW_RIGHT		= 8;	// 右矢印
	public const int ARROW_LEFT			= 9;	// 左矢印
	public const int ARROW_DOWN			= 10;	// 下矢印
	public const int KUJIRA_UP			= 11;	// 上クジラ
	public const int KUJIRA_RIGHT		= 12;	// 右クジラ
	public const int KUJIRA_LEFT		= 13;	// 左クジラ
	public const int KUJIRA_DOWN		= 14;	// 下クジラ
	public const int BOMB				= 15;	// 爆弾
	public const int DECELERATION		= 16;	// 停止
	public const int SHOP				= 17;	// ショップ
	public const int NOT_CUBE_FALL_PANEL	= 18;	// 落下機能なしパネル
	public const int CUBE_NOT_CUBE_FALL_PANEL	= 19;	// 落ちるものがあれば破壊が進むレンダードロンパネル
	public const int LOST				= 20;	// LOSTパネル
	public const int TELEPORT_A			= 21;	// テレポートA
	public const int TELEPORT_B			= 22;	// テレポートB
	public const int ENEMY_1			= 23;	// エネミー１(ダミー)
	public const int ENEMY_2			= 24;	// エネミー２(ダミー)
	public const int ENEMY_3			= 25;	// エネミー３(ダミー)
	public const int ENEMY_4			= 26;	// エネミー４(ダミー)
	public const int GEAR_TERRITORY		= 27;	// はめ歯車の縄張り
	public const int SPANNER_TERRITORY	= 28;	// はめスパナの縄張り
	public const int RARE_JUNK_FALL		= 29;	// レアジャンクの落下
	/// <summary>
	/// Respawn n maps to 29 + n, e.g. 03 is 32.
	/// </summary>
	public const int ENEMY_RESPAWN_01	= 30;	// 敵リスポーン01
	public const int ENEMY_RESPAWN_02	= 31;	// 敵リスポーン02
	public const int ENEMY_RESPAWN_03	= 32;	// 敵リスポーン03
	public const int ENEMY_RESPAWN_04	= 33;	// 敵リスポーン04
	public const int ENEMY_RESPAWN_05	= 34;	// 敵リスポーン05
	public const int ENEMY_RESPAWN_06	= 35;	// 敵リスポーン06
}
