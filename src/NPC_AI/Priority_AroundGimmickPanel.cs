/*
 * Moves the NPC next to a gimmick panel when RootSearch finds one, then searches with gimmick
 * panels ignored.
 */
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_AroundGimmickPanel : PriorityList
    {
        public Priority_AroundGimmickPanel(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPri) : 
            base( ref cSearch , ref lstPri , AI_Search.EPRIORITY.eAROUND_GIMMICK_PANEL )
        {
        }

        // 成功する条件か
        public override bool IsSuccess( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {

             // Coordinates go by reference, so any target position written here flows back to the
             // caller.
             if( m_cSearch.IsAroundGimmickPanel( ref nX , ref nZ ) )
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            //移動先とマスを塞いでいるキューブの座標の設定
            m_cSearch.SetAroundGimmickPanel();
        }
        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eDEFAULT);
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // Gimmick panels are ignored during path search, so they do not block the route to the
            // panel's neighbourhood.
            m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL);
            return true;
        }

        /// <summary>
        /// Keeps no per-instance state, so there is nothing to reset.
        /// </summary>
        public override void ResetParam()
        {
            
        }
    }
}
