/*
 * Rush variant of the player attack. It needs both a target from IsPlayerAttack_RushVer and a
 * passed cube-creation interval. It forwards the direction and enters the attack root state with
 * the eATTACK_RUSH sub-state, without path search.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_PlayerAttack_RushVer : PriorityList
    {
        public Priority_PlayerAttack_RushVer(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPripritys) :
            base(ref cSearch, ref lstPripritys, AI_Search.EPRIORITY.ePLAYER_ATTACK_RUSH_VER)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Fills nX, nZ and eDir by reference, and uses this list index.
            if (m_cSearch.IsPlayerAttack_RushVer(ref nX, ref nZ, ref eDir, m_nPriorityIndex))
            {
                // Consulted only after a target is found, so the interval check never runs when
                // there is no target.
                if (m_cSearch.IsCreateCubeInterval())
                {
                    return true;
                }
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Only the direction is forwarded.
            m_cSearch.SetPlayerAttack_RushVer(eDir);
        }

        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eATTACK);
            m_cSearch.SetAttackState(Com_Attack.ESTATE.eATTACK_RUSH);
        }

        public override bool CheckCalcGoalPos()
        {
            // No path is requested for the rush attack.
            return false;
        }

        public override void ResetParam()
        {

        }
    }
}
