/*
 * Sends the NPC to a movable cube that IsCube locates. The cube position flows from IsSuccess
 * through Setparam into RootSearch, and the path search switches to the obstacle-ignoring mode
 * while the meteor junk event plays.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_CubeMove : PriorityList
    {
        public Priority_CubeMove(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eCUBE_MOVE)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ ,ref EMOVE_DIRECTION eDir)
        {
            //  1.画面に移動できるキューブが存在するか
            //  2.自分がアイテムを持っていない状態か
            if( m_cSearch.IsCube( ref nX , ref nZ) && !m_cSearch.IsAttackState() )
            {
                // The && short-circuits: IsAttackState is checked only after IsCube has succeeded
                // and filled nX and nZ.
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Position found by IsCube, passed by value.
            m_cSearch.SetCubeMoveParam( nX , nZ );  // ここで引数が入ってくる
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // 流星ごみイベント中であれば障害物無視アルゴリズム
            if (TileManager.IsEventJunkMeteorPlaying())
            {
                // During the event the search ignores tiles, so cubes can still be reached.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE);
            }
            // 通常
            else
            {
                m_cSearch.SetSearchType(AstarManager.ESTATE.eNORMAL);
            }
			// In both branches a goal is computed.
			return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            // eCUBE_MOVE move sub-state.
            m_cSearch.SetMoveState(Com_Move.ESTATE.eCUBE_MOVE);
        }

		public override void ResetParam()
		{

		}
    }
}
