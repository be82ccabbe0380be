/*
 * Plays the boss's resurrection in three steps. The resurrect motion runs until the animator is in
 * an idle-tagged state. The task then waits for the small boss to be on the cockpit with no
 * special action running, plays the shout and finishes five seconds later. The shared
 * m_bResurrectUpdate stays true from Initialize until Finish.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// 復活タスク
/// </summary>
public class B_TaskResurrect : B_TaskBase
{
	/// <summary>
	/// 状態
	/// </summary>
	private enum ESEQ_STATE
	{
		eNONE,
		eRESURRECT_MOTION,
		eSMALL_BOSS_RETURN,
		eSHOUT,
		eFINISH,
	}

	/// <summary>
	/// ステートシーケンス
	/// </summary>
	private UtilSequence<ESEQ_STATE> m_eSeqState	= new UtilSequence<ESEQ_STATE>();
	/// <summary>
	/// 経過時間
	/// </summary>
	private float m_fElapsedTime;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">ボス</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskResurrect( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期処理
	/// </summary>
	public override void Initialize()
	{
		m_cParam.m_bResurrectUpdate = true;
		m_fElapsedTime = 0.0f;
		m_bInitFlag = true;
		m_eSeqState.ChangeSequence( ESEQ_STATE.eRESURRECT_MOTION );
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		base.Update();

		switch( m_eSeqState.GetSequence() )
		{
		// 復活アニメーション
		case ESEQ_STATE.eRESURRECT_MOTION:
			if( !m_eSeqState.GetSequenceInit() )
			{
				m_cBoss.StartResurrect();
				m_eSeqState.SetSequenceInit( true );
			}
			else
			{
				// Only the current state's tag is compared here; there is no pending-transition
				// check before it.
				if( m_cBoss.m_cAnimator.GetCurrentAnimatorStateInfo( 0 ).tagHash == BossUtil.GetAnimTagHash( BossUtil.EANIM_TAG.eIDLE ) )
				{
					m_eSeqState.ChangeSequence( ESEQ_STATE.eSMALL_BOSS_RETURN );
				}
			}
			break;
		// 小ボスの帰還
		case ESEQ_STATE.eSMALL_BOSS_RETURN:
			SmallBossCharacter cSmallBoss = EnemyManager.GetSmallBossCharacter() as SmallBossCharacter;
			if( !m_eSeqState.GetSequenceInit() )
			{
				m_eSeqState.SetSequenceInit( true );
			}
			else
			{
				// 小ボスがコックピット上に乗っている状態
				if( cSmallBoss.GetSpecialActionState() == SmallBossCharacter.EACTION_UPDATE_STATE.eNONE &&
					cSmallBoss.IsCockpit() )
				{
					m_eSeqState.ChangeSequence( ESEQ_STATE.eSHOUT );
				}
			}
			break;
		case ESEQ_STATE.eSHOUT:
			if( !m_eSeqState.GetSequenceInit() )
			{
				m_fElapsedTime = 0.0f;
				m_cBoss.PlayAnimation( BossCharacter.EANIM_TYPE.eSHOUT );	// 咆哮
				m_eSeqState.SetSequenceInit( true );
			}
			else
			{
				m_fElapsedTime += GlobalParam.s_DeltaTime;
				// At 60 fps this gives about 300 frames of shout before Finish.
				if( m_fElapsedTime >= 5.0f )
				{
					Finish();
				}
			}
			break;
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Finish()
	{
		// eFINISH has no case in Update, so nothing runs after this until Reset clears the init
		// flag. Initialize then restarts at eRESURRECT_MOTION.
		m_eSeqState.ChangeSequence( ESEQ_STATE.eFINISH );
		m_cParam.m_bResurrectUpdate = false;
		base.Finish();
	}

	/// <summary>
	/// リセット処理
	/// </summary>
	public override void Reset()
	{
		base.Reset();
	}
}
