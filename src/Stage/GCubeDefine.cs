using UnityEngine;

namespace Stage
{
	public enum ECUBE_ID
	{
		/// <summary>
		/// Zero, so an unassigned cube ID reads as none.
		/// </summary>
		eID_NULL = 0,

		/// <summary> 小さいキューブ </summary>
		eID_CUBE_001,
		eID_CUBE_002,
		eID_CUBE_003,
		eID_CUBE_004,
		eID_CUBE_005,
		eID_CUBE_006,
		eID_CUBE_007,
		eID_CUBE_008,
		eID_CUBE_009,
		eID_CUBE_010,
		eID_CUBE_011,
		eID_CUBE_012,

		eID_JUNK_BALL_001,
		eID_JUNK_METEOR,

		/// <summary> カテゴリ：スペシャル </summary>
		/// <summary> メタルキューブ </summary>
		eID_METAL_CUBE,
		/// <summary> 爆発キューブ </summary>
		eID_SPECIAL_BOMB,
		/// <summary> +カウントブロック </summary>
		eID_SPECIAL_COUNT,
		/// <summary> スロウキューブ </summary>
		eID_SPECIAL_DEC,
		/// <summary> 耐久ブロック </summary>
		eID_SPECIAL_ENDURANCE,

		/// <summary> カテゴリ：連鎖演出制御／デスマッチ用ブロック </summary>
		/// <summary> メタルキューブラッシュ </summary>
		eID_METAL_CUBE_RUSH,
		/// <summary> キューブラッシュ </summary>
		eID_CUBE_RUSH,
		/// <summary> 必殺キューブラッシュ </summary>
		eID_RUSH_HISSATSU,

		/// <summary>
		/// Sentinel after the last ID; IDs are numbered implicitly, so inserting one shifts every
		/// later value.
		/// </summary>
		eID_MAX,
	}
}
