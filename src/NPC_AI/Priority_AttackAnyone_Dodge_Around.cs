/*
 * Ties eATTACK_ANYONE_DODGE_AROUND to a dodge reaction. When selected, it makes RootSearch prepare
 * the attack parameters and switches the behaviour tree into the exception state with the eDODGE
 * sub-state. No path is requested for it.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_AttackAnyone_Dodge_Around : PriorityList
    {
        public Priority_AttackAnyone_Dodge_Around(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            if (m_cSearch.IsAnyAttack())
            {//ローカルには当たっていない
                return false;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Ignores the coordinates and lets RootSearch prepare its own parameters for the
            // dodge.
            m_cSearch.SetAnyAttackParam();
        }
        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // Returns false without setting a search type, so no goal position is computed.
            return false;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            // Uses the exception branch rather than movement, with eDODGE as the sub-state.
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eEXCEPTION);
            m_cSearch.SetExceptionState(Com_Exception.ESTATE.eDODGE);
        }

        public override void ResetParam()
        {

        }
    }
}
