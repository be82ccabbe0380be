/*
 * Walks the character along the tile path in m_lstMoveToGoal, whose 2D points hold world x and z.
 * On each Update where the decorator succeeds, the segment from point index-1 to point index
 * becomes the unit move axis, written to both the character and the param. When the character
 * comes within 0.125 of the segment's end along its direction, the index moves on. The task
 * finishes when the path is used up, when the path has fewer than two points, or when the
 * decorator fails.
 */
using UnityEngine;

public class Task_Move : Task_Base {
	//メンバ変数
	Vector3 m_vTargetPos = GlobalParam.vZero;
	Vector2 m_vTempBeforeTileNum = GlobalParam.vZero2;
	Vector3 m_vTempNormalize = GlobalParam.vZero;
	/// <summary>
	/// This is a negative margin, so the index advances slightly before the target is reached.
	/// </summary>
	float m_fRange = -0.125f;

	// コンストラクタ
	public Task_Move( ref NPC_Character cChara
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
		if ( m_cDecorator.CheckIsSuccess() ) {
			// Index 0 is raised to 1 so that point index-1 exists and the first segment starts at
			// the first point.
			if ( m_cParam.m_nMoveToGoalIndex == 0 ) {
				m_cParam.m_nMoveToGoalIndex = 1;
			}
			//今の位置とゴールの位置を求める
			int nIndex = m_cParam.m_nMoveToGoalIndex;
			Vector3 vBeforeTileNum = GlobalParam.vZero;
			System.Collections.Generic.List<Vector2> lstGoal = m_cParam.m_lstMoveToGoal;
			Vector3 vObjPos = m_cSelf.GetSelfTrans().localPosition;

			// For example, with three points, the valid indices are 1 and 2, and index 3 ends the
			// walk.
			if ( lstGoal.Count == 0
				 || lstGoal.Count <= 1
				 || nIndex >= lstGoal.Count ) {
				Finish();
				return;
			}

			//ゴールの位置を求める
			vBeforeTileNum.x = m_cParam.m_lstMoveToGoal[nIndex - 1].x;
			vBeforeTileNum.x = m_cParam.m_lstMoveToGoal[nIndex - 1].x;
			vBeforeTileNum.z = m_cParam.m_lstMoveToGoal[nIndex - 1].y;

			//i番目のゴールベクトル
			//Y軸はいらない
			m_vTempBeforeTileNum.x = vBeforeTileNum.x;
			m_vTempBeforeTileNum.y = vBeforeTileNum.z;
			Vector2 vBeforePosition = m_vTempBeforeTileNum;
			Vector2 vTargetPos2 = GlobalParam.vZero2;

			// 目標位置を取得
			vTargetPos2 = m_cParam.m_lstMoveToGoal[ nIndex ];
			m_vTargetPos.x = vTargetPos2.x;
			m_vTargetPos.z = vTargetPos2.y;
			// The segment end is stored on the shared param, and Task_PetitPush reads it from
			// there.
			m_cParam.m_vTargetPos = m_vTargetPos;

			//ノーマライズして、単位ベクトルに変える
			Vector2 vNormalize = ( vTargetPos2 - vBeforePosition ).normalized;
			m_vTempNormalize.x = vNormalize.x;
			m_vTempNormalize.z = vNormalize.y;

			//移動方向をステートに送る変数を作る
			Vector3 vMoveDir = m_vTempNormalize;

			//移動方向をステートがわに送る
			m_cSelf.m_vAxis.x = vNormalize.x;
			m_cSelf.m_vAxis.y = vNormalize.y;
			m_cParam.m_vAxis.x = vNormalize.x;
			m_cParam.m_vAxis.y = vNormalize.y;

			//方向取得
			EMOVE_DIRECTION eDir = EMOVE_DIRECTION.eNONE;
			CharacterUtil.GetDirection( ref vMoveDir, ref eDir );

			if ( eDir == EMOVE_DIRECTION.eNONE ) {
				CharacterUtil.GetDirection( ref vMoveDir, ref eDir );
			}

			// With a target x of 3, eMIN advances once x exceeds 2.875 and eLEFT once x drops
			// below 3.125. The z cases work the same way, and any other direction leaves the index
			// unchanged.
			switch ( eDir ) {
			case EMOVE_DIRECTION.eMIN:
				if ( m_vTargetPos.x + m_fRange < vObjPos.x ) {
					m_cParam.m_nMoveToGoalIndex += 1;
				}
				break;
			case EMOVE_DIRECTION.eLEFT:
				if ( m_vTargetPos.x - m_fRange > vObjPos.x ) {
					m_cParam.m_nMoveToGoalIndex += 1;
				}
				break;
			case EMOVE_DIRECTION.eTOP:
				if ( m_vTargetPos.z + m_fRange < vObjPos.z ) {
					m_cParam.m_nMoveToGoalIndex += 1;
				}
				break;
			case EMOVE_DIRECTION.eBOTTOM:
				if ( m_vTargetPos.z - m_fRange > vObjPos.z ) {
					m_cParam.m_nMoveToGoalIndex += 1;
				}
				break;
			}
		} else {
			//デコレーターが成功しなかったら実行終了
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

		// 変数初期化
		m_cParam.m_bIsNotMoveFlag = false;
		m_cParam.m_vAxis = GlobalParam.vZero2;
		m_cParam.m_nMoveToGoalIndex = 0;
		// Reset empties the shared path, so the path must be filled after each Reset.
		m_cParam.m_lstMoveToGoal.Clear();
	}
}
