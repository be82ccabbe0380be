/*
 * Decorator that looks for a player lined up in any of the four move directions. On the first such
 * direction that also yields a path to the stored target position, it writes that path, resets the
 * path cursor to 0 and turns the NPC to face that direction.
 */
using UnityEngine;

/// <summary>
/// CubePushPower分敵が並んでいるかチェック.
/// </summary>
public class Dec_Is4WayChara : Decorator_Base
{
	public Dec_Is4WayChara(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, ref cInfo)
	{
	}
	
	public override ETYPE GetDecoratorType()
	{
		return ETYPE.eIS_4WAY_CHARACTER;
	}

    public override bool CheckIsSuccess()
    {
        int nX = m_cSelf.m_cAddress.x;
        int nZ = m_cSelf.m_cAddress.y;
        // The reach passed to the line check is one less than the push power, so a power of 3
        // checks a height of 2.
        int nHeight = m_cSelf.m_cStatus.GetCubePushPower() - 1;
        Character charaPlayer = null;

		// 4方向チェック.
        for (EMOVE_DIRECTION eMOVE = EMOVE_DIRECTION.eMIN; eMOVE < EMOVE_DIRECTION.eMAX; ++eMOVE) {
            if (AI_Utility.IsLinePlayer(eMOVE, nX, nZ, nHeight, ref charaPlayer, AstarManager.ESTATE.eNORMAL) == false) {
				continue;
			}
			
			// ゴール地点までの移動リスト作成
			System.Collections.Generic.List<Vector2> listMoveToGoal = new System.Collections.Generic.List<Vector2>();
            // The path always goes to m_vTargetPos, whichever direction matched. If the path
            // cannot be built, the next direction is tried.
            if (AI_Utility.GetlistGoalPos(ref listMoveToGoal, ref m_cParam.m_vTargetPos, AstarManager.ESTATE.eNORMAL, ref m_cSelf.m_cAddress) == true) {
                m_cSelf.m_eDirection = eMOVE;
                m_cParam.m_nMoveToGoalIndex = 0;
                m_cParam.m_lstMoveToGoal = listMoveToGoal;

				return true;
			}
		}

		return false;
	}
}
