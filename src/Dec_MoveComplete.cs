/*
 * Decorator that succeeds while the path cursor in NPC_Param still points before the end of the
 * stored path. An empty path, or a cursor at or past the end, fails.
 */
using UnityEngine;

using SelroZa;

public class Dec_MoveComplete : Decorator_Base
{
	#region - Function -
	// コンストラクタ.
	public Dec_MoveComplete(ref NPC_Character cSelf, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehabiorAIInfo) : base(ref cSelf, ref cParam, ref cBehabiorAIInfo)
	{
	}
	
	// フェイスタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eMOVE_COMPLETAE; }

	public override bool CheckIsSuccess()
	{
		int nCount = m_cParam.m_lstMoveToGoal.Count;
        int nIndex = m_cParam.m_nMoveToGoalIndex;

		if (nIndex >= nCount)
		{
			return false;
		}

        return true;
	}
	#endregion	// Function.
}
