namespace SelroZa
{
	[System.Serializable]
	public class EnemyInfoMstd : MstdBase
	{
		public EnemyInfo[]		data;
	}
	// 敵情報
	[System.Serializable]
	public class EnemyInfo : InfoBase
	{
		/// <summary>
		/// Fields up to max_axis mirror CharacterInfo, minus the visual and prefab fields. Fields
		/// after it are enemy-only initial values and throw settings.
		/// </summary>
		public int		attack_cube;			//!< キューブ攻撃
		public int		max_attack_cube;		//!<  キューブ攻撃の限界値
		public int		attack_character;		//!< キャラクター攻撃
		public int		move_speed;				//!< 移動速度
		public float[]	charge_time;			//!< チャージ時間
		public int[]	charge_attack;			//!< チャージキューブの倍率
		public float	stan_time;				//!< キューブを押せなくなる時間
		public int		stan_rate;				//!< キューブを押せない効果の発生確率（％　単位）
		public float	invincible_time;		//!< 何秒間けらける無敵
		public float	invincible_interval;	//!< 無敵間隔
		public int		levelup_junk_count;		//!< ジャンク吸引何個でレベルアップ
		public int		junk_reduction_rate;	//!< 死んだ時のジャンクの減少％
		public float	resurrect_time;			//!< 死んだ後、復活の時間
		public float	junk_collection_radius;	//!< ジャンク拾得範囲
		public float	junk_min_power;			//!< ジャンク飛ばす威力(最小）
		public float	junk_max_power;			//!< ジャンク飛ばす威力(最大)
		public float	junk_up_min_power;		//!< ジャンク上空に飛ばす威力（最小）
		public float	junk_up_max_power;		//!< ジャンク上空に飛ばす威力（最大）
		public int		junk_suction_distance;	//!< ジャンク吸引距離
		public float	junk_suction_angle;		//!< ジャンク吸引角度
		public int		max_cube_push_power_up;	//!< キューブ押しパワーの最大値	
		public float	max_junk_suction_radius;//!< ジャンク吸引半径の最大値
		public float	max_move_speed_power_up;//!< 最大移動速度のパワーアップ上限
		public int		max_hpstock_up;			//!< 最大ストック上限
		public float	push_object_speed;		//!< オブジェクト押す際のスピード	
		public float	max_axis;               //!<マックス最大値
		public int		init_junk_point;        //!< 初期ジャンクゲージ量
		public int		init_hpstock;           //!< 初期ストック数
		/// <summary>
		/// Stored as a byte, so values run 0 to 255.
		/// </summary>
		public byte		cube_type;				//!< 敵のキューブタイプ
		                
		/// <summary>
		/// Throw speed is a range from throw_speed_min to throw_speed_max.
		/// </summary>
		public float	throw_speed_min;        //!< 最低速度
		public float	throw_speed_max;        //!< 最大速度

		/// <summary>
		/// chance_interval spaces the throw chances, and chance_time is how long each one stays
		/// open.
		/// </summary>
		public float	chance_interval;        //!< 敵投げチャンスインターバル時間
		public float	chance_time;            //!< 敵投げチャンス残り時間

		/// <summary>
		/// These are per-action counts: cubes repaired in one repair and cubes thrown in one throw.
		/// </summary>
		public int      repair_count;           //!< キューブ修正一回の個数
		public int      throw_count;            //!< キューブ投げ一回の個数
	}
}
