/*
 * Decorator that succeeds when the target character stored in NPC_Param is missing or its alive
 * flag is cleared. It fails while a living target is set.
 */
using UnityEngine;

using SelroZa;

/// <summary>
/// ターゲットキャラクター死亡デコレータ.
/// </summary>
public class Dec_TargetCharaDeath : Decorator_Base
{
	public Dec_TargetCharaDeath(ref NPC_Character cChara, ref NPC_Param cParam, ref BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eTARGET_CHARA_DEATH;
	}

	public override bool CheckIsSuccess()
	{
		Character cChara = m_cParam.m_cTargetChara;

		// なかったら死んでる.
		if (cChara == null ||
			cChara.m_bIsAliveFlag == false)
		{
			return true;
		}

		return false;
	}
}
