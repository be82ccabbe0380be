/*
 * Decorator that succeeds once the enemy territory of the NPC's team holds zero points. The
 * territory is looked up fresh on every check.
 */
using UnityEngine;

// 相手陣地からポイント奪い中.
public class Dec_CompStealPoint : Decorator_Base
{
	public Dec_CompStealPoint(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eCOMP_STEAL_POINT;
	}
    
    public override bool CheckIsSuccess()
    {
        Territory cTerritory = TileManager.GetEnemyTerritory((int)m_cSelf.GetTeamID());

        // A null territory leads to failure rather than counting as empty.
        if (cTerritory != null) {
            int nPoint = cTerritory.GetPoint();

            // 相手陣地のポイント0 > 勝ち
            if (nPoint == 0) {
                return true;
            }
        }

        return false;
    }
}
