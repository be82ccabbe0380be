/*
 * Plays one of two movement animations, chosen by the shared m_eMoveDirection. The task finishes
 * when the animator's normalized time reaches 1 or the animator arrives in an idle-tagged state.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// 移動処理
/// </summary>
public class B_TaskMove : B_TaskBase
{
	/// <summary>
	/// 移動方向のアニメーション名
	/// </summary>
	private static string[] m_aAnimNames = {
		"chrmd_50_boss_move_r",
		"chrmd_50_boss_move_l",
	};

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskMove( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		int nMoveDir = ( int )m_cParam.m_eMoveDirection;
		// A direction whose integer value is -1 finishes at once without playing anything. Any
		// other value indexes m_aAnimNames, so only 0 and 1 are valid.
		if( nMoveDir == -1 )
		{
			Finish();
			return;
		}

		m_cBoss.m_cAnimator.CrossFade( m_aAnimNames[ nMoveDir ], 0.1f );

		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// The first frame only starts the cross-fade. Completion is checked from the next frame
		// on, and only while no transition is pending.
		if( !m_bInitFlag )
		{
			Initialize();
		}
		else if( m_cBoss.m_cAnimator.GetNextAnimatorStateInfo( 0 ).fullPathHash == 0 )
		{
			AnimatorStateInfo animatorInfo = m_cBoss.m_cAnimator.GetCurrentAnimatorStateInfo( 0 );
			int nMoveStateHash = BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eMOVE );
			int nIdleStateHash = BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eIDLE );

			// 明示的に移動終了が判断できないので現在のステートとTimeから判断する
			if( animatorInfo.normalizedTime >= 1.0f ||
				animatorInfo.tagHash == BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eIDLE ) )
			{
				Finish();
			}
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
	/// リセット処理
	/// </summary>
	public override void Reset()
	{
		base.Reset();

		m_cParam.m_eMoveDirection = EMOVE_DIRECTION.eNONE;
	}
}
