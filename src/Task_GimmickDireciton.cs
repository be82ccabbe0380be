/*
 * Turns the character toward m_vGimmickPos in a single Update. The direction is snapped to an
 * EMOVE_DIRECTION and written to both the character and the param, then the task finishes.
 */
using UnityEngine;

public class Task_GimmickDireciton : Task_Base {
	public Task_GimmickDireciton( ref NPC_Character cChara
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
		Vector3 vObjPos = m_cSelf.GetSelfTrans().localPosition;
		Vector3 vNormalize = ( m_cParam.m_vGimmickPos - vObjPos ).normalized;

		EMOVE_DIRECTION eMoveDir = EMOVE_DIRECTION.eNONE;

		// 方向取得
		CharacterUtil.GetDirection( ref vNormalize, ref eMoveDir );

		// 方向設定
		m_cSelf.m_eDirection = eMoveDir;
		// Tasks such as Task_CreateCube read the facing back from the shared param.
		m_cParam.m_eDirection = eMoveDir;

		Finish();
	}
}
