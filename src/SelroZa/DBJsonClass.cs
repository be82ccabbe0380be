/*
 * Plain data classes that hold the motion event table: a list of entries, each keyed by a motion
 * hash, carrying timed events whose categories are filled independently.
 */
namespace SelroZa
{
	public class MotionEventKunaiInfo
	{
		public string name;

		public string version;

		public MotionEventKunaiData[] data;
	}

	public class MotionEventKunaiData
	{
		public int motion_hash;

		/// <summary>
		/// Expected in ascending time order, because events fire strictly by index.
		/// </summary>
		public MotionEventParam[] event_all;
	}

	public class MotionEventParam
	{
		/// <summary>
		/// Seconds from the start of the clip cycle, compared with the controller's elapsed time.
		/// </summary>
		public float time;

		public MotionEventEffect effect;

		public MotionEventSE se;

		public MotionEventAttack attack;

		public MotionEventUI ui;

		public MotionEventIK ik;

		public MotionEventVibration vibration;

		public MotionEventOther other;
	}

	public class MotionEventEffect
	{
		public int effect_hash;

		public long node_hash;

		/// <summary>
		/// Cast directly to the effect attach type when played.
		/// </summary>
		public int play_type;

		public float offset_pos_x;

		public float offset_pos_y;

		public float offset_pos_z;

		public float offset_rot_x;

		public float offset_rot_y;

		public float offset_rot_z;

		public bool real_time_play;

		public bool stop;
	}

	public class MotionEventSE
	{
		public long se_hash;
	}

	public class MotionEventAttack
	{
		public int attack_start_flag;
	}

	public class MotionEventUI
	{
		public int battle_survival_victory_bg_open;
	}

	public class MotionEventIK
	{
		public bool is_lerp_animation;

		public float weight;

		public float[] right_hip_bones_weight;

		public float[] right_shoulder_bones_weight;

		public float[] left_hip_bones_weight;

		public float[] left_shoulder_bones_weight;
	}

	public class MotionEventVibration
	{
		public int vibration_id;
	}

	public class MotionEventOther
	{
		public int small_boss_espace;

		/// <summary>
		/// -1 leaves the boss face unchanged.
		/// </summary>
		public int boss_face_type;
	}
}
