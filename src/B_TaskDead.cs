using UnityEngine;
using BossEnum;

/// <summary>
/// 死亡処理
/// </summary>
public class B_TaskDead : B_TaskBase
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskDead( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// Starts the death sequence once. Update then only polls IsDead.
		m_cBoss.StartDead();

		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		// The task ends on the first Update where IsDead reports false, including the Update that
		// ran Initialize.
		if( !m_cBoss.IsDead() )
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
	/// リセット処理
	/// </summary>
	public override void Reset()
	{
		base.Reset();
	}
}
