/*
 * Serializable master data for the crowd: AudienceManager looks up one AudienceInfo row by hash
 * from data and reads its counts, intervals, rates and speeds.
 */
using System;

namespace SelroZa
{
	[Serializable]
	public partial class AudienceInfoMstd : MstdBase
	{
		public AudienceInfo[] data;
	}

	[Serializable]
	public partial class AudienceInfo : InfoBase
	{
		/// <summary>
		/// Each min/max pair goes to Unity's integer Random.Range, which excludes the maximum: min
		/// 2 and max 5 pick 2 to 4 members.
		/// </summary>
		public int min_lv3; // 抽選で選ばれる観客数の最小数
		public int max_lv3; // 抽選で選ばれる観客数の最大数
		public int min_destroy; // 抽選で選ばれる観客数の最小数
		public int max_destroy; // 抽選で選ばれる観客数の最大数
		public int min_check_time; // 抽選で選ばれる観客数の最小数
		public int max_check_time; // 抽選で選ばれる観客数の最大数
		public int min_change_rank; // 抽選で選ばれる観客数の最小数
		public int max_change_rank; // 抽選で選ばれる観客数の最大数
		public int min_top_character; // 抽選で選ばれる観客数の最小数
		public int max_top_character; // 抽選で選ばれる観客数の最大数
		public int min_character_destroy; // 抽選で選ばれる観客数の最小数
		public int max_character_destroy; // 抽選で選ばれる観客数の最大数
		public int level3_loop_count; // swing_loop_count
		public float chack_time_interval;
		public float top_chara_interval;
		public float shop_crusher_interval; // ショップを破壊する時の間隔
		public float shop_crusher_throw__finish_time; // ショップを破壊する時の時間(処理をし続ける時間)
		public float[] junk_rate;
		public float junk_speed;
		public float bomb_speed;
		/// <summary>
		/// Compared against a roll of 1 to 99.
		/// </summary>
		public int bottom_rank_junk_throw_rate; // 最下位のところにジャンク物を投げるレート
	}
}
