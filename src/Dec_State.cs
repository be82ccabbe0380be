/*
 * Decorator that succeeds while the NPC character reports itself as moving through IsMove, and
 * fails otherwise. It keeps no state of its own.
 */
using UnityEngine;

using SelroZa;

public class Dec_State : Decorator_Base
{
	#region - Function -
	// コンストラクタ.
	public Dec_State(ref NPC_Character cSelf, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehabiorAIInfo) : base(ref cSelf, ref cParam, ref cBehabiorAIInfo)
	{
	}
	
	// ノードタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eSTATE; }

	public override bool CheckIsSuccess()
	{
		if (m_cSelf.IsMove() == true) {
			return true;
		}

		return false;
	}
	#endregion	// Function.
}
