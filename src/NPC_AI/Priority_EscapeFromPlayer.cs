/*
 * Moves the NPC away from the player when RootSearch finds an escape position. The position flows
 * from IsSuccess into Setparam. During the meteor junk event it searches with tiles ignored;
 * otherwise it searches with normal tiles ignored.
 */
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_EscapeFromPlayer : PriorityList
    {
        public Priority_EscapeFromPlayer( RootSearch cSearch , ref List<AI_Search.EPRIORITY> lstPrioritys) : 
            base( ref cSearch , ref lstPrioritys , AI_Search.EPRIORITY.eESCAPE_PLAYER)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // プレイヤーから逃げられるか
            if( m_cSearch.IsEscape( ref nX , ref nZ) )
            {
                // nX and nZ now hold the escape target written by IsEscape.
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Escape target passed by value to RootSearch.
            m_cSearch.SetEscapeParam( nX , nZ );
        }

        public override bool CheckCalcGoalPos()
        {
            // 流星ごみイベント中であれば障害物無視アルゴリズム
            if ( TileManager.IsEventJunkMeteorPlaying() )
            {
                // Event mode takes precedence over the normal-tile mode below.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE);
            }
            // 通常
            else
            {
                // 切断されたタイルを無視。
                m_cSearch.SetSearchType( AstarManager.ESTATE.eIGNORE_NORMAL_TILE );
            }
    		// A goal is computed in both branches.
    		return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            // eESCAPE move sub-state.
            m_cSearch.SetMoveState(Com_Move.ESTATE.eESCAPE);
        }

        public override void ResetParam()
        {
            
        }
    }
}
