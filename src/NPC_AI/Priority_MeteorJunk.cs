/*
 * Reacts to a meteor cube: it prepares meteor parameters and enters the exception state with the
 * eJUNK_METEOR sub-state. It asks RootSearch to reset per-position parameters and searches with
 * normal tiles ignored.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_MeteorJunk : PriorityList
    {
        public Priority_MeteorJunk(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eMETEORJUNK)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            if (m_cSearch.IsMeteorCube())
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Coordinates are ignored; RootSearch gathers the meteor data itself.
            m_cSearch.SetMeteorJunkParam();
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eEXCEPTION);
            m_cSearch.SetExceptionState(Com_Exception.ESTATE.eJUNK_METEOR);
            // Passes this behaviour's list index so RootSearch can reset the matching per-position
            // data.
            m_cSearch.UsuallyResetParam(m_nPriorityIndex);
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // Normal tiles are ignored during path search.
            m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_NORMAL_TILE);
            return true;
        }

		public override void ResetParam()
		{

		}
    }
}
