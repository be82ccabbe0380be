/*
 * Decorator that succeeds once the NPC's local position, flattened to y = 0, is within about 0.35
 * units of the move position stored in NPC_Param.
 */
using UnityEngine;

/// <summary>
/// ターゲットまでの移動完了デコレータ.
/// </summary>
public class Dec_TargetMoveComplete : Decorator_Base
{
	public Dec_TargetMoveComplete(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	// 種類取得.
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eTARGET_MOVE_COMP;
	}
	
	// 条件取得.
	public override bool CheckIsSuccess()
	{
		Vector3 v3Move = m_cParam.m_vMovePos;
		Vector3 v3SelfPos = m_cSelf.GetSelfTrans().localPosition;
		v3SelfPos.y = 0.0f;
		float fSqrdMag = (v3Move - v3SelfPos).sqrMagnitude;
		// 0.122499995 is the squared threshold, about 0.35 squared, so no square root is needed.
		if (fSqrdMag < 0.122499995f)
		{
			return true;
		}

		return false;
	}
	
	public override void Reset()
	{
		base.Reset();
	}
}
