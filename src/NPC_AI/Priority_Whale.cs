using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    /// <summary>
    /// Reacts to the whale: it prepares whale parameters and enters the exception state with the
    /// eWHALE_POS sub-state. It asks RootSearch to reset per-position parameters and searches with
    /// normal tiles ignored.
    /// </summary>
    public class Priority_Whale : PriorityList
    {
        public Priority_Whale(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eWHALE)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            if (m_cSearch.IsWhale())
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Coordinates are ignored; RootSearch gathers the whale data itself.
            m_cSearch.SetWhaleParam();
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eEXCEPTION);
            m_cSearch.SetExceptionState(Com_Exception.ESTATE.eWHALE_POS);
            // Passes this behaviour's list index so RootSearch can reset the matching per-position
            // data, as Priority_MeteorJunk does.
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
