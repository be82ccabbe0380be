/*
 * Moves the NPC while RootSearch reports it is invincible, using a random move prepared with the
 * eINVINCIBLE search type. The path search uses the eINVINCIBLE mode, or the tile-ignoring mode
 * while the meteor junk event plays.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_Invincible : PriorityList
    {
		public Priority_Invincible(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eINVINCIBLE)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // 無敵確認
            if( m_cSearch.IsInvincible() )
            {
                // No target coordinates are produced; Setparam picks the destination.
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // The repeat flag filled by SetRandomMove is local and dropped after the call, unlike
            // in Priority_RandomMove, which keeps it.
            bool    bRepeatFlag = new bool();
            // Prepares a random destination using the invincible search type.
            m_cSearch.SetRandomMove(ref bRepeatFlag,AstarManager.ESTATE.eINVINCIBLE);
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            //　イベントが発声している時にこの優先順位行動が行われるのはおかしいと思われるので修正
            if (TileManager.IsEventJunkMeteorPlaying())
            {
                // The event mode replaces eINVINCIBLE while the meteor junk event plays.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE);
            }
            else
            {
                m_cSearch.SetSearchType(AstarManager.ESTATE.eINVINCIBLE);
            }
			return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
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
