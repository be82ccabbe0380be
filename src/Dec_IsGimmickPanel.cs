/*
 * Decorator that inspects the node the path cursor points at and decides whether a live gimmick
 * panel lies there. It turns the vector from the NPC's address to that node into a cardinal
 * direction, then steps from the NPC's address in that direction up to 12 times, failing if a step
 * is refused. Lost, bomb and deceleration panels are checked in that order. On a hit it writes the
 * panel position and the reversed direction as an axis into the shared NPC_Param. When exactly one
 * tile was stepped, it also writes a move position two tiles back from the panel.
 */
using UnityEngine;

public class Dec_IsGimmickPanel : Decorator_Base
{
	public Dec_IsGimmickPanel(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	/// <summary>
	/// Holds the path index at the last hit; Reset clears it.
	/// </summary>
	private int m_nBeforeIndex;

	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eIS_GIMMICK_PANEL;
	}
	
	public override bool CheckIsSuccess()
	{
		// Fails unless the path has at least two nodes and the cursor still points inside it.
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
		int nStartX = m_cSelf.m_cAddress.x;
		int nStartZ = m_cSelf.m_cAddress.y;
		int nCurrentX = nStartX;
		int nCurrentZ = nStartZ;

		Vector3 v3Goal = GlobalParam.vZero;
		v3Goal.x = nX;
		v3Goal.z = nZ;

		Vector3 v3Current = GlobalParam.vZero;
		v3Current.x = m_cSelf.m_cAddress.x;
		v3Current.z = m_cSelf.m_cAddress.y;

		Vector3 v3Direction = (v3Goal - v3Current).normalized;
		Vector3 v3Axis = GlobalParam.vZero;
		EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;

		// The normalized vector is snapped to one of the move directions, and that direction
		// drives the stepping below.
		CharacterUtil.GetDirection(ref v3Direction, ref eDirection);
		BattleUtility.GetDirectionVector(ref v3Direction, eDirection);

        for (int i = 0; i < 12; ++i) {

			// SetNextTileNum moves nCurrentX/nCurrentZ one tile in eDirection. A refused step ends
			// the check with failure.
			if (AI_Utility.SetNextTileNum(eDirection, ref nCurrentX, ref nCurrentZ) == false) {
				return false;
			}

			// The panel lookups use the path node's tile (nX, nZ); the stepped position only feeds
			// the distance test below.
			Item_Lost cLost = TileManager.GetLostPanelObject(nX, nZ);
			if (cLost != null &&
				TileManager.IsInvokeGimmickPanel(nX, nZ))
			{
				Vector3 v3GimmickPos = GlobalParam.vZero;
				v3GimmickPos.x = nX;
				v3GimmickPos.z = nZ;
				m_cParam.m_vGimmickPos = v3GimmickPos;
				// The axis points back against the travel direction, with its z component stored
				// in the Vector2's y.
				eDirection = BattleUtility.GetPair(eDirection);
				BattleUtility.GetDirectionVector(ref v3Axis, eDirection);
				m_cParam.m_vAxis.x = v3Axis.x;
				m_cParam.m_vAxis.y = v3Axis.z;
				m_nBeforeIndex = m_cParam.m_nMoveToGoalIndex;

				// 移動距離が1以下だったらプレイヤーのいる方向へ移動させる.
				int nDistanceX = nStartX - nCurrentX;
				int nDistanceZ = nStartZ - nCurrentZ;

				// Example: moving from (3,5) toward a node at (4,5), the first step reaches (4,5)
				// and gives nDistanceX = -1. The move position therefore becomes (2,5), two tiles
				// behind the panel on the side the NPC came from.
				if (Mathf.Abs(nDistanceX) == 1 ||
					Mathf.Abs(nDistanceZ) == 1)
				{
					// X
					if (nDistanceX < 0)
					{
						v3GimmickPos.x = nX - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					} 
					else if (nDistanceX > 0)
					{
						v3GimmickPos.x = nX + 2;
						m_cParam.m_vMovePos = v3GimmickPos;										  	
					}
					
					// Z
					if (nDistanceZ < 0)
					{
						v3GimmickPos.z = nZ - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
					else if (nDistanceZ > 0)
					{
						v3GimmickPos.z = nZ + 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
				}

				return true;
			}

			// Handled the same way as the lost panel, and reached only when no invokable lost
			// panel is at the tile.
			Item_Bomb cBomb = TileManager.GetBombPanelObject(nX, nZ);
			if (cBomb != null &&
				TileManager.IsInvokeGimmickPanel(nX, nZ))
			{
				Vector3 v3GimmickPos = GlobalParam.vZero;
				v3GimmickPos.x = nX;
				v3GimmickPos.z = nZ;
				m_cParam.m_vGimmickPos = v3GimmickPos;
				eDirection = BattleUtility.GetPair(eDirection);
				BattleUtility.GetDirectionVector(ref v3Axis, eDirection);
				m_cParam.m_vAxis.x = v3Axis.x;
				m_cParam.m_vAxis.y = v3Axis.z;
				m_nBeforeIndex = m_cParam.m_nMoveToGoalIndex;

				// 移動距離が1以下だったらプレイヤーのいる方向へ移動させる.
				int nDistanceX = nStartX - nCurrentX;
				int nDistanceZ = nStartZ - nCurrentZ;
                
				if (Mathf.Abs(nDistanceX) == 1 ||
					Mathf.Abs(nDistanceZ) == 1)
				{
					// X
					if (nDistanceX < 0)
					{
						v3GimmickPos.x = nX - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					} 
					else if (nDistanceX > 0)
					{
						v3GimmickPos.x = nX + 2;
						m_cParam.m_vMovePos = v3GimmickPos;										  	
					}
					
					// Z
					if (nDistanceZ < 0)
					{
						v3GimmickPos.z = nZ - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
					else if (nDistanceZ > 0)
					{
						v3GimmickPos.z = nZ + 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
				}

				return true;
			}

			// Deceleration panels are tried last and write the same kind of results.
			Item_Deceleration cDec = TileManager.GetDecPanelObject(nX, nZ);
			if (cDec != null &&
				TileManager.IsInvokeGimmickPanel(nX, nZ))
			{
				Vector3 v3GimmickPos = GlobalParam.vZero;
				v3GimmickPos.x = nX;
				v3GimmickPos.z = nZ;
				m_cParam.m_vGimmickPos = v3GimmickPos;
				eDirection = BattleUtility.GetPair(eDirection);
				BattleUtility.GetDirectionVector(ref v3Axis, eDirection);
				m_cParam.m_vAxis.x = v3Axis.x;
				m_cParam.m_vAxis.y = v3Axis.z;
				m_nBeforeIndex = m_cParam.m_nMoveToGoalIndex;

				// 移動距離が1以下だったらプレイヤーのいる方向へ移動させる.
				int nDistanceX = nStartX - nCurrentX;
				int nDistanceZ = nStartZ - nCurrentZ;

				if (Mathf.Abs(nDistanceX) == 1 ||
					Mathf.Abs(nDistanceZ) == 1)
				{
					// X
					if (nDistanceX < 0)
					{
						v3GimmickPos.x = nX - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					} 
					else if (nDistanceX > 0)
					{
						v3GimmickPos.x = nX + 2;
						m_cParam.m_vMovePos = v3GimmickPos;										  	
					}
					
					// Z
					if (nDistanceZ < 0)
					{
						v3GimmickPos.z = nZ - 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
					else if (nDistanceZ > 0)
					{
						v3GimmickPos.z = nZ + 2;
						m_cParam.m_vMovePos = v3GimmickPos;
					}
				}

				return true;
			}
		}

		// Twelve steps without a hit also fail.
		return false;
	}

	public override void Reset()
	{
		base.Reset();

		m_nBeforeIndex = 0;
	}
}
