/*
 * Builds a list of transition-mode checkers from the behavior AI master data for the current NPC
 * mode when the service is constructed, then polls them on each service tick until one reports a
 * change. Initialize picks the data row for the current mode, adds one checker per listed mode id
 * and appends a default-parameter checker last, which starts as the current entry. OnService skips
 * the current entry and calls Update on the others in list order. The first one that returns true
 * becomes current and supplies the change flag. In rush mode the list stays empty and the service
 * does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CheckTransitionサービスクラス
/// </summary>
public class Ser_CheckTransition : Service_Base
{
    /// <summary>
    /// モードの最大数
    /// </summary>
    private const int MAX_TRANS_COUNT = 5;

    /// <summary>
    /// 索敵ノードの参照
    /// </summary>
    private RootSearch m_cSearch = null;

    /// <summary>
    /// 状態変更フラグ
    /// </summary>
    private bool m_bChangeFlag = false;

    /// <summary>
    /// 状態変更モードリスト
    /// </summary>
    private List<AI_TransMode> m_lstTransMode = new List<AI_TransMode>(MAX_TRANS_COUNT);

    /// <summary>
    /// 現在の状態のインデックス
    /// </summary>
    private int m_nCurrentTransIndex = -1;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cInfo"></param>
    /// <param name="cSearch"></param>
    public Ser_CheckTransition(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo, ref RootSearch cSearch)
        : base(ref cChara, ref cParam, ref cParent, ref cInfo, 0.0f)
    {
        // Stored before Initialize runs, because every checker is constructed with a reference to
        // this search node.
        m_cSearch = cSearch;

        Initialize();
    }

    /// <summary>
    /// モードリストの初期化
    /// </summary>
    private void Initialize()
    {
        int nNPCMode = AIManager.s_nCurrentNPC_Mode;
        // The data array is treated as three equal blocks, and the row used is the first row of
        // the block for the current mode. For example, Length 9 and mode 2 give nNPCLimit 3 and iD
        // 6. Any remainder from the integer division is ignored.
        int nNPCLimit = m_cBehabiorAI.data.Length / 3;
        int iD = nNPCLimit * nNPCMode;

        if (GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE)
        {
            // Only the transition_mode ids of that single row are read. Ids without a case here,
            // such as eNONE or eHALF_TIME, add nothing.
            for (int i = 0; i < m_cBehabiorAI.data[iD].transition_mode.Length; i++)
            {
                switch ((ETRANSITION_MODE)m_cBehabiorAI.data[iD].transition_mode[i])
                {
                    case ETRANSITION_MODE.eLIFE_ONE:
                        {
                            m_lstTransMode.Add(new Trans_LifeOne(ref m_cSelf, ref m_cSearch));
                            break;
                        }
                    case ETRANSITION_MODE.eTHIRTY_TIME:
                        {
                            m_lstTransMode.Add(new Trans_ThirtyTime(ref m_cSelf, ref m_cSearch));
                            break;
                        }
                    case ETRANSITION_MODE.eRANK_ONE:
                        {
                            m_lstTransMode.Add(new Trans_RankOne(ref m_cSelf, ref m_cSearch));
                            break;
                        }
                    case ETRANSITION_MODE.eTEAM_RANK_ONE:
                        {
                            m_lstTransMode.Add(new Trans_RankTeamOne(ref m_cSelf, ref m_cSearch));
                            break;
                        }
                    case ETRANSITION_MODE.eDIFF_POINT:
                        {
                            m_lstTransMode.Add(new Trans_DiffTerritoryPoint(ref m_cSelf, ref m_cSearch));
                            break;
                        }
                }
            }

            // The default checker is added regardless of the listed modes and becomes current, so
            // OnService skips it until another checker takes over. For example, two listed modes
            // give a Count of 3 and an index of 2.
            m_lstTransMode.Add(new Trans_DefaultParam(ref m_cSelf, ref m_cSearch));
            m_nCurrentTransIndex = m_lstTransMode.Count - 1;
        }
    }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void OnService()
    {
        // Once a checker has set the change flag, polling stops for good, because nothing in this
        // class clears the flag again.
        if(m_bChangeFlag == false)
        {
            for(int i = 0; i < m_lstTransMode.Count; i++)
            {
                // Skipping the active checker keeps it from firing again while it is already in
                // effect.
                if(m_nCurrentTransIndex == i)
                {
                    continue;
                }

                // List order sets priority: when several checkers would fire, the earliest one
                // wins, and later ones are not updated on that tick.
                if(m_lstTransMode[i].Update() == true)
                {
                    // The checker decides the flag. If it fires with false, it becomes current and
                    // is skipped from then on, while the others keep being polled.
                    m_bChangeFlag = m_lstTransMode[i].GetChangeFlag();
                    m_nCurrentTransIndex = i;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// デバッグ用関数
    /// </summary>
    public void DeleteTransMode()
    {
        // Only the list is cleared, and the current index keeps its value. With an empty list
        // OnService loops over nothing.
        m_lstTransMode.Clear();
    }

    /// <summary>
    /// 条件処理状態一覧
    /// </summary>
    public enum ETRANSITION_MODE
    {
        /// <summary>
        /// Values are cast from master-data integers. eHALF_TIME (4) has no case in Initialize, and
        /// eDIFF_POINT is 5.
        /// </summary>
        eNONE = -1,         // 無し
        eLIFE_ONE = 0,      // 残機が1
        eTHIRTY_TIME,       // 開始から30秒経過
        eRANK_ONE,          // 順位確認が1
        eTEAM_RANK_ONE,     // 対応が1
        eHALF_TIME,         // 開始から90秒経過
        eDIFF_POINT,        // ポイント数が↓以下
        
    }
}
