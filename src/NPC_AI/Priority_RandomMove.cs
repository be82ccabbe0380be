/*
 * Fallback behaviour whose condition always holds. It asks RootSearch for a random destination
 * with normal search. If RootSearch reports a repeat, that flag sticks in the instance and later
 * switches the path search to ignore characters and cubes, until ResetParam clears it.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    /// <summary>
    /// 他の行動がどれも成立しなかったとき
    /// </summary>
    public class Priority_RandomMove : PriorityList
    {


        /// <summary>
        /// Becomes true only in Setparam and returns to false only in ResetParam, so it carries
        /// across calls.
        /// </summary>
        bool m_bRepeatFlag = false;

        public Priority_RandomMove(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base( ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eRAMDOM_MOVE)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Unconditional, so this behaviour can always be taken when nothing ranked higher
            // claims the slot.
            return true;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // The flag is filled by SetRandomMove.
            bool    bRepeatFlag = new bool();
            m_cSearch.SetRandomMove( ref bRepeatFlag,AstarManager.ESTATE.eNORMAL);

            if (bRepeatFlag)
            {
                // Only a true result is stored, so a later false from SetRandomMove does not clear
                // an earlier repeat.
                m_bRepeatFlag = bRepeatFlag;
            }
            else
            {
                // Without a repeat, the move sub-state is set to eDEFAULT here, since SetState
                // does nothing.
                m_cSearch.SetMoveState(Com_Move.ESTATE.eDEFAULT);
            }
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {

            // 流星ごみイベント中であれば障害物無視アルゴリズム
            if (TileManager.IsEventJunkMeteorPlaying())
            {
                // Event mode replaces eNORMAL while the meteor junk event plays.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE);
            }
            // 通常
            else
            {
                m_cSearch.SetSearchType(AstarManager.ESTATE.eNORMAL);
            }

            // リピートしている場合はキャラクター・キューブ無視アルゴリズム
            if (m_bRepeatFlag)
            {
                // This call comes last, so it overrides either mode above. For example, with the
                // event playing and m_bRepeatFlag true, the final type is eIGNORE_CHARACTER_CUBE,
                // not eMETEOR_CUBE_IGNORE_TILE.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE);
            }
			return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            // デフォルトで行う
        }

		public override void ResetParam()
		{
            // Clears the sticky repeat so the next search goes back to eNORMAL or the event mode.
            m_bRepeatFlag = false;
		}
    }
}
