/*
 * Serializable records for boss tuning: BossEnemyInfoMstd wraps an array of BossEnemyInfo rows
 * holding HP, timing, shot-rate and cube-drop parameters, with no behavior defined here.
 */
namespace SelroZa
{
	[System.Serializable]
	public class BossEnemyInfoMstd : MstdBase
	{
		public BossEnemyInfo[]		data;
	}

	// ボス敵情報
	[System.Serializable]
	public class BossEnemyInfo : InfoBase
	{
		public int[]		hp;							//!< HP
		public float		stun_resurrect_time;		//!< スタン復帰時間
		public float		fiest_idle_time;			//!< 開始時の待ち時間
		public float		leg_attack_time;			//!< キューブ残しの間隔
		public float		body_attack_time;			//!< キューブ除去の間隔
		/// <summary>
		/// The shot start time is given as a lower and upper bound, as are the guerrilla drop count
		/// and interval below.
		/// </summary>
		public float		shot_time_count_min;		//!< ショット攻撃スタート時間の下限
		public float		shot_time_count_max;		//!< ショット攻撃スタート時間の上限
		public int			once_shot_rate;				//!< １個ショット攻撃の確率
		public int			all_shot_rate;				//!< 全部ショット攻撃の確率
		public int			if_all_shot_leg_break_count;//!< 全部ショット攻撃になったらレッグブレイク何回に一回するか
		public int			damage_interval_cube_fall;	//!< キューブ残している時、攻撃なくなると新しいキューブを落とす
		public float		jump_end_idle_time;			//!< 着地攻撃の後の待ち時間
		public int			guerrilla_fall_block_count;	//!< ゲリラ攻撃のキューブ数
		public int			guerrilla_fall_block_min_count;	//!< ゲリラ攻撃の一回落とすキューブの個数の下限	
		public int			guerrilla_fall_block_max_count;	//!< ゲリラ攻撃の一回落とすキューブの個数の上限
		public float		guerrilla_fall_interval_min_time;//!< キューブ頻度の上限(最低時間)
		public float		guerrilla_fall_interval_max_time;//!< キューブ頻度の下限(最大時間）
		public int			enemy_fall_rate;				 //!< 敵を投げる確率
		public int[]		enemy_fall_count;				 //!< 投げる敵の数
	}
}
