/*
 * Holds one grid cell's record for an A* path search over X/Z tile coordinates. The record keeps
 * the cell's position, the step cost from the start, a Manhattan-distance estimate to the goal,
 * the kind of object found on the cell, and a link to the cell it was reached from. AstarManager
 * keeps a fixed pool of these and moves each through three states: eNONE while free, eOPEN once
 * Open records a parent and cost, and eCLOSED after Close. Following parent links with GetPath
 * turns a finished search into a list of points, and ResetParam returns a record to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Astar
{
    /// <summary>
    /// Classifies what occupies a cell. AstarManager fills it through AI_Utility.SetSearchType and
    /// reads it back when deciding whether a cell can be entered. eNONE is -1, so the remaining
    /// values count up from 0.
    /// </summary>
    public enum ESAERCH_OBJECT
    {
        eNONE = -1,
        eTILE,                 //タイル
        eNORMALCUBE,           //通常キューブ
        eMETALCUBE,            //メタルキューブ
        eITEM,                 //消えるアイテム
        eSHOP,                 //ショップ
        eSELF_PLAYER,          //自分のプレイヤー
        eOTHER_PLAYER,         //相手のプレイヤー

        eGIMMICK_PANEL,        //ギミックパネル
        eLOST_PANEL,           //落とし穴パネル
        eARROW_PANEL,          //矢印パネル
        eBOMB_PANEL,           //爆弾パネル
        eTELEPORT_PANEL,       //テレポートパネル
        eDEC_PANEL,            //デクリメントパネル

        ePLAYER_CHARA,          //プレイヤー  全プレイヤー該当
        eENEMY_CHARA,           //敵          全敵該当

        eNOT_OBJECT,             //オブジェクトなし
    }

    /// <summary>
    /// Search state of the cell. AstarManager.Open only opens a record that is still eNONE, so
    /// between resets a cell is opened at most once through it.
    /// </summary>
    public enum ESTATE
    {
        eNONE = -1,
        eOPEN,
        eCLOSED,
    }

    /// <summary>
    /// Cell this one was opened from. It is null for the start cell, which ends the chain walked by
    /// GetPath.
    /// </summary>
    private Astar m_cParent;
    /// <summary>
    /// Number of steps from the start along the parent chain; AstarManager.OpenAround gives each
    /// neighbour its parent's cost plus one.
    /// </summary>
    private int m_nCost;
    /// <summary>
    /// Manhattan distance to the goal, set by CalcHeuristic.
    /// </summary>
    private int m_nHeuristicCost;
    private int m_nX;
    private int m_nZ;
    private ESTATE m_eState = ESTATE.eNONE;
    private ESAERCH_OBJECT m_eObjectType = ESAERCH_OBJECT.eNONE;

    //--------------------------------------------------------------
    // 引　数：X、Z
    // 戻り値：なし
    // 関　数：座標の設定
    //--------------------------------------------------------------
    public Astar(int nX,int nZ)
    {
        m_nX = nX;
        m_nZ = nZ;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：X座標
    // 関　数：X座標の取得
    //--------------------------------------------------------------
    public int GetX()
    {
        return m_nX;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：Z座標
    // 関　数：Z座標の取得
    //--------------------------------------------------------------
    public int GetZ()
    {
        return m_nZ;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：コスト
    // 関　数：コスト取得
    //--------------------------------------------------------------
    public int GetCost()
    {
        return m_nCost;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：スコア
    //--------------------------------------------------------------
    public int GetScore()
    {
        // A* ranking value, cost plus heuristic. For example, a cell 3 steps from the start and 4
        // tiles from the goal scores 7, and the manager expands the lowest score first.
        return m_nCost + m_nHeuristicCost;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：オブジェクトのタイプ
    // 関　数：オブジェクトのタイプ取得
    //--------------------------------------------------------------
    public ESAERCH_OBJECT GetSaerchObject()
    {
        return m_eObjectType;
    }

    //--------------------------------------------------------------
    // 引　数：X座標
    // 戻り値：なし
    // 関　数：X座標の設定
    //--------------------------------------------------------------
    public void SetX(int nX)
    {
        m_nX = nX;
    }

    //--------------------------------------------------------------
    // 引　数：Z座標
    // 戻り値：なし
    // 関　数：Z座標の設定
    //--------------------------------------------------------------
    public void SetZ(int nZ)
    {
        m_nZ = nZ;
    }

    //--------------------------------------------------------------
    // 引　数：オブジェクトのタイプ
    // 戻り値：なし
    // 関　数：オブジェクトのタイプ設定
    //--------------------------------------------------------------
    public void SetObjectType(ESAERCH_OBJECT eType)
    {
        m_eObjectType = eType;
    }

    //--------------------------------------------------------------
    // 引　数： ゴールポジション
    // 戻り値：なし
    // 関　数：Astar ヒューリスティックの計算
    //          マンハッタン距離を使用
    //--------------------------------------------------------------
    public void CalcHeuristic(int nGoalX, int nGoalZ)
    {
        int nDisX = 0;
        int nDisZ = 0;

        // Worked example: a cell at (2,3) with the goal at (5,1) gives |5-2| + |1-3| = 3 + 2 = 5.
        // The estimate fits movement in four directions, which matches OpenAround.
        nDisX = Mathf.Abs(nGoalX - m_nX);
        nDisZ = Mathf.Abs(nGoalZ - m_nZ);

        m_nHeuristicCost = nDisX + nDisZ;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：経路の取得
    //--------------------------------------------------------------
    public void GetPath(ref List<Vector2> listPoint)
    {
        // Adds this cell first and then recurses into the parent, so the list runs from this cell
        // back to the start; a path taken from the goal cell comes out goal-first. The recursion
        // depth equals the path length.
        listPoint.Add(new Vector2(m_nX, m_nZ));

        if (m_cParent != null)
        {
            m_cParent.GetPath(ref listPoint);
        }
    }

    //--------------------------------------------------------------
    // 引　数：親
    // 戻り値：なし
    // 関　数：Astarのステートをopenステートに設定
    //--------------------------------------------------------------
    public void Open(Astar cParent, int nCost)
    {
        // Stores the parent and cost together, so GetScore and GetPath give meaningful results
        // only from this call on.
        m_eState = ESTATE.eOPEN;
        m_cParent = cParent;
        m_nCost = nCost;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：stateの設定
    //--------------------------------------------------------------
    public void Close()
    {
        m_eState = ESTATE.eCLOSED;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：処理の成否
    // 関　数：現在のステートが何の情報も無い状態かチェック
    //--------------------------------------------------------------
    public bool IsNone()
    {
        return m_eState == ESTATE.eNONE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：処理の成否
    // 関　数：現在のステートがOpenStateかチェック
    //--------------------------------------------------------------
    public bool IsOpen()
    {
        return m_eState == ESTATE.eOPEN;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：処理の成否
    // 関　数：現在のステートがCloseStateかチェック
    //--------------------------------------------------------------
    public bool IsClosed()
    {
        return m_eState == ESTATE.eCLOSED;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：処理の成否
    // 関　数：パラメーターのリセット
    //--------------------------------------------------------------
    public void ResetParam()
    {
        // Puts every field back to its free-pool value. The eNONE state is what lets
        // AstarManager.GetBlankAstar hand this record out again.
        m_eState = ESTATE.eNONE;
        m_eObjectType = ESAERCH_OBJECT.eNONE;
        m_nX = 0;
        m_nZ = 0;
        m_nCost = 0;
        m_nHeuristicCost = 0;
        m_cParent = null;
    }
}
