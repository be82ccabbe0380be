/*
 * Numbers the NPC character IDs, with eID_NULL at zero; eID_MAX comes last, so its value, 8,
 * equals the number of members before it.
 */
using UnityEngine;

namespace NPC_Number
{
	public enum ENPC_NUMBER_ID
	{
		eID_NULL = 0,

		/// <summary> 骨盗み最弱キャラクター </summary>
		eID_HARD_JS_EASY_CHARA_1,
		eID_HARD_JS_EASY_CHARA_2,
		eID_HARD_JS_EASY_CHARA_3,
		eID_HARD_JS_EASY_CHARA_4,

		/// <summary> 通常最弱キャラクター </summary>
		eID_NORMAL_EASY_CHARA_5,

		eID_BOSS_NORMAL_1,

		eID_NORMAL_JS_STEAL,

		eID_MAX,
	}
}
