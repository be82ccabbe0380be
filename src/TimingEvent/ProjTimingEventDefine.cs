/*
 * Nests six enums in one static class; each starts at zero except the single-member code and
 * priority enums, which start at 101 and 2001.
 */
using UnityEngine;

namespace TimingEvent
{
	/// <summary> 他ファイルからエイリアスで呼ばれる列挙型はここに定義する </summary>
	public static class ProjTimingEventDefine
	{
		public enum EFLAG_TYPE
		{
			eOFF,
			eON,
		}

		public enum EVENT_TYPE_CODE
		{
			eSTART = 101,
		}

		public enum EVENT_TYPE_PRIORITY
		{
			eSTART = 2001,
		}

		/// <summary> エフェクト：発生履歴 </summary>
		public enum EEFFECT_PLAY_TYPE
		{
			eNONE,
			eFULL,
			eMAX,
		}

		/// <summary> プレイヤー武器：アクション </summary>
		public enum EWEAPON_ACTION_TYPE
		{
			eNONE,
			eALL_MAIN,
			eALL_HAND,
			eSWORD_HAND,
			eSWORD_MAIN,
			eSHEATH_HAND,
			eSHEATH_MAIN,

			/// <summary>
			/// eMAX follows eNONE and six actions, so its value, 7, equals the number of members
			/// before it.
			/// </summary>
			eMAX,
		}

		/// <summary> その他イベント：種類 </summary>
		public enum EOTHER_TYPE
		{
			eNONE,
			eTEMP_001,
		}
	}
}
