/*
 * Stops the character for a time that is rolled at random. On the first Update, it zeroes the move
 * axis, clears the goal path, and rolls 0 to 99. A roll at or below params_int[0] sets the wait to
 * params_float[0]; a higher roll finishes the task. The timer grows on every Update, the first one
 * included.
 */
using UnityEngine;

public class Task_StopTime : Task_Base {
	//メンバ変数
	private bool m_bInitFlag;
	private SelroZa.BehaviorAIInfoMstd m_cInfo;
	private int m_nIndex;
	private float m_fStopTime; //待機時間の時間を保存する

	// ========================================================
	//	派生クラスで使用する関数
	// ========================================================

	// コンストラクタ
	public Task_StopTime( ref NPC_Character cChara
						   , ref NPC_Param cParam
						   , ref Composite_Base cParent
						   , ref SelroZa.BehaviorAIInfoMstd cInfo
						   )
						 : base(
							   ref cChara,
							   ref cParam,
							   ref cParent
							   ) {
		m_cInfo = cInfo;

		int mode = 0;

		mode = AIManager.s_nCurrentNPC_Mode;

		// data is split into three equal blocks by integer division, one block per NPC mode. With
		// 10 entries and mode 2, the index is 10/3*2 = 6.
		m_nIndex = m_cInfo.data.Length / 3 * mode;
	}

	// 更新
	public override void Update() {

		if ( !m_bInitFlag ) {
			//移動用ベクトルを0にする
			m_cSelf.m_vAxis = GlobalParam.vZero;
			m_cParam.m_vAxis = GlobalParam.vZero;

			//ゴールリストをクリアする
			m_cParam.m_lstMoveToGoal.Clear();

			// The integer Random.Range excludes 100. With params_int[0] at 30, rolls 0 to 30 stop
			// the character, which is 31 rolls in 100.
			int nResult = Random.Range( 0, 100 );

			if ( nResult <= m_cInfo.data[ m_nIndex ].params_int[ 0 ] ) {
				m_fStopTime = m_cInfo.data[ m_nIndex ].params_float[ 0 ];
			} else {
				Finish();
			}

			//初期化を終えたらフラグを変える
			m_bInitFlag = true;
		} else {
			//指定した秒数が経過したら
			if ( m_fDeltaTime > m_fStopTime ) {
				Finish();
			}
		}

		//経過時間を足す
		m_fDeltaTime += GlobalParam.s_DeltaTime;
	}

	// 終了処理
	public override void Finish() {
		base.Finish();
	}

	// リセット処理
	public override void Reset() {
		m_bInitFlag = false;
		m_fStopTime = 0;
		// Both the flag and the stop time are cleared, so each run rolls afresh.
		base.Reset();
	}
}
