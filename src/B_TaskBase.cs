using UnityEngine;

/// <summary>
/// タスクの基底クラス
/// </summary>
public abstract class B_TaskBase : AI_Node
{
	/// <summary>
	/// ボス
	/// </summary>
	protected BossCharacter m_cBoss;

	/// <summary>
	/// パラメータ
	/// </summary>
	protected BossParam m_cParam;

	/// <summary>
	/// 親コンポジット
	/// </summary>
	protected B_CompositeBase m_cParentCom;

	/// <summary>
	/// 初期化フラグ
	/// </summary>
	protected bool m_bInitFlag;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskBase( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParentCom )
	{
		m_cBoss = cBoss;
		m_cParam = cParam;
		m_cParentCom = cParentCom;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Initialize()
	{
		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// Initialize runs on the first Update after construction or Reset. An override must set
		// m_bInitFlag, or Initialize runs again every frame.
		if( !m_bInitFlag )
		{
			Initialize();
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	public virtual void Finish()
	{
		// Finishing only tells the parent composite to check its next index. Each task resets its
		// own state itself.
		m_cParentCom.CheckNextIndex();
	}

	/// <summary>
	/// リセット処理
	/// </summary>
	public override void Reset()
	{
		// Only the flag is cleared, so the next Update calls Initialize again.
		m_bInitFlag = false;
	}
}
