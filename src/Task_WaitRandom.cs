/*
 * Waits a random time between two bounds. The first Update only picks the time with the float
 * Random.Range. Counting begins on the next Update, and the task finishes once the sum reaches the
 * picked time. Reset clears the flag so the next run picks a new time.
 */
using UnityEngine;
public class Task_WaitRandom : Task_Base {
	//メンバ変数
	private float m_fMinTime;        //最短でかかる時間
	private float m_fMaxTime;        //最長でかかる時間
	private float m_fTime;
	private bool m_bInitFlag;

	// コンストラクタ
	// min,maxの値をとる
	public Task_WaitRandom( ref NPC_Character cChara
						   , ref NPC_Param cParam
						   , ref Composite_Base cParent
						   , float fMin
						   , float fMax
						   )
						 : base(
							   ref cChara,
							   ref cParam,
							   ref cParent
							   ) {
		m_fMinTime = fMin;
		m_fMaxTime = fMax;
	}

	// Update
	// 終了条件を満たすかどうか判定する
	public override void Update() {

		if ( !m_bInitFlag ) {
			//待機する時間を決める
			m_fTime = Random.Range( m_fMinTime, m_fMaxTime );

			//初期化を終えたら
			m_bInitFlag = true;
		} else {
			m_fDeltaTime += GlobalParam.s_DeltaTime;

			//指定した秒数が経過したら
			if ( m_fDeltaTime >= m_fTime ) {
				Finish();
			}
		}
	}

	// 終了処理
	// 待機を終了する。
	public override void Finish() {
		base.Finish();
	}

	// 準備処理
	// 初期化を行う
	public override void Reset() {
		base.Reset();
		m_bInitFlag = false;
	}

	// 時間の設定
	public void SetRandomTime( float fMin, float fMax ) {
		// New bounds take effect only when the next run picks its time, not during a wait already
		// under way.
		m_fMinTime = fMin;
		m_fMaxTime = fMax;
	}
}
