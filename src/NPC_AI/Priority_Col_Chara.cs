/*
 * Reacts to touching another character: it prepares hit parameters and enters the exception state
 * with the ePUSH_CHARA sub-state. It does not override CheckCalcGoalPos, so the base eNORMAL
 * search is used.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_Col_Chara : PriorityList
    {
        public Priority_Col_Chara(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eCOL_CHARA)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            if (m_cSearch.IsHitChara())
            {//キャラクターに当たれば
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Coordinates are ignored, and RootSearch gathers the hit data itself.
            m_cSearch.SetHitCharaParam();
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eEXCEPTION);
            // Exception branch with a push-character sub-state.
            m_cSearch.SetExceptionState(Com_Exception.ESTATE.ePUSH_CHARA);
        }

		public override void ResetParam()
		{

		}
    }
}
