/*
 * Decorator that fires when the node the path cursor points at holds a normal cube. It writes the
 * cube position as both the cube position and the target position in NPC_Param. It also stores the
 * cardinal direction from the NPC toward the cube as an axis, and remembers the path index so the
 * same node does not fire twice in a row.
 */
using UnityEngine;

using SelroZa;

public class Dec_MoveToFormCobe : Decorator_Base
{
	#region - Member -
	/// <summary>
	/// Path index of the last hit. Because it starts at 0 and Reset returns it to 0, a cube at
	/// index 0 does not fire.
	/// </summary>
	private int m_nBeforeIndex;
	#endregion		// Member.
	
	#region - Function -
	// コンストラクタ.
	public Dec_MoveToFormCobe(ref NPC_Character cChara, ref NPC_Param cParam, ref BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}

	// フェイスタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eMOVE_TO_FROM_CUBE; }

	public override bool CheckIsSuccess()
	{
		// Needs at least two path nodes and a cursor inside the path.
		if (m_cParam.m_nMoveToGoalIndex == m_cParam.m_lstMoveToGoal.Count ||
			m_cParam.m_lstMoveToGoal.Count == 0 ||
            m_cParam.m_lstMoveToGoal.Count == 1 ||
			m_cParam.m_nMoveToGoalIndex > m_cParam.m_lstMoveToGoal.Count)
		{
			return false;
		}
		
		Vector2 v2 = GlobalParam.vZero2;
		v2 = m_cParam.m_lstMoveToGoal[m_cParam.m_nMoveToGoalIndex];

		int nX = (int)v2.x;
		int nZ = (int)v2.y;
		Vector3 v3Target = GlobalParam.vZero;
		v3Target.x = nX;
		v3Target.z = nZ;
		
		NormalCube cCube = TileManager.GetNormalCube(nX, nZ);

		if (cCube != null && m_cParam.m_nMoveToGoalIndex != m_nBeforeIndex)
		{
			// 方向計算.
			Vector3 v3Current = GlobalParam.vZero;
			v3Current.x = m_cSelf.m_cAddress.x;
			v3Current.z = m_cSelf.m_cAddress.y;
			Vector3 v3CubePosition = GlobalParam.vZero;
			v3CubePosition.x = nX;
			v3CubePosition.z = nZ;
			m_cParam.m_vCubePosition = v3CubePosition;
			m_cParam.m_vTargetPos = v3CubePosition;
			Vector3 v3Direction = (v3Target - v3Current).normalized;
			EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;

			CharacterUtil.GetDirection(ref v3Direction, ref eDirection);
			// The direction is snapped to a move direction, and its unit vector is stored with z
			// in the axis's y.
			BattleUtility.GetDirectionVector(ref v3Direction, eDirection);
			m_cParam.m_vAxis.x = v3Direction.x;
			m_cParam.m_vAxis.y = v3Direction.z;
			m_nBeforeIndex = m_cParam.m_nMoveToGoalIndex;

			return true;
		}

		return false;
	}

	public override void Reset()
	{
		m_nBeforeIndex = 0;
	}
	#endregion	// Function.
}
