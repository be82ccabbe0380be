/*
 * Decorator that succeeds for as long as the battle manager reports the recycle whale event as
 * playing, and fails otherwise. It keeps no state.
 */
using UnityEngine;

public class Dec_IsWhale : Decorator_Base 
{
	public Dec_IsWhale(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo) 
	{
	}
	
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eIS_WHALE;
	}

	public override bool CheckIsSuccess()
	{
        // イベント中.
        if (BattleManager.IsEventPlaying(BattleManager.EEVENT_TYPE.eRECYCLE_WHALE) == true) {
            return true;			
		}

		return false;
	}
}
