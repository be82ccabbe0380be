/*
 * Pushes whatever lies toward m_vCubePosition over several Updates. The first Update snaps the
 * direction from the character to the cube onto an EMOVE_DIRECTION and stores it on both the
 * character and the param. After that, m_nCount moves through three phases: start the push, stop
 * the push, then wait until the timer passes 0.25. Finish resets the task, so it runs again from
 * the facing step.
 */
using UnityEngine;

public class Task_CubePush : Task_Base {
	// ========================================================
	//	メンバ変数
	// ========================================================
	private bool m_bInitFlag;
	/// <summary>
	/// Phase counter: 0 starts the push, 1 stops it, 2 waits.
	/// </summary>
	private int m_nCount;

	// ========================================================
	//	基本関数
	// ========================================================

	// コンストラクタ
	public Task_CubePush( ref NPC_Character cChara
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
			// ターゲットの位置
			EMOVE_DIRECTION eRet = EMOVE_DIRECTION.eNONE;

			// キューブとオブジェクトの位置を取る
			Vector3 vObjPos = m_cSelf.GetSelfTrans().localPosition;
			// This is a unit vector from the character to the cube, which GetDirection reduces to
			// one of the EMOVE_DIRECTION values.
			Vector3 vNormalize = ( m_cParam.m_vCubePosition - vObjPos ).normalized;

			// 方向取得
			CharacterUtil.GetDirection( ref vNormalize, ref eRet );
			// 方向ベクトルの設定
			m_cSelf.m_eDirection = eRet;
			// 方向取得
			m_cParam.m_eDirection = eRet;

			// 初期処理を終えたのでフラグを変更する
			m_bInitFlag = true;
		} else if ( m_nCount == 0 ) {
			// 物を押すをスタートさせる
			m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Start( m_cSelf );
			m_nCount++;
		} else if ( m_nCount == 1 ) {
			// 物押す終了
			m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Stop( m_cSelf );
			m_nCount++;
		} else if ( m_nCount == 2 ) {
			// 経過時間を取得する
			m_fDeltaTime += GlobalParam.s_DeltaTime;

			// With s_DeltaTime at 0.02 and the sum starting at zero, the sum first exceeds 0.25 on
			// the 13th Update of this phase.
			if ( m_fDeltaTime > 0.25f ) {
				// 準備の時間が終了したら
				Finish();
			}
		}
	}

	// 終了処理
	public override void Finish() {

		// 親クラスの終了関数を呼んでもらう
		base.Finish();

		// リセット
		Reset();
	}

	// リセット処理
	public override void Reset() {
		base.Reset();
		// 初期化フラグを初期化
		m_bInitFlag = false;
		// A zero count together with the cleared flag sends the next run back through the facing
		// step.
		m_nCount = 0;
	}
}
