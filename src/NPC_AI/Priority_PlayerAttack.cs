/*
 * Attacks the player when IsPlayerAttack, given this behaviour's list index, fills a target and
 * direction, and the NPC is not in the attack state. The direction goes to SetPlayerAttackParam,
 * and the attack sub-state becomes eCREATE_ATTACK.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_PlayerAttack : PriorityList
    {
		public Priority_PlayerAttack(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys , AI_Search.EPRIORITY.ePLAYER_ATTACK )
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            //  1.プレイヤーが範囲内にいるか
            //  2.アイテムステートではないか
            if (m_cSearch.IsPlayerAttack(ref nX, ref nZ, ref eDir, m_nPriorityIndex) && !m_cSearch.IsAttackState() )
            {
                // IsAttackState is skipped when IsPlayerAttack fails; on success, nX, nZ and eDir
                // hold its results.
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Only the direction is forwarded; the coordinates are not used here.
            m_cSearch.SetPlayerAttackParam(eDir);

        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eATTACK);
            // No CheckCalcGoalPos override, so the base selects eNORMAL search.
            m_cSearch.SetAttackState(Com_Attack.ESTATE.eCREATE_ATTACK);
        }

		public override void ResetParam()
		{

		}
    }
}
