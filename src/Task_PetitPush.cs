/*
 * Hands over from a normal push to a petit push. The first Update compares the character's tile
 * address with the param's target, converted by BattleUtility.RoundToInt. On a match, the
 * direction points at the cube position; otherwise it points at the target. The second Update
 * finishes the push action, starts the petit push action, and passes control to the parent
 * composite.
 */
using UnityEngine;

public class Task_PetitPush : Task_Base {
	// ========================================================
	//	メンバ変数
	// ========================================================
	private bool m_bInitFlag;

	// ========================================================
	//	基本関数
	// ========================================================
	// コンストラクタ
	public Task_PetitPush( ref NPC_Character cChara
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
			int nSelfPosX = m_cSelf.m_cAddress.x;
			int nSelfPosZ = m_cSelf.m_cAddress.y;
			int nTargetPosX = BattleUtility.RoundToInt( m_cParam.m_vTargetPos.x );
			int nTargetPosZ = BattleUtility.RoundToInt( m_cParam.m_vTargetPos.z );
			Vector3 vDir = GlobalParam.vZero;

			Vector3 vSelfPos = m_cSelf.transform.localPosition;

			// Being on the target tile means the target is already reached, so the cube becomes
			// the thing to face.
			if ( nSelfPosX == nTargetPosX &&
				 nSelfPosZ == nTargetPosZ ) {
				vDir = ( m_cParam.m_vCubePosition - vSelfPos ).normalized;
			} else {
				vDir = ( m_cParam.m_vTargetPos - vSelfPos ).normalized;
			}

			m_cSelf.m_vAxis.x = vDir.x;
			m_cSelf.m_vAxis.y = vDir.z;
			// The axis the character ends with is the param's shared axis, replacing the two
			// components written just above.
			m_cSelf.m_vAxis = m_cParam.m_vAxis;

			// 初期処理を終える
			m_bInitFlag = true;
		} else {
			m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( m_cSelf );
			m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePETIT_PUSH].Start( m_cSelf );
			Finish();
		}
	}

	// 終了処理
	public override void Finish() {
		m_cParentCom.CheckNextIndex();
	}

	// リセット処理
	public override void Reset() {
		base.Reset();
		// 攻撃状態をNONEにする
		m_cParam.m_eAttackState = Com_Attack.ESTATE.eNONE;
		// Reset also sets the shared attack state to eNONE, so any attack state outlives this task
		// only until it is reset.
		m_bInitFlag = false;
	}
}
