/*
 * Declares serializable types for stage settings. StageInfoMstd wraps an array of StageInfo rows.
 * Each row gives a stage's field data name, audio references, event and fever timing arrays, and
 * cube spawn intervals and counts for normal and fever play. It also gives caps on the number of
 * cubes, items and other objects on the field.
 */
using System;

namespace SelroZa
{
	#region StageInfo
	[Serializable]
	public class StageInfoMstd : MstdBase
	{
		public StageInfo[] data;
	}

	[Serializable]
	public class StageInfo : InfoBase
	{
		public string field_data_name;
		public byte battle_map;			// どのステージに移行するのかを知る
		public long bgm;
		public long normal_audience;
		public long fever_audience;
		public int[] event_appear_rate;
		public int event_second_rate;
		public int[] event_start_time_00;
		public int[] event_start_time_01;
		public int[] fever_start_time;
		/// <summary>
		/// Spawn time and spawn count each have min and max bounds, with a separate ferver_ set for
		/// fever mode.
		/// </summary>
		public float cube_create_min_time;					// 箱出現時間（最低）
		public float cube_create_max_time;					// 箱出現時間（最高）
		public float ferver_cube_create_min_time;			// フィーバーモード時 箱出現時間（最低）
		public float ferver_cube_create_max_time;			// フィーバーモード時 箱出現時間（最高）
		public int cube_create_min_num;						// 箱出現数（最低）
		public int cube_create_max_num;						// 箱出現数（最高）
		public int ferver_cube_create_min_num;				// フィーバーモード時 箱出現数（最低）
		public int ferver_cube_create_max_num;				// フィーバーモード時 箱出現数（最高）
		
		public int cube_max_num;							// 箱最大出現数	フィールド上に出される箱の数
		public int item_max_num;							// アイテム最大数
		public int life_up_item_max_num;					// ライフアップアイテム最大数
		public int kujira_max_num;							// クジラ最大出現数
		public long normal_cube;							// 出現する箱の種類
		public long[] item_shop;							// 取り扱いアイテム種（表示順）
	}
	#endregion
}
