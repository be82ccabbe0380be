/*
 * Runs the jump attack in three steps. The tile flash plays for two seconds, then the attack
 * animation plays until the animator settles in an idle-tagged state. The boss then holds still
 * until jump_end_idle_time passes, and Finish hands control back to the parent composite.
 * m_fElapsedTime is shared by the flash and idle steps and is zeroed between them.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// ジャンプ攻撃
/// </summary>
public class B_TaskJumpAttack : B_TaskBase
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum ESTATE
	{
		eFLASH_TILE,
		eATTACK,
		eIDLE,
	}

	/// <summary>
	/// 経過時間
	/// </summary>
	private float m_fElapsedTime;

	/// <summary>
	/// 状態シーケンス
	/// </summary>
	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParent">パラメータ</param>
	public B_TaskJumpAttack( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		m_eState.ChangeSequence( ESTATE.eFLASH_TILE );

		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch( m_eState.GetSequence() )
		{
		// 足場点滅
		case ESTATE.eFLASH_TILE:
			UpdateFlashTile();
			break;
		// アニメーション時間
		case ESTATE.eATTACK:
			UpdateAttack();
			break;
		// 完全停止態
		case ESTATE.eIDLE:
			UpdateIdle();
			break;
		}
	}

	/// <summary>
	/// 足場点滅
	/// </summary>
	private void UpdateFlashTile()
	{
		if( !m_eState.GetSequenceInit() )
		{
			m_cBoss.StartJumpAttackTileFlash();

			m_eState.SetSequenceInit( true );
		}
		else
		{
			m_fElapsedTime += GlobalParam.s_DeltaTime;

			if( m_fElapsedTime >= 2.0f )
			{
				m_eState.ChangeSequence( ESTATE.eATTACK );
				m_fElapsedTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// ジャンプ攻撃実施
	/// </summary>
	private void UpdateAttack()
	{
		// 攻撃アニメーション状態
		if( !m_eState.GetSequenceInit() )
		{
			m_cBoss.PlayJumpAttackAnimation();
			m_eState.SetSequenceInit( true );
		}
		else if( m_cBoss.m_cAnimator.GetNextAnimatorStateInfo( 0 ).fullPathHash == 0 )
		{
			// This is checked only when no transition is pending (next state hash 0), so the idle
			// tag is read from a settled state rather than mid-blend. Reaching idle stops the
			// flash and starts the hold.
			if( m_cBoss.m_cAnimator.GetCurrentAnimatorStateInfo( 0 ).tagHash == BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eIDLE ) )
			{
				m_cBoss.StopJumpAttackTileFlash();
				m_eState.ChangeSequence( ESTATE.eIDLE );
			}
		}
	}

	/// <summary>
	/// 完全停止態
	/// </summary>
	private void UpdateIdle()
	{
		if( !m_eState.GetSequenceInit())
		{
			m_eState.SetSequenceInit( true );
		}

		m_fElapsedTime += GlobalParam.s_DeltaTime;

		// The comparison is strict greater-than. With a hold time of 1.5 and 0.5-second frames,
		// the timer reads 0.5, 1.0, 1.5 and then 2.0, so Finish fires on the fourth frame.
		if( m_fElapsedTime > m_cBoss.GetBossEnemyInfo().jump_end_idle_time )
		{
			Finish();
		}
	}


	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Finish()
	{
		base.Finish();
	}

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		// Initialize does not zero the timer, so this clear is what lets the next flash step count
		// from 0.
		m_fElapsedTime = 0.0f;

		m_eState.ChangeSequence( ESTATE.eFLASH_TILE );
	}
}
