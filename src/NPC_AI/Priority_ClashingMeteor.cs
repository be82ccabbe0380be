/*
 * Reacts to a collided meteor: IsMeteorClashed supplies a position, which Setparam forwards. The
 * NPC then moves with push-and-move using the search type that ignores normal tiles.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_ClashingMeteor : PriorityList
    {
        public Priority_ClashingMeteor(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eMETEORJUNK_CLASHED)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Fills nX and nZ by reference with the position Setparam will later receive.
            if (m_cSearch.IsMeteorClashed( ref nX , ref nZ ))
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Passes the coordinates by value, so RootSearch keeps its own copy.
            m_cSearch.SetClashedMeteorJunkParam(nX, nZ );
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // Normal tiles are ignored while the path is searched.
            m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_NORMAL_TILE);
            return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            // ePUSH_AND_MOVE is the move sub-state, unlike the eDEFAULT used by most movement
            // behaviours.
            m_cSearch.SetMoveState(Com_Move.ESTATE.ePUSH_AND_MOVE);
        }

		public override void ResetParam()
		{

		}
    }
}
