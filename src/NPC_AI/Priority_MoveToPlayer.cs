/*
 * Moves toward the player when IsPlayerMove, given this behaviour's list index, finds a target and
 * the NPC is in the none state. It relies on the base CheckCalcGoalPos for eNORMAL search.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_MoveToPlayer : PriorityList
    {
        public Priority_MoveToPlayer( RootSearch cSearch , ref List<AI_Search.EPRIORITY> lstPripritys ) : 
            base( ref cSearch , ref lstPripritys , AI_Search.EPRIORITY.ePLAYER_MOVE )
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // IsNoneState is evaluated only after IsPlayerMove has succeeded and filled nX and nZ.
            if( m_cSearch.IsPlayerMove( ref nX , ref nZ , m_nPriorityIndex ) && m_cSearch.IsNoneState() )
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Target position passed by value.
            m_cSearch.SetMoveParam( nX , nZ );
        }

        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            // eDEFAULT move sub-state.
            m_cSearch.SetMoveState(Com_Move.ESTATE.eDEFAULT);
        }

        public override void ResetParam()
        {
            
        }
    }
}
