/*
 * Does the bookkeeping for a grid A* search using a fixed pool of 256 Astar records that is
 * allocated once and reused. SetParam stores the goal and a search mode. GetAstar then maps cell
 * coordinates to a pooled record through an ID dictionary, classifying the cell and computing its
 * heuristic the first time the cell is seen. Open and OpenAround add reachable neighbours to the
 * open list, and SeachMinScoreFromOpenList picks the next cell to expand. Reset clears the
 * dictionary, the open list and the used records before the next search; no method here loops over
 * the search itself.
 */
using System.Collections.Generic;

public class AstarManager
{
    /// <summary>
    /// Search mode passed to AI_Utility.SetSearchType and AI_Utility.IsMoveType, which classify
    /// each cell and decide whether it can be entered. SetParam defaults it to eNORMAL.
    /// </summary>
    public enum ESTATE
    {
        eNORMAL,                     //基本のステート

        //---------------------------------------------------
        // プレイヤーのアイテムのステート
        //---------------------------------------------------
        eINVINCIBLE,                            //無敵アイテム使用時
        eIGNORE_NORMAL_TILE,                    //ステルスアイテム使用時
        eMETEOR_CUBE_IGNORE_TILE,               //貫通キューブ出現時
        //---------------------------------------------------
        eIGNORE_GIMMICK_PANEL,                  //ギミックパネル踏んでる時

        eBOSS,                                  //ボス使用時

        //---------------------------------------------------
        // 行動上の例外となる検知のステート
        //---------------------------------------------------
        eIGNORE_CHARACTER_CUBE,                 //キャラクターの居るキューブを無視
        eIGNORE_ENEMY_PLAYER_CUBE,              //敵プレイヤーの居るキューブを無視

    }

    /// <summary>
    /// Size of the record pool and the starting capacity of the open list and dictionary. A search
    /// that needs more free records than this gets null from GetBlankAstar.
    /// </summary>
    private const int CAPACITY_SIZE = 256;
    private int m_nGoalX;
    private int m_nGoalZ;
    private ESTATE m_eSearchState;
    /// <summary>
    /// Cells opened and not yet removed; SeachMinScoreFromOpenList scans them linearly.
    /// </summary>
    private List<Astar> m_listOpenList = new List<Astar>(CAPACITY_SIZE);
    /// <summary>
    /// Records already handed out in this search, keyed by AI_Utility.GetID of their coordinates,
    /// so repeated lookups of the same cell return the same record.
    /// </summary>
    private Dictionary<int, Astar> m_dicPool = new Dictionary<int, Astar>(CAPACITY_SIZE);
    /// <summary>
    /// Backing storage for all records. The constructor creates the slots once and they are never
    /// replaced, only reset.
    /// </summary>
    private Astar[] m_aAstars = new Astar[CAPACITY_SIZE];

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：生成処理
    //--------------------------------------------------------------
    public AstarManager()
    {
        for (int i = 0; i < m_aAstars.Length; i++)
        {
            // Placeholder coordinates only; GetBlankAstar overwrites X and Z before a record is
            // used.
            m_aAstars[i] = new Astar(-999, -999);
        }
    }

    //--------------------------------------------------------------
    // 引　数：Goalの位置（x,z)、検索ステート
    // 戻り値：なし
    // 関　数：Goal設定
    //--------------------------------------------------------------
    public void SetParam(int nGoalX, int nGoalZ, ESTATE eSearchState = ESTATE.eNORMAL)
    {
        // Must be called before GetAstar, because each new record reads the goal for its heuristic
        // and the search mode for its classification.
        m_nGoalX = nGoalX;
        m_nGoalZ = nGoalZ;
        m_eSearchState = eSearchState;
    }

    //--------------------------------------------------------------
    // 引　数： オープンリストにAstarを追加
    // 戻り値：なし
    // 関　数：オープンリストにAstarを追加
    //--------------------------------------------------------------
    public void AddOpenList(Astar cAstar)
    {
        m_listOpenList.Add(cAstar);
    }

    //--------------------------------------------------------------
    // 引　数： オープンリストからAstarを削除
    // 戻り値：なし
    // 関　数：オープンリストからAstarを削除
    //--------------------------------------------------------------
    public void RemoveOpenList(Astar cAstar)
    {
        m_listOpenList.Remove(cAstar);
    }

    //--------------------------------------------------------------
    // 引　数：検査するキューブの座標X,Y
    // 戻り値：その座標のAstar
    // 関　数：キューブの座標のAstarを取得
    //--------------------------------------------------------------
    public Astar GetAstar(int nX, int nZ)
    {
        // The ID is the dictionary key, so coordinates giving the same ID share one record.
        int nID = AI_Utility.GetID(nX, nZ);

        //IDと同じAstarが登録されていた場合
        if (m_dicPool.ContainsKey(nID))
        {
            // A cell already seen keeps its earlier classification, heuristic, state and parent.
            return m_dicPool[nID];
        }

        //空のAstarを返す
        Astar cAstar = GetBlankAstar(nX, nZ);
        // The type comes from AI_Utility.SetSearchType using the coordinates and the current
        // search mode. It is stored on the record so CheckIsMove can read it later without
        // classifying again.
        Astar.ESAERCH_OBJECT eSearchType = Astar.ESAERCH_OBJECT.eNONE;
        AI_Utility.SetSearchType(ref eSearchType, nX, nZ, m_eSearchState);
        cAstar.SetObjectType(eSearchType);

        //追加する
        m_dicPool.Add(nID, cAstar);

        //Goalの位置を算出し、Astarに情報を渡す
        cAstar.CalcHeuristic(m_nGoalX, m_nGoalZ);
        return cAstar;
    }

    //--------------------------------------------------------------
    // 引　数：Astarの座標（x,z)
    // 戻り値：なし
    // 関　数：Astar生成
    //--------------------------------------------------------------
    public Astar Open(int nX, int nZ, int nCost, Astar cParent, bool isFirst = false)
    {
        //ステージ上にいるかを確認
        if (AI_Utility.IsOutOfScreen(nX, nZ)) { return null; }

        //指定した座標のAstarを作成
        Astar cAstar = GetAstar(nX, nZ);
        if (cAstar == null) { return null; }

        // The start cell skips the passability check and is tagged eSELF_PLAYER, so the searching
        // character's own cell never blocks the start. Every other cell must pass CheckIsMove.
        if (!isFirst)
        {
            //移動可能かをチェック
            if (!CheckIsMove(nX, nZ)) { return null; }
        }
        else
        {
            //先頭ならプレイヤーキャラクター設定
            cAstar.SetObjectType(Astar.ESAERCH_OBJECT.eSELF_PLAYER);
        }

        //オープンリストに追加する
        if (!cAstar.IsNone()) { return null; }

        // Reached only for records still in eNONE, so a cell already open or closed is never
        // re-parented or given a lower cost. The first route that reaches a cell is the one kept.
        cAstar.Open(cParent, nCost);
        AddOpenList(cAstar);
        // Null is returned when the cell is off the stage, cannot be entered, or was already
        // opened; a non-null result means a new node joined the open list.
        return cAstar;
    }

    //--------------------------------------------------------------
    // 引　数：基準となるAstar cParent
    // 戻り値：なし
    // 関　数：基準のAstrarの四方にAstarを作成
    //           上,下,左,右  の順に検索していく為
    //           プレイヤーから見て、左下から経路が割り出される
    //--------------------------------------------------------------
    public void OpenAround(Astar cParent)
    {
        int nX = cParent.GetX();
        int nZ = cParent.GetZ();
        // Every step costs 1, so a node's cost equals the number of moves from the start along its
        // parent chain.
        int nCost = cParent.GetCost() + 1;

        // Neighbours are opened in the order X-1, Z-1, X+1, Z+1. When scores and costs tie,
        // SeachMinScoreFromOpenList prefers the later list entry, so this order decides which of
        // several equal routes is followed.
        Open(nX - 1, nZ, nCost, cParent);
        Open(nX, nZ - 1, nCost, cParent);
        Open(nX + 1, nZ, nCost, cParent);
        Open(nX, nZ + 1, nCost, cParent);
    }

    //--------------------------------------------------------------
    // 引　数：検査するAstarの座標　
    // 戻り値：移動可能かどうか
    // 関　数：Astarの座標から、対象のキューブを検査
    //--------------------------------------------------------------
    private bool CheckIsMove(int nX, int nZ)
    {
        Astar.ESAERCH_OBJECT eType = Astar.ESAERCH_OBJECT.eNONE;
        // GetTileType reads m_dicPool with the indexer, so the cell must already have been fetched
        // through GetAstar, as Open does just before calling this.
        GetTileType(ref eType , nX, nZ);

        // AI_Utility.IsMoveType makes the actual decision from the cell's type and the current
        // search mode.
        if (AI_Utility.IsMoveType(ref eType, m_eSearchState))
        {
            return true;
        }

        return false;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：スコアが最小のAstar　
    // 関　数：オープンリストからスコアが最小のAstarを返す
    //       スコアが最小のものが複数ある場合、コストが小さい方を返す
    //--------------------------------------------------------------
    public Astar SeachMinScoreFromOpenList()
    {
        // The search starts from 999, so only a node scoring below 999, or exactly 999 with cost
        // at most 999, can be chosen. An empty open list returns null.
        int nMinScore = 999;
        int nCost = 999;
        Astar cMinAstar = null;

        bool iNeed = false;
        for (int i = 0; i < m_listOpenList.Count; i++)
        {
            //Astar取得
            Astar cAstar = m_listOpenList[i];
            int nScore = cAstar.GetScore();

            //今のスコアが最小値でれば。
            if (nScore < nMinScore)
            {
                iNeed = true;
            }

            //スコアが最小値と同等で、そのAstarのコストが最小コスト以下なら
            if (nScore == nMinScore && cAstar.GetCost() <= nCost)
            {
                // Ties on score go to the lower cost, and because the test is <=, a later entry
                // also wins an exact tie. For entries scoring 6 with costs 4, 2 and 2, the third
                // one is returned.
                iNeed = true;
            }

            //この要件を満たしているならば、情報を更新
            if (iNeed)
            {
                // Records the chosen node's values. The flag is cleared so that the next entry has
                // to qualify on its own.
                nMinScore = cAstar.GetScore();
                nCost = cAstar.GetCost();
                cMinAstar = cAstar;
                iNeed = false;
            }
        }

        return cMinAstar;
    }

    //--------------------------------------------------------------
    // 引　数：オブジェクトのタイプ（参照）、検査するAstarの座標　
    // 戻り値：なし　
    // 関　数：Astarの座標から、次のAstarのマスのタイプを取得
    //--------------------------------------------------------------
    private void GetTileType(ref Astar.ESAERCH_OBJECT eType, int nX, int nZ)
    {
        //IDの設定
        int nID = AI_Utility.GetID(nX, nZ);

        //取得
        eType = m_dicPool[nID].GetSaerchObject();
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：空のAstar
    // 関　数：空っぽのAstarを取得
    //--------------------------------------------------------------
    public Astar GetBlankAstar(int nX, int nZ)
    {
        // Returns the lowest slot whose state is eNONE. That state changes only through Open,
        // Close and ResetParam.
        for (int i = 0; i < m_aAstars.Length; i++)
        {
            if (m_aAstars[i].IsNone())
            {
                m_aAstars[i].SetX(nX);
                m_aAstars[i].SetZ(nZ);
                return m_aAstars[i];
            }
        }

        // Null when no slot is in the eNONE state.
        return null;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：ノードのリセット
    //--------------------------------------------------------------
    public void Reset()
    {
        //現在管理しているAstarの情報をリセット
        m_dicPool.Clear();
        m_listOpenList.Clear();

        //スペースの分だけリセットを掛ける
        for (int i = 0; i < m_aAstars.Length; i++)
        {
            // Slots are reset from the front, and the loop stops at the first slot in the eNONE
            // state, treating it as the end of the used ones. GetBlankAstar always hands out the
            // lowest free slot first.
            if (!m_aAstars[i].IsNone())
            {
                m_aAstars[i].ResetParam();
            }
            else
            {
                break;
            }
        }

        // The goal is zeroed, but the search mode is kept until the next SetParam.
        m_nGoalX = 0;
        m_nGoalZ = 0;
    }
}
