/*
 * Makes the character create a junk ball in the way it is facing. The first Update turns the
 * direction stored in the shared param into a move vector and copies it onto the character. If the
 * character is in an attack state, the task finishes at once. Otherwise the next Update starts the
 * create action and finishes.
 */
using UnityEngine;

public class Task_CreateCube : Task_Base {
	// ========================================================
	//	メンバ変数
	// ========================================================
	private bool m_bInitFlag;

	// ========================================================
	//	基本関数
	// ========================================================
	// コンストラクタ
	public Task_CreateCube( ref NPC_Character cChara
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
		if ( !m_bInitFlag ) {
			// 向きベクトル取得
			Vector3 vDir = GlobalParam.vZero;
			// 方向から移動向きベクトルを取得する
			BattleUtility.GetDirectionVector( ref vDir, m_cParam.m_eDirection );
			// 移動用ベクトルに代入する
			m_cSelf.m_eDirection = m_cParam.m_eDirection;
			// The 2D axis holds the ground plane, so world x goes to axis x and world z goes to
			// axis y.
			m_cSelf.m_vAxis.x = vDir.x;
			m_cSelf.m_vAxis.y = vDir.z;

			// 初期処理を終える
			m_bInitFlag = true;

			// 攻撃判定なら終了させる
			if ( m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK ||
				m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE ||
				m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN ||
				m_cSelf.m_eState == ECHARA_ANIM_TYPE.eATTACK_RUN) {
				// This hands control to the parent composite before the create action has started.
				Finish();
			}
		} else {
			// キューブを生成する
			m_cSelf.m_cInputActions[(int)EINPUT_ACTION.eCREATE_JUNKBALL].Start( m_cSelf );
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
		// Clearing the flag makes the next run set the facing again before it creates.
		m_bInitFlag = false;
	}
}
