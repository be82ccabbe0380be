/*
 * Triggers when RootSearch reports the NPC is not moving, and resets it to the default move state.
 * It passes no coordinates and computes no goal.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_CheckState : PriorityList
    {
        public Priority_CheckState(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eCHECK_STATE)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // The whole condition rests on RootSearch.IsNotMove; no coordinates are produced.
            if (m_cSearch.IsNotMove())
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // No path is needed, since only the state is reset.
            return false;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            // Root state eMOVE with the eDEFAULT sub-state.
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eDEFAULT);
        }

		public override void ResetParam()
		{

		}
    }
}
