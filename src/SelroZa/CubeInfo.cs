/*
 * Declares serializable table and row types for cube settings. CubeInfoMstd, derived from
 * MstdBase, carries the table as an array of CubeInfo rows. Each CubeInfo, derived from InfoBase,
 * holds one cube's public fields. Many rates come in pairs: a normal value and a _bottom_rank
 * value. Junk count and power are given as min and max bounds.
 */
using System;

namespace SelroZa
{
	#region CubeInfo
	[Serializable]
	public class CubeInfoMstd : MstdBase
	{
		public CubeInfo[] data;
	}

	[Serializable]
	public class CubeInfo : InfoBase
	{
		public long name;
		public long detail;
		public long icon;
		public int destroy_priority;
		public int create_used_junk_point;
		public int fall_speed;
		public int junk_min_num;
		public int junk_max_num;
		public float junk_min_power;
		public float junk_max_power;
		public float junk_up_min_power;
		public float junk_up_max_power;
		public int create_tv_rate;
		public int create_haguruma_rate;
		public int create_nut_rate;
		public int create_vacuumtube_rate;
		public int create_minigear_rate;
		public int create_pulg_rate;
		public int create_battery_rate;
		public int create_tv_rate_bottom_rank;
		public int create_haguruma_rate_bottom_rank;
		public int create_nut_rate_bottom_rank;
		public float create_rare_nut_rate;
		public float create_rare_haguruma_rate;
		public float create_rare_tv_rate;
		public float create_rare_nut_rate_bottom_rank;
		public float create_rare_haguruma_rate_bottom_rank;
		public float create_rare_tv_rate_bottom_rank;
		/// <summary>
		/// The array fields have no fixed length, so code that reads them by index must check
		/// Length first.
		/// </summary>
		public int[] create_item_rates;
		public int create_item_oil_rate_bottom_rank;
		public int create_item_cleaner_rate_bottom_rank;
		public int create_item_move_speed_bottom_rank;
		public int create_item_evolution_bottom_rank;
		public int create_item_ultimate_bottom_rank;
		public int create_item_lifeup_bottom_rank;
		public int[] params_int;
		public float[] params_float;
	}
	#endregion
}
