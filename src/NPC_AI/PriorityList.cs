/*
 * Defines the base for one prioritized NPC behaviour: each subclass binds a fixed
 * AI_Search.EPRIORITY, and that value's position in a shared priority list decides which behaviour
 * wins. Subclasses test their condition in IsSuccess, which may fill target coordinates and a
 * direction through ref parameters. Setparam hands those values to the shared RootSearch,
 * CheckCalcGoalPos picks an A* search type there, and SetState writes the behaviour-tree state.
 * All effects land in the RootSearch object, so the instances coordinate through it rather than
 * through each other.
 */
using UnityEngine;
using System.Collections.Generic;
using NPC_AI;

namespace NPC_AI
{
    public abstract class PriorityList
    {

        /// <summary>
        /// Shared search object that all behaviours read conditions from and write parameters,
        /// search types and states into.
        /// </summary>
        protected RootSearch             m_cSearch;           // 優先度を計算するクラス
        protected AI_Search.EPRIORITY    m_ePriority;         // 自身が持つ優先度
        /// <summary>
        /// Computed once in the constructor. It is -1 when this priority is absent from the list,
        /// and it does not follow later reordering of the list.
        /// </summary>
        protected int                    m_nPriorityIndex;    // ３種類の優先度で、自身が何番目に走査されるか

        /// <summary>
        /// The constructor replaces this initial empty list with the caller's list object, so every
        /// behaviour built from the same list shares it.
        /// </summary>
        protected List<AI_Search.EPRIORITY> m_listPrioritys = new List<AI_Search.EPRIORITY>();     // 追加された優先度リスト

        public PriorityList( ref RootSearch cSearch , ref List<AI_Search.EPRIORITY> listPrioritys , AI_Search.EPRIORITY ePri )
		{
            m_listPrioritys = listPrioritys;
            m_cSearch = cSearch;
            m_ePriority = ePri;
            // Position in the caller's ordering; a lower index means higher priority.
            m_nPriorityIndex = m_listPrioritys.IndexOf(m_ePriority);
		}

        public abstract bool IsSuccess(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir);
        public abstract void Setparam(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir);
        public abstract void SetState();
        public abstract void ResetParam();

        /// <summary>
        /// Decides whether this behaviour outranks the one already chosen and, if so, writes its
        /// own priority into eCurrentPriority. Example with list [A,B,C]: if this is A (index 0)
        /// and the current choice is C (index 2), then 0 &lt; 2, so the current choice becomes A.
        /// If this is C and the current choice is A, then 2 &lt; 0 is false. Equal indices also
        /// return false, so a tie keeps the current choice.
        /// </summary>
        public virtual bool CheckPriprity(ref AI_Search.EPRIORITY eCurrentPriority)
        {
            if (eCurrentPriority == AI_Search.EPRIORITY.eNOT_SET)
            {
                // With nothing chosen yet, the first behaviour asked claims the slot
                // unconditionally.
                eCurrentPriority = m_ePriority;
                return true;
            }

            // If eCurrentPriority is not in the list, this stays 0. The comparison below then
            // succeeds only when this behaviour's own index is -1.
            int nCurrentIndex = 0;
            for (int i = 0; i < m_listPrioritys.Count; ++i)
            {
                if (m_listPrioritys[i] == eCurrentPriority)
                {
                    nCurrentIndex = i;
                    break;
                }
            }

            //値は小さい方が優先度高い
            if (m_nPriorityIndex < nCurrentIndex)
            {
                // Overwrites the caller's variable through ref, so the loop that calls this
                // carries the best priority forward.
                eCurrentPriority = m_ePriority;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Default for subclasses that do not override it: select plain A* search and ask for the
        /// goal to be computed.
        /// </summary>
        public virtual bool CheckCalcGoalPos()
        {//目標地点を計算するかどうか
            //デフォルト・・・通常の経路探索を行う
            m_cSearch.SetSearchType(AstarManager.ESTATE.eNORMAL);
            return true;
        }

        /// <summary>
        /// Looks up the rate stored for this behaviour's list position. Zero or a negative rate
        /// rules the behaviour out before any roll.
        /// </summary>
        public virtual bool CheckSuccessRate()
        {
            int nRate = m_cSearch.GetRate(m_nPriorityIndex);
            if (nRate <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Feeds the same per-position rate into AI_Utility.Probability_Calc and returns its
        /// outcome.
        /// </summary>
        public virtual bool IsCalc_Rate_Succsess()
        { //確率計算
            int nRate = m_cSearch.GetRate(m_nPriorityIndex);
            bool bRes = AI_Utility.Probability_Calc(nRate); //計算
            return bRes;
        }

        public virtual int GetPriorityIndex(AI_Search.EPRIORITY ePriority)
        {
            // List.IndexOf returns -1 when the priority is absent.
            int nRes = m_listPrioritys.IndexOf(ePriority); //指定された数字を取得
            return nRes;
        }

		public AI_Search.EPRIORITY GetPriority()
		{
			return m_ePriority;
		}

        /// <summary>
        /// Default hook that reports success; Priority_NextState overrides it to run the search.
        /// </summary>
        public virtual bool Exit()
        {//必ず通るところ
            return true;
        }

        /// <summary>
        /// Coarse category of a priority: movement, attack or neither.
        /// </summary>
        public enum EPRIORITY_TYPE
        {
            eNONE = -1,
            eMOVE,
            eATTACK,
        }

        /// <summary>
        /// Classifies the priority RootSearch reports as the previous one, not this instance's own
        /// m_ePriority.
        /// </summary>
        public EPRIORITY_TYPE GetPriorityType()
        {
            AI_Search.EPRIORITY ePri = m_cSearch.GetBeforePriority();

            //移動優先度
            switch( ePri )
            {
                case AI_Search.EPRIORITY.eNONE:
                case AI_Search.EPRIORITY.eNEXT_STATE:
                case AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND:
                case AI_Search.EPRIORITY.eMETEORJUNK:
                case AI_Search.EPRIORITY.eEVENT_CHARA:
                case AI_Search.EPRIORITY.eWHALE:
                case AI_Search.EPRIORITY.eCOL_CHARA:
                case AI_Search.EPRIORITY.eRANK_CHANGE:
                case AI_Search.EPRIORITY.eEVOLUTION:
                case AI_Search.EPRIORITY.eCHECK_STATE:
                    return EPRIORITY_TYPE.eNONE;

                case AI_Search.EPRIORITY.eINVINCIBLE:
                case AI_Search.EPRIORITY.eRARE:
                case AI_Search.EPRIORITY.eITEM:
                case AI_Search.EPRIORITY.eSHOP:
                case AI_Search.EPRIORITY.eCUBE_MOVE:
                case AI_Search.EPRIORITY.eRAMDOM_MOVE:
                    return EPRIORITY_TYPE.eMOVE;

                case AI_Search.EPRIORITY.ePLAYER_ATTACK:
                case AI_Search.EPRIORITY.eCUBE_PUSH:
                    return EPRIORITY_TYPE.eATTACK;

                // Priorities not named above, such as ePLAYER_MOVE or eESCAPE_PLAYER, also map to
                // eNONE.
                default:
                    return EPRIORITY_TYPE.eNONE;
            }
        }
    }
}
