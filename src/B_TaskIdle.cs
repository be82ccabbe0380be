using UnityEngine;
using BossEnum;

/// <summary>
/// 待機処理
/// </summary>
public class B_TaskIdle : B_TaskBase
{
	private float m_fEndTime;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskIdle( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// The countdown is reloaded from fiest_idle_time on every Initialize, that is, after each
		// Reset.
		m_fEndTime = m_cBoss.GetBossEnemyInfo().fiest_idle_time;

		m_cBoss.StartIdle();

		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		// Counts down by frame time. With a value of 0 or less, the task finishes on its first
		// Update.
		m_fEndTime -= GlobalParam.s_DeltaTime;

		if( m_fEndTime <= 0.0f )
		{
			Finish();
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Finish()
	{
		// Idle is stopped before the parent advances.
		m_cBoss.StopIdle();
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
