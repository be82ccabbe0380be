/*
 * Waits a fixed time. Each Update adds s_DeltaTime, and the task finishes once the sum reaches
 * m_fWaitTime, so a wait of zero ends on the first Update. Reset zeroes the timer, and SetWaitTime
 * changes the length.
 */
using UnityEngine;

public class Task_Wait : Task_Base {
	//メンバ変数
	private float m_fWaitTime;

	/*
		コンストラクタ
		待機タスクは、引数で待つ時間を渡す
	*/
	public Task_Wait( ref NPC_Character cChara
						   , ref NPC_Param cParam
						   , ref Composite_Base cParent
						   , float fWaitTime
						   )
						 : base(
							   ref cChara,
							   ref cParam,
							   ref cParent
							   ) {
		m_fWaitTime = fWaitTime;
	}

	//更新
	public override void Update() {
		m_fDeltaTime += GlobalParam.s_DeltaTime;

		if ( m_fDeltaTime >= m_fWaitTime ) {
			Finish();
		}
	}

	//終了処理
	public override void Finish() {
		base.Finish();
	}

	// 準備処理
	public override void Reset() {
		base.Reset();

		// The timer is zeroed here so each run waits the full time again.
		m_fDeltaTime = 0.0f;
	}

	public void SetWaitTime( float fTime ) {
		m_fWaitTime = fTime;
	}
}
