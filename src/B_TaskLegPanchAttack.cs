/*
 * Runs an attack with the single leg named by the shared m_eAttackLegType. That leg's punch tile
 * effect flashes for one second, then PushAttack starts. The task waits until the animator settles
 * in an idle-tagged state, then stops the effect and finishes. Reset clears the leg type to eNONE,
 * so it must be set again before each run.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// 足殴り攻撃
/// </summary>
public class B_TaskLegPanchAttack : B_TaskBase
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum ESTATE
	{
		eFLASH_TILE,
		eTAIL,
	}

	/// <summary>
	/// デルタ時間
	/// </summary>
	private float m_fDeltaTime;

	/// <summary>
	/// ステートシーケンス
	/// </summary>
	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskLegPanchAttack( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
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

		// シーケンス毎の更新処理
		switch( m_eState.GetSequence() )
		{
		// 足場点滅時間
		case ESTATE.eFLASH_TILE:
			UpdateFlashTile();
			break;
		// 尻尾振り
		case ESTATE.eTAIL:
			UpdateTail();
			break;
		}
	}

	/// <summary>
	/// 足場点滅時間
	/// </summary>
	private void UpdateFlashTile()
	{
		if( !m_eState.GetSequenceInit() )
		{
			LegData cLegData = m_cBoss.GetLegData( m_cParam.m_eAttackLegType );
			cLegData.PlayTileEffect_PanchAttack();

			m_eState.SetSequenceInit( true );
		}
		else
		{
			m_fDeltaTime += GlobalParam.s_DeltaTime;
			// After one second of accumulated frame time (about 60 frames at 60 fps) the step
			// moves to eTAIL. The timer is zeroed there so the next run counts from 0.
			if( m_fDeltaTime >= 1.0f )
			{
				m_eState.ChangeSequence( ESTATE.eTAIL );
				m_fDeltaTime = 0.0f;
			}
		}
	}


	/// <summary>
	/// 尻尾振り
	/// </summary>
	private void UpdateTail()
	{
		if( !m_eState.GetSequenceInit() )
		{
			LegData cLegData = m_cBoss.GetLegData( m_cParam.m_eAttackLegType );
			cLegData.PushAttack();

			// When either back-right-named leg attacks, the left-named leg on the same side gets
			// its move direction set to eBOTTOM. Any other leg type changes no neighbour.
			if( m_cParam.m_eAttackLegType == ELEG_TYPE.eLEFT_BACK_RIGHT )
			{
				m_cBoss.GetLegData( ELEG_TYPE.eLEFT_BACK_LEFT ).m_eMoveDirection = EMOVE_DIRECTION.eBOTTOM;
			}
			else if( m_cParam.m_eAttackLegType == ELEG_TYPE.eRIGHT_BACK_RIGHT )
			{
				m_cBoss.GetLegData( ELEG_TYPE.eRIGHT_BACK_LEFT ).m_eMoveDirection = EMOVE_DIRECTION.eBOTTOM;
			}

			m_eState.SetSequenceInit( true );
		}
		else if( m_cBoss.m_cAnimator.GetNextAnimatorStateInfo( 0 ).fullPathHash == 0 )
		{
			// Finish comes only once no transition is pending and the current state carries the
			// idle tag, so the effect stops after the attack animation has returned to idle.
			if( m_cBoss.m_cAnimator.GetCurrentAnimatorStateInfo( 0 ).tagHash == BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eIDLE ) )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_eAttackLegType );
				cLegData.StopTileEffect_PanchAttack();

				Finish();
			}
		}
	}

	/// <summary>
	/// 終了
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

		m_cParam.m_eAttackLegType = ELEG_TYPE.eNONE;
		m_fDeltaTime = 0.0f;
		m_eState.ChangeSequence( ESTATE.eFLASH_TILE );
	}
}
