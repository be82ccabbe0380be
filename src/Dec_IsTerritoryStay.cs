/*
 * Decorator that keeps the NPC inside either its own or the enemy's territory, as chosen at
 * construction. When the NPC's address lies outside that territory, it walks the territory's
 * addresses in array order. For the first tile that is free of normal cubes and characters and
 * that the A* search can reach, it stores the path, resets the cursor and succeeds. It fails when
 * the NPC is already inside or no free tile is reachable.
 */
using UnityEngine;

/// <summary>
/// 指定の陣地にいなければ陣地内の空きマスまでの移動経路を設定.
/// </summary>
public class Dec_IsTerritoryStay : Decorator_Base
{
	public enum ETERRITORY_TYPE
	{
		eNONE = -1,
		eALLY,
		eENEMY,
	}

	public Dec_IsTerritoryStay(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo, ETERRITORY_TYPE eType) : base(ref cChara, ref cParam, ref cInfo) 
	{ m_eTerritoryType = eType; }

	private ETERRITORY_TYPE m_eTerritoryType = ETERRITORY_TYPE.eNONE;
	/// <summary>
	/// Scratch position and address reused across checks to feed the path search.
	/// </summary>
	private Vector3 m_vTempPos = GlobalParam.vZero;
	private FieldAddress m_cTempAddress = new FieldAddress();

	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eIS_TERRITORY_STAY;
	}

	public override bool CheckIsSuccess()
	{
		// プレイヤーの陣地にいるかチェック.
		int nPlayerTeamId = (int)m_cSelf.GetTeamID();
		Territory cTerritory = null;

		switch (m_eTerritoryType) {
		case ETERRITORY_TYPE.eALLY:
			cTerritory = TileManager.GetTerritory(nPlayerTeamId);
			break;
		case ETERRITORY_TYPE.eENEMY:
			cTerritory = TileManager.GetEnemyTerritory(nPlayerTeamId);
			break;
		}

		// 自分の陣地にいなかったら移動.
		if(cTerritory.IsMatchAddress(m_cSelf.m_cAddress.x, m_cSelf.m_cAddress.y) == false)
		{
			FieldAddress[] arrayAddress = null;
			cTerritory.GetFieldAddress(ref arrayAddress);

			for (int i = 0; i < arrayAddress.Length; ++i) {
				// 空きマスか.
				if (TileManager.ExistNormalCubeObject(arrayAddress[i].x, arrayAddress[i].y) == true) { continue; }
				if (CharacterUtil.ExistCharacter(arrayAddress[i].x, arrayAddress[i].y) == true) { continue; }
				
				int nX = arrayAddress[i].x;
				int nZ = arrayAddress[i].y;
				m_vTempPos.x = nX;
				m_vTempPos.z = nZ;
				System.Collections.Generic.List<Vector2> listMoveToGoal = new System.Collections.Generic.List<Vector2>();
				// The path search gets a scratch address loaded with the NPC's coordinates, not
				// m_cSelf.m_cAddress itself.
				m_cTempAddress.Set(m_cSelf.m_cAddress.x, m_cSelf.m_cAddress.y);

				if (AI_Utility.GetlistGoalPos(ref listMoveToGoal, ref m_vTempPos, AstarManager.ESTATE.eNORMAL, ref m_cTempAddress) == true) {
					m_cParam.m_lstMoveToGoal = listMoveToGoal;
					m_cParam.m_nMoveToGoalIndex = 0;
					return true;
				}
			}
		}

		return false;
	}
}
