/*
 * Decorator that succeeds when the NPC can afford to create the stage's normal cube and a player
 * stands in line in any of the four directions. The line check uses the NPC's full push power.
 */
using System.Collections.Generic;
using UnityEngine;

using SelroZa;

public class Dec_IsCreateCube : Decorator_Base
{
	#region - Function -
	// コンストラクタ.
	public Dec_IsCreateCube(ref NPC_Character cChara, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehaviorAIInfo) : base(ref cChara, ref cParam, ref cBehaviorAIInfo)
	{
	}
	
	// フェイスタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eISCREATE_CUBE; }
    
    // 条件.
	public override bool CheckIsSuccess()
	{
        // ポイントを持っていない.
		int nPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
		int nX = m_cSelf.m_cAddress.x;
		int nZ = m_cSelf.m_cAddress.y;
		CubeInfo cCubeData = StageManager.GetCubeData(StageManager.GetCurrentStageNormalCubeID());
		// The cost comes from the current stage's normal cube data. For example, holding 8 points
		// against a cost of 10 fails before any line check.
		if (nPoint < cCubeData.create_used_junk_point) { return false; }
		int _nPower = m_cSelf.m_cStatus.GetCubePushPower();
		int nUuID = m_cSelf.m_nUuID;
		EMOVE_DIRECTION _eNotMove = BattleUtility.GetPair(m_cSelf.m_eDirection);
        List<EMOVE_DIRECTION> listDirection = new List<EMOVE_DIRECTION>();
        for (EMOVE_DIRECTION i = EMOVE_DIRECTION.eMIN; i < EMOVE_DIRECTION.eMAX; ++i)
		{
            listDirection.Add(i);
		}
		
		Character charaPlayer = null;
		// Returns on the first direction with a lined-up player, trying directions in order from
		// eMIN up to eMAX.
		for (int i = 0; i < listDirection.Count; ++i)
		{
			if (AI_Utility.IsLinePlayer(listDirection[i], nX, nZ, _nPower, ref charaPlayer, AstarManager.ESTATE.eNORMAL))
			{
				return true;
			}
		}
		
		return false;
	}
	#endregion	// Function.
}
