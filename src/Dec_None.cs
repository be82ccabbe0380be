/*
 * Decorator with no condition: its check always succeeds, it holds no state and it needs no reset.
 */
using UnityEngine;

using SelroZa;

public class Dec_None : Decorator_Base
{
	#region - Function -
	// コンストラクタ.
	public Dec_None(ref NPC_Character cChara, ref NPC_Param cParam, ref BehaviorAIInfoMstd cBehaviorAIInfo) : base(ref cChara, ref cParam, ref cBehaviorAIInfo)
	{
	}
	
	// フェイスタイプ取得.
	public override ETYPE GetDecoratorType() { return ETYPE.eNOTHING; }
    
    // 条件.
	public override bool CheckIsSuccess()
	{
		return true;
	}	
	#endregion	// Function.
}
