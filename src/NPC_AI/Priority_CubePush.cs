/*
 * Pushes a cube as an attack. IsAttack finds a target for this list position, and Setparam records
 * it. It then chooses between a petit and a normal attack sub-state, and SetState enters the
 * attack root state without touching that sub-state.
 */
using UnityEngine;
using System.Collections.Generic;
using NPC_AI;

namespace NPC_AI
{
    public class Priority_CubePush : PriorityList
    {
        public Priority_CubePush(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base( ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eCUBE_PUSH)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // IsAttack gets this behaviour's list index, so RootSearch can apply per-position
            // settings. IsNoneState is evaluated only if IsAttack succeeds.
            if (m_cSearch.IsAttack(ref nX, ref nZ, m_nPriorityIndex) && m_cSearch.IsNoneState() )
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir )
        {
            // Records the target before IsPetit runs, which may rewrite nX and nZ through ref.
            m_cSearch.SetAttackParam(nX, nZ, m_nPriorityIndex);

            if ( m_cSearch.IsPetit(ref nX, ref nZ) )
            {
                // Sub-state chosen here and kept by SetState.
                m_cSearch.SetAttackState(Com_Attack.ESTATE.ePETIT_ATTACK);
            }
            else
            {
                m_cSearch.SetAttackState(Com_Attack.ESTATE.eNORMAL_ATTACK);
            }
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // No path is requested for the push.
            return false;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            // Sets only the root state, leaving the attack sub-state chosen in Setparam.
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eATTACK);
        }

		public override void ResetParam()
		{

		}
    }
}
