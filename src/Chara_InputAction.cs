using UnityEngine;

/// <summary>
/// 操作アクション(EINPUT_ACTIONの並び)の基底
/// 開始・停止・更新の形はCharacter_Actionと同じ
/// </summary>
public abstract class Chara_InputAction : Character_Action
{
	// 開始要求を受けて初期化待ちか
	protected bool m_bInitFlag;

	/// <summary>
	/// アクション中か
	/// </summary>
	public virtual bool IsStart()
	{
		// m_bStartFlag comes from Character_Action, and m_bInitFlag is not read here.
		return m_bStartFlag;
	}
}
