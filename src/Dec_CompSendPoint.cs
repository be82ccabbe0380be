/*
 * Decorator that succeeds only when the NPC holds no junk points at all. It reads the total from
 * the NPC's status on every check and keeps no state.
 */
using UnityEngine;

/// <summary>
/// ポイント比較した回収者
/// </summary>
public class Dec_CompSendPoint : Decorator_Base
{
	public Dec_CompSendPoint(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eCOMP_SEND_POINT;
	}
    
    public override bool CheckIsSuccess()
    {
        int nPoint = m_cSelf.m_cStatus.GetAllJunkPoint();

        // 手持ち = 0 > 勝ち
        if (nPoint == 0) {
            return true;
        }

        return false;
    }
}
