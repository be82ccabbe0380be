/*
 * Checks RootSearch.IsEvolution and, when it holds, does nothing further here. Setparam and
 * SetState are empty, and the base CheckCalcGoalPos still selects eNORMAL and returns true.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_Evolution : PriorityList
    {
		public Priority_Evolution(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eEVOLUTION)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // No coordinates are produced; the result rests only on IsEvolution.
            if (m_cSearch.IsEvolution())
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
        }

		/// <summary>
		/// No per-instance state to reset.
		/// </summary>
		public override void ResetParam()
		{

		}
    }
}
