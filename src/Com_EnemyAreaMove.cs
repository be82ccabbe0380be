/*
 * Looping behaviour-tree node that sends an NPC into the enemy area to take points and later
 * delivers them to its own side. A four-value state, set after the first base.Update, chooses
 * which of four children runs; each ETASK_LIST value equals the ESTATE value of the same name.
 * CheckDecorator moves the state forward from decorator results. It fails the node when the
 * enemy-area point check or the point-delivery check succeeds. CheckNextIndex re-derives the child
 * index from the state, and IsMoveStopTimeChange reports the two standing-still states.
 */
using SelroZa;

public class Com_EnemyAreaMove : Com_Loop
{
    //---------------------------------------------------
    // Decoratorの格納用列挙体
    //---------------------------------------------------
    private enum EDEC_LIST
    {
        eNONE = -1,//無効値

        /// <summary>
        /// eNONE is -1, so these values index m_listDecorators from 0, in this order.
        /// </summary>
        eCHECK_ENEMY_AREA_POINT,//敵陣のポイントを確認
        eMOVE_COMP,//移動完了したかどうか
        eSEND_ALLY_AREA_POINT,//自陣にポイントを送ったか
        eIS_TERRITORY_STAY,//陣地に滞在しているか
    }

    //---------------------------------------------------
    // 遷移状態列挙
    //---------------------------------------------------
    private enum ESTATE
    {
        eNONE = -1,//無効値

        eMOVE_ENEMY_AREA,//敵陣を目指す
        eSTEAL_POINT,//ポイントを奪う
        eGO_HOME,//自陣へ戻る
        eSEND_POINT,//ポイントを送る
    }

    //---------------------------------------------------
    // タスクリスト列挙体
    //---------------------------------------------------
    private enum ETASK_LIST
    {
        eNONE = -1,//無効値

        /// <summary>
        /// Each value equals the ESTATE value of the same name, 0 to 3, which lets CheckNextIndex
        /// map a state to its child one to one.
        /// </summary>
        eMOVE_ENEMY_AREA,
        eSTEAL_POINT,
        eGO_HOME,
        eSEND_POINT,
    }

    private bool m_bInitFlag = false;

    //遷移ステート
    private ESTATE m_eState = ESTATE.eNONE;

    public Com_EnemyAreaMove(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
        base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：タイプ
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eENEMY_AREA_MOVE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：デコレイターの成否
    // 関　数：デコレイター処理
    //--------------------------------------------------------------
    public override bool CheckDecorator()
    {
        switch (m_eState)
        {
            case ESTATE.eMOVE_ENEMY_AREA:
                {
                    // A failing eMOVE_COMP ends the approach: both the state and the child switch
                    // to taking points.
                    if (!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
                    {
                        m_eState = ESTATE.eSTEAL_POINT;
                        m_nCurrentIndex = (int)ETASK_LIST.eSTEAL_POINT;
                    }
                }
                break;
            case ESTATE.eSTEAL_POINT:
                {
                    // While taking points, a successful enemy-area point check fails the node.
                    // Otherwise, staying in the territory sends it back to moving into the enemy
                    // area.
                    if (m_listDecorators[(int)EDEC_LIST.eCHECK_ENEMY_AREA_POINT].CheckIsSuccess())
                    {
                        return false;
                    }

                    if (m_listDecorators[(int)EDEC_LIST.eIS_TERRITORY_STAY].CheckIsSuccess())
                    {
                        m_eState = ESTATE.eMOVE_ENEMY_AREA;
                        m_nCurrentIndex = (int)ETASK_LIST.eMOVE_ENEMY_AREA;
                    }
                }
                break;
            case ESTATE.eGO_HOME:
                {
                    // Uses the same move-complete test as the approach: failure switches the node
                    // from going home to sending points.
                    if (!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
                    {
                        m_eState = ESTATE.eSEND_POINT;
                        m_nCurrentIndex = (int)ETASK_LIST.eSEND_POINT;
                    }
                }
                break;
            case ESTATE.eSEND_POINT:
                {
                    // A successful delivery check fails the node while it is sending points.
                    if (m_listDecorators[(int)EDEC_LIST.eSEND_ALLY_AREA_POINT].CheckIsSuccess())
                    {
                        return false;
                    }
                }
                break;
        }

        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：そのノードごとの処理終了条件を満たしているかチェック
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        // The index always follows the state, undoing any other change made to it; eNONE leaves it
        // unchanged.
        switch (m_eState)
        {
            case ESTATE.eMOVE_ENEMY_AREA:
                m_nCurrentIndex = (int)ETASK_LIST.eMOVE_ENEMY_AREA;
                break;
            case ESTATE.eSTEAL_POINT:
                m_nCurrentIndex = (int)ETASK_LIST.eSTEAL_POINT;
                break;
            case ESTATE.eGO_HOME:
                m_nCurrentIndex = (int)ETASK_LIST.eGO_HOME;
                break;
            case ESTATE.eSEND_POINT:
                m_nCurrentIndex = (int)ETASK_LIST.eSEND_POINT;
                break;
        }

        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：更新処理
    //--------------------------------------------------------------
    public override void Update()
    {
        base.Update();

        // This runs after base.Update, so the first pass sees eNONE, which matches no case in
        // either switch.
        if (!m_bInitFlag)
        {
            m_bInitFlag = true;
            m_eState = ESTATE.eMOVE_ENEMY_AREA;
        }
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：変えるかどうか
    // 関　数：移動停止の時間を変えるかどうか
    //--------------------------------------------------------------
    public override bool IsMoveStopTimeChange()
    {
        // True in the two states where the NPC stays put, sending points or taking points.
        return m_eState == ESTATE.eSEND_POINT || m_eState == ESTATE.eSTEAL_POINT;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：リセット処理
    //--------------------------------------------------------------
    public override void Reset()
    {
        base.Reset();
        // The state is not cleared, but the next Update sets it back to eMOVE_ENEMY_AREA because
        // the flag is now false.
        m_bInitFlag = false;
    }
}
