/*
 * Declares serializable types for junk settings: JunkInfoMstd wraps an array of JunkInfo rows, and
 * each JunkInfo holds one junk kind's flags, point value, timing, physics and speed ranges.
 */
using System;

namespace SelroZa
{
	#region JunkInfo
	[Serializable]
	public class JunkInfoMstd : MstdBase
	{
		public JunkInfo[] data;
	}

	[Serializable]
	public class JunkInfo : InfoBase
	{
		public bool rare;
		public int point;
		public bool destroy;
		public float destroy_time;
		public float destroy_flash_time;
		public long appeal_effect;
		public float absorption_delay;										// 吸い込みディレイ
		public float mass;
		public float rotate_velocity;										// 回転スピード（rotation）
		public float rare_junk_appear_position_y;							// レアスクラップ出現しきい値 Y
		public float min_init_velocity;										// 初速度最低値
		public float max_init_velocity;
		/// <summary>
		/// Speeds are stored as min and max pairs for each of the suffixes 2, 4, 8 and max.
		/// </summary>
		public float min_speed_2;											// 速度
		public float max_speed_2;
		public float min_speed_4;
		public float max_speed_4;
		public float min_speed_8;
		public float max_speed_8;
		public float min_speed_max;
		public float max_speed_max;
		public int minimum_count;											// 存在数把握用
		public int low_point_rate;
		public int high_point_rate;
		public int result_junk_rate;
	}
	#endregion
}
