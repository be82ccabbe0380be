/*
 * Rush variant of escaping the player. IsPlayerEscape_RushVer supplies a position, and Setparam
 * forwards it. Path search ignores enemy, player and cube obstacles, and the NPC moves with the
 * rush push-and-move sub-state.
 */
using UnityEngine;
using NPC_AI;
using System.Collections.Generic;

namespace NPC_AI
{
    public class Priority_PlayerEscape_RushVer : PriorityList
    {
        public Priority_PlayerEscape_RushVer(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPripritys) :
            base(ref cSearch, ref lstPripritys, AI_Search.EPRIORITY.ePLAYER_ESCAPE_RUSH_VER)
        {
        }

        // 成功する条件か
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Writes nX, nZ and eDir by reference, but only the coordinates are used later.
            if (m_cSearch.IsPlayerEscape_RushVer(ref nX, ref nZ, ref eDir))
            {
                return true;
            }
            return false;
        }

        // 移動する前に必要な情報
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Coordinates passed by value; the direction is not forwarded.
            m_cSearch.SetPlayerEscape_RushVer(nX, nZ);
        }

        // 目標地点を計算するかどうか
        public override bool CheckCalcGoalPos()
        {
            // Enemies, players and cubes do not block the escape path.
            m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_ENEMY_PLAYER_CUBE);
            return true;
        }

        // ここで状態を変更する
        //（ここで変更しといてあとの処理は状態に従う）
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            // Same rush push-and-move sub-state as Priority_MoveToPlayer_RushVer.
            m_cSearch.SetMoveState(Com_Move.ESTATE.ePUSH_AND_MOVE_RUSH_VER);
        }

        public override void ResetParam()
        {

        }
    }
}
