/*
 * Sets the animator bool "IsCharge" to true on the first Update and finishes on the next Update.
 * Reset clears the flag so a rerun sets the bool again.
 */
using UnityEngine;

public class Task_PlayChargeMortion : Task_Base {
	// ========================================================
	//	メンバ変数
	// ========================================================
	private bool m_bInitFlag;

	// ========================================================
	//	基本関数
	// ========================================================
	// コンストラクタ
	public Task_PlayChargeMortion( ref NPC_Character cChara
						   , ref NPC_Param cParam
						   , ref Composite_Base cParent
						   )
						 : base(
							   ref cChara,
							   ref cParam,
							   ref cParent
							   ) {
	}

	// 更新
	public override void Update() {
		// 初期処理
		if ( !m_bInitFlag ) {
			// アニメータに設定
			m_cSelf.m_cAnimator.SetBool( "IsCharge", true );

			// 初期処理を終える
			m_bInitFlag = true;
		} else {
			// The one-Update delay means Finish never runs in the same Update that changes the
			// animator.
			Finish();
		}
	}

	/// <summary>
	/// This uses the base Finish, not a direct CheckNextIndex call on the parent.
	/// </summary>
	public override void Finish() {
		base.Finish();
	}

	// リセット処理
	public override void Reset() {
		base.Reset();
		m_bInitFlag = false;
	}
}
