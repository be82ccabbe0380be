/*
 * Defines entries of an NPC's priority list; each subclasses PriorityList and registers one
 * AI_Search.EPRIORITY value through the base constructor. Each entry wraps a pair of calls on its
 * RootSearch: IsSuccess asks for a target cell and receives it through the ref nX/nZ, and Setparam
 * passes a cell to the matching setter. SetState then switches the NPC to the move root state with
 * an entry-specific move sub-state. The four arrow entries query only on every third IsSuccess
 * call, using a per-instance counter. The JS entries query on every call, pass m_nPriorityIndex,
 * and two of them choose the A* search mode in CheckCalcGoalPos.
 */
using System.Collections.Generic;
using UnityEngine;
namespace NPC_AI
{
    // 共通
    // 矢印エリアに移動
    public class Priority_ArrowCubeMove : PriorityList
    {
        /// <summary>
        /// Counts IsSuccess calls since the last real query. It starts at 0 and is cleared only
        /// inside IsSuccess.
        /// </summary>
        private int m_nCurrentFrameCount;
        /// <summary>
        /// Query interval in calls. With 3, calls one and two return false without querying, and
        /// call three queries.
        /// </summary>
        private int m_nExrcutionCount = 3;

        public Priority_ArrowCubeMove(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPri)
            : base(ref cSearch, ref listPri, AI_Search.EPRIORITY.eARROW_CUBE_MOVE)
        {
        }

        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Counter trace with interval 3: the values go 1, 2, then 3. At 3 it reaches the
            // limit, so the search runs and the counter goes back to 0.
            m_nCurrentFrameCount++;
            if (m_nCurrentFrameCount >= m_nExrcutionCount)
            {
                // The counter resets before the query, so a failed query also waits another full
                // interval before the next try.
                m_nCurrentFrameCount = 0;
                // On success, IsArrowCubeMove has written the target cell into nX/nZ through the
                // ref parameters.
                if (m_cSearch.IsArrowCubeMove(ref nX, ref nZ))
                {
                    return true;
                }
            }


            return false;
        }


        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Only the cell is forwarded; eDir is ignored by every Setparam in this file.
            m_cSearch.SetArrowCubeMoveParam(nX, nZ);
        }


        /// <summary>
        /// All four arrow entries set the same eARROW_MOVE sub-state. What tells them apart is
        /// which RootSearch setter Setparam called to store the target.
        /// </summary>
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eARROW_MOVE);
        }

        public override bool CheckCalcGoalPos()
        {
            // Only delegates, so it behaves exactly like the inherited method.
            return base.CheckCalcGoalPos();
        }
        /// <summary>
        /// Left empty, so the frame counter keeps its value across a reset.
        /// </summary>
        public override void ResetParam()
        {
        }
    }

    // 共通
    // 矢印ポイントに移動
    public class Priority_ArrowItem : PriorityList
    {
        /// <summary>
        /// Same throttle as the cube entry: IsSuccess queries only once every m_nExrcutionCount
        /// calls.
        /// </summary>
        private int m_nCurrentFrameCount;
        private int m_nExrcutionCount = 3;

        public Priority_ArrowItem(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPri)
            : base(ref cSearch, ref lstPri, AI_Search.EPRIORITY.eARROW_ITEM)
        {
           
        }

        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_nCurrentFrameCount++;
            if (m_nCurrentFrameCount >= m_nExrcutionCount)
            {
                m_nCurrentFrameCount = 0;
                // IsArrowItem fills nX/nZ on success; a failed query still resets the counter.
                if (m_cSearch.IsArrowItem(ref nX, ref nZ))
                {
                    return true;
                }
            }


            return false;
        }

        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_cSearch.SetArrowItem(nX, nZ);
        }
        /// <summary>
        /// SetArrowItem stored the target; the sub-state is the shared arrow move.
        /// </summary>
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eARROW_MOVE);
        }

        public override void ResetParam()
        {
        }
    }

    // 共通
    // プレイヤーのパネルに移動
    public class Priority_ArrowPlayerAttack : PriorityList
    {
        /// <summary>
        /// Per-instance throttle counter, independent of the other arrow entries' counters.
        /// </summary>
        private int m_nCurrentFrameCount;
        private int m_nExrcutionCount = 3;

        public Priority_ArrowPlayerAttack(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPri)
            : base(ref cSearch, ref lstPri, AI_Search.EPRIORITY.eARROW_PLAYER_ATTACK)
        {
           
        }

        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_nCurrentFrameCount++;
            if (m_nCurrentFrameCount >= m_nExrcutionCount)
            {
                m_nCurrentFrameCount = 0;
                // IsArrowPlayerAttack fills the target cell through nX/nZ when it succeeds.
                if (m_cSearch.IsArrowPlayerAttack(ref nX, ref nZ))
                {
                    return true;
                }
            }


            return false;
        }

        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_cSearch.SetArrowPlayerAttack(nX, nZ);
        }
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eARROW_MOVE);
        }

        public override void ResetParam()
        {
        }
    }

    // 共通
    // レアパネルに移動
    public class Priority_ArrowRare : PriorityList
    {
        /// <summary>
        /// Same every-third-call throttle as the other arrow entries.
        /// </summary>
        private int m_nCurrentFrameCount;
        private int m_nExrcutionCount = 3;

        public Priority_ArrowRare(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPri)
            : base(ref cSearch, ref lstPri, AI_Search.EPRIORITY.eARROW_RARE)
        {
           
        }

        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_nCurrentFrameCount++;
            if (m_nCurrentFrameCount >= m_nExrcutionCount)
            {
                m_nCurrentFrameCount = 0;
                // IsArrowRare writes the target cell into nX/nZ on success.
                if (m_cSearch.IsArrowRare(ref nX, ref nZ))
                {
                    return true;
                }
            }


            return false;
        }
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_cSearch.SetArrowRare(nX, nZ);
        }
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eARROW_MOVE);
        }

        public override void ResetParam()
        {
        }
    }

    //【スプリングス】プライオリティ
    //【ゲーム側】
    //  エリア奪取:味方エリア移動
    //  エリア侵攻:略奪
    //  エリア防衛:防衛

    //【スプリングス】
    //  配送エリアを奪取

    // 味方エリア配送
    public class Priority_JS_AllyDelivery : PriorityList
    {
        public Priority_JS_AllyDelivery(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPrioritys)
            : base(ref cSearch, ref lstPrioritys, AI_Search.EPRIORITY.eJS_ALLY_DELIVERY)
        {
           
        }

        /// <summary>
        /// Unlike the arrow entries, this query has no throttle and runs on every call.
        /// </summary>
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // m_nPriorityIndex comes from PriorityList and is passed so RootSearch can tell which
            // list slot is asking.
            if (m_cSearch.IsSendPoint_FromAllyArea(ref nX, ref nZ, m_nPriorityIndex))
            {
                return true;
            }

            return false;
        }

        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_cSearch.SetAllyAreaMoveParam(nX, nZ);
        }
        /// <summary>
        /// Chooses the A* search type before a path is computed, and always reports true so the
        /// goal calculation goes ahead.
        /// </summary>
        public override bool CheckCalcGoalPos()
        {
            if(m_cSearch.IsGimmickPanelMove())
            {
                // ギミックパネルは無視する
                m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL);
            }
            else
            {
                // The type is set explicitly in this branch too, because a previous call may have
                // left the search in the ignore-gimmick mode.
                m_cSearch.SetSearchType(AstarManager.ESTATE.eNORMAL);
            }

            return true;
        }
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eALLY_AREA_MOVE);
        }
        public override void ResetParam()
        {
        }
    }

    // 敵エリア略奪
    public class Priority_JS_EnemySteal : PriorityList
    {
        public Priority_JS_EnemySteal(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPrioritys)
            : base(ref cSearch, ref lstPrioritys, AI_Search.EPRIORITY.eJS_ENEMY_STEAL_POINT)
        {
           
        }

        /// <summary>
        /// Also evaluated on every call, with no frame throttle.
        /// </summary>
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // 自分のエリアに繋がっていないポイントがあった場合
            if (m_cSearch.IsStealEnemyPoint(ref nX, ref nZ, m_nPriorityIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The cell is stored through SetEnemyAreaMoveParam, and SetState selects eENEMY_AREA_MOVE.
        /// </summary>
        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            m_cSearch.SetEnemyAreaMoveParam(nX, nZ);
        }
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eENEMY_AREA_MOVE);
        }
        /// <summary>
        /// Same search-type choice as the ally delivery entry, and it always returns true.
        /// </summary>
        public override bool CheckCalcGoalPos()
        {
            if (m_cSearch.IsGimmickPanelMove())
            {
                // ギミックパネルは無視する
                m_cSearch.SetSearchType(AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL);
            }
            else
            {
                m_cSearch.SetSearchType(AstarManager.ESTATE.eNORMAL);
            }

            return true;
        }



        /// <summary>
        /// Nothing is held per instance, so there is nothing to clear.
        /// </summary>
        public override void ResetParam()
        {
        }
    }

    // 指定エリア防衛
    public class Priority_JS_DefenceAllyArea : PriorityList
    {
        public Priority_JS_DefenceAllyArea(RootSearch cSearch, ref List<AI_Search.EPRIORITY> lstPrioritys)
            : base(ref cSearch, ref lstPrioritys, AI_Search.EPRIORITY.eJS_DEFENCE_ALLY_AREA)
        {
            
        }

        /// <summary>
        /// This entry does not override CheckCalcGoalPos, so the search type is left as the base
        /// class handles it.
        /// </summary>
        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // 自分のエリアに既に略奪されれいるエリアがあるかどうかを見る
            if (m_cSearch.IsAllyArea_StealPoint(ref nX, ref nZ, m_nPriorityIndex))
            {
                return true;
            }

            return false;
        }

        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // SetDefenceAllyParam stores the cell that IsAllyArea_StealPoint reported.
            m_cSearch.SetDefenceAllyParam(nX, nZ);
        }
        public override void SetState()
        {
            m_cSearch.SetRootState(NPC_BT.ENPC_STATE.eMOVE);
            m_cSearch.SetMoveState(Com_Move.ESTATE.eDEFENCE_ALLY_AREA); // 防衛エリアに移動
        }

        public override void ResetParam()
        {
        }
    }
    // 何もしない
    public class Priority_None : PriorityList
    {
        /// <summary>
        /// Registers the eNONE priority. Every override here refuses or does nothing.
        /// </summary>
        public Priority_None(RootSearch cSearch, ref List<AI_Search.EPRIORITY> listPrioritys)
            : base(ref cSearch, ref listPrioritys, AI_Search.EPRIORITY.eNONE)
        {
           
        }

        /// <summary>
        /// Always returns false, so this entry never claims the current priority.
        /// </summary>
        public override bool CheckPriprity(ref AI_Search.EPRIORITY eCurrentPriority)
        {
            return false;
        }

        public override bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
            // Never yields a target, and nX/nZ are left untouched.
            return false;
        }

        public override void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
        {
        }

        public override bool CheckCalcGoalPos()
        {
            // Returns false, unlike the JS entries, which always return true.
            return false;
        }
        public override void SetState()
        {
        }
        public override void ResetParam()
        {
        }
    }
}
