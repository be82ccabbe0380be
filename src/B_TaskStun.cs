/*
 * Runs a stun in start, hold and end steps. StartStun plays, the mark effect fires once near the
 * end of the start clip, and the hold begins when the loop clip is reached. The stun ends through
 * StopStun once m_fStunTime passes stun_resurrect_time, or at once if the boss dies. The sound
 * handle persists across steps, and Finish stops it.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// スタン処理
/// </summary>
public class B_TaskStun : B_TaskBase
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum ESTATE
	{
		eNONE,
		eSTART,
		eUPDATE,
		eEND,
	}

	/// <summary>
	/// スタンのアニメーションのハッシュ値
	/// </summary>
	private readonly int STUN_LOOP_ANIM_HASH	= Animator.StringToHash( "chrmd_50_boss_stun_lp" );
	private readonly int STUN_START_ANIM_HASH	= Animator.StringToHash( "chrmd_50_boss_stun_st" );


	/// <summary>
	/// ステートシーケンス
	/// </summary>
	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

	/// <summary>
	/// スタン時間
	/// </summary>
	private float m_fStunTime;

	/// <summary>
	/// スタン発生エフェクト発動フラグ
	/// </summary>
	private bool m_bStunEffctFlag;

	private int m_nSoundHandle = -1;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">ボス</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskStun( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期処理
	/// </summary>
	public override void Initialize()
	{
		m_eState.ChangeSequence( ESTATE.eSTART );
		m_bInitFlag = true;
		m_fStunTime = 0.0f;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch( m_eState.GetSequence() )
		{
		case ESTATE.eSTART:
			UpdateStart();
			break;
		case ESTATE.eUPDATE:
			UpdateStun();
			break;
		case ESTATE.eEND:
			UpdateStunEnd();
			break;
		}
	}

	/// <summary>
	/// スタン開始
	/// </summary>
	private void UpdateStart()
	{
		if( !m_eState.GetSequenceInit() )
		{
			m_cBoss.StartStun();
			m_eState.SetSequenceInit( true );
		}
		else
		{
			AnimatorStateInfo animatorStateInfo = m_cBoss.m_cAnimator.GetCurrentAnimatorStateInfo( 0 );
			if( animatorStateInfo.shortNameHash == STUN_START_ANIM_HASH )
			{
				// The effect fires once at 90% of the start clip. m_bStunEffctFlag blocks repeats
				// and lets UpdateStun play the effect if the clip was left before this point.
				if( animatorStateInfo.normalizedTime >= 0.9f &&
					!m_bStunEffctFlag )
				{
					m_bStunEffctFlag = true;
					m_cBoss.PlayMarkEffect();
				}
			}
			else if( animatorStateInfo.shortNameHash == STUN_LOOP_ANIM_HASH )
			{
				m_eState.ChangeSequence( ESTATE.eUPDATE );
			}
		}
	}

	/// <summary>
	/// スタン更新
	/// </summary>
	private void UpdateStun()
	{
		if( !m_eState.GetSequenceInit() )
		{
			m_nSoundHandle = SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_BOSS_STUN, 0.0f );
			m_eState.SetSequenceInit( true );

			if( !m_bStunEffctFlag )
			{
				m_cBoss.PlayMarkEffect();
				m_bStunEffctFlag = true;
			}
		}

		// Both checks run every frame. If the boss dies on the frame the time runs out, Finish
		// runs even though the state has already moved to eEND.
		m_fStunTime += GlobalParam.s_DeltaTime;

		// スタン終了
		if( m_fStunTime > m_cBoss.GetBossEnemyInfo().stun_resurrect_time )
		{
			m_eState.ChangeSequence( ESTATE.eEND );
		}

		// 倒された
		if( m_cBoss.IsDead() )
		{
			Finish();
		}
	}

	/// <summary>
	/// スタン終了
	/// </summary>
	private void UpdateStunEnd()
	{
		if( !m_eState.GetSequenceInit())
		{
			m_cBoss.StopStun();
			m_eState.SetSequenceInit( true );
		}

		Finish();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Finish()
	{
		SoundManager.StopSE(m_nSoundHandle);
		m_nSoundHandle = -1;
		base.Finish();
	}

	/// <summary>
	/// リセット処理
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		m_bStunEffctFlag = false;
		// eNONE has no case in Update. On the next Update, the base call runs Initialize first,
		// which moves to eSTART before the switch reads the state.
		m_eState.ChangeSequence( ESTATE.eNONE );
	}

	/// <summary>
	/// スタン時間設定
	/// </summary>
	/// <param name="fTime">時間</param>
	public void SetStunTime( float fTime )
	{
		// Initialize zeroes this time, so a value set here only takes effect once the stun is
		// running. With stun_resurrect_time 5, setting 4 leaves just over one second of hold.
		m_fStunTime = fTime;
	}
}
