/*
 * Steers the character toward m_vMovePos on every Update while the decorator check fails. The unit
 * direction fills the axis, with world z mapped to axis y. The task finishes once the check
 * succeeds, which is the opposite test from Task_Move.
 */
using UnityEngine;

public class Task_TargetMove : Task_Base {
	// コンストラクタ
	public Task_TargetMove( ref NPC_Character cChara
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
		// デコレーターで処理を判断
		if ( !m_cDecorator.CheckIsSuccess() ) {

			Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
			Vector3 vObjPos = ( m_cParam.m_vMovePos - vSelfPos ).normalized;

			m_cSelf.m_vAxis.x = vObjPos.x;
			m_cSelf.m_vAxis.y = vObjPos.z;

		} else {

			//デコレーターが成功したら実行終了
			Finish();
		}
	}

	// 終了処理
	public override void Finish() {
		base.Finish();
	}
}
