/*
 * Moves an NPC toward its own side's area and then alternates between waiting, moving and
 * attacking, as a looping behaviour-tree node. A two-value state, set on the first Update, decides
 * which of three ordered children runs: move, attack or wait. CheckDecorator reads five decorators
 * by position on each pass and changes both the state and the current child index. It returns
 * false only when the relay-point decorator succeeds. CheckNextIndex and IsMoveStopTimeChange read
 * the same state, and Reset clears it so initialisation happens again.
 */
using SelroZa;

public class Com_AllyAreaMove : Com_Loop
{
    //---------------------------------------------------
    // Decoratorの格納用列挙体
    //---------------------------------------------------
    private enum EDEC_LIST
    {
        /// <summary>
        /// These values index m_listDecorators directly, starting at 0, so the decorators must sit
        /// in the list in this order.
        /// </summary>
        eAROUND_PLAYER,     //任意のプレイヤーの周りにいるか
        eGOAL_ALLY_AREA,    //自陣エリアの中央へ到着しているか
        eCOMP_SEND_POINT,   //中継地点に到着しているか
        eFRONT_OF_CUBE,     //キューブの手前についているか

        eIS_TERRITORY_STAY, //自陣で滞在しているか
    }

    //---------------------------------------------------
    // 遷移状態列挙
    //---------------------------------------------------
    private enum ESTATE
    {
        eNONE = -1, //無効値

        eMOVE_ALLY_AREA,    //自陣を目指す
        eSEND_POINT,        //中継地点を目指す
    }

    //---------------------------------------------------
    // タスクリスト列挙体
    //---------------------------------------------------
    private enum EORDER_LIST
    {
        /// <summary>
        /// eMOVE, eATTACK and eWAIT are 0, 1 and 2. They are stored in m_nCurrentIndex as positions
        /// in the order node list.
        /// </summary>
        eNONE = -1, //無効値

        eMOVE,//移動
        eATTACK,//攻撃
        eWAIT,//待機
    }

    /// <summary>
    /// Set by the first Update. Reset clears it so the state is initialised again.
    /// </summary>
    private bool m_bInitFlag = false;

    //遷移ステート
    private ESTATE m_eState = ESTATE.eNONE;

    public Com_AllyAreaMove(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
        base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eALLY_AREA_MOVE;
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
            case ESTATE.eMOVE_ALLY_AREA:
                {
                    //キューブ前についたら
                    if (m_listDecorators[(int)EDEC_LIST.eFRONT_OF_CUBE].CheckIsSuccess())
                    {
                        // Reaching the near side of a cube takes priority in this state: the
                        // attack child is chosen and no further decorator is read on this pass.
                        m_nCurrentIndex = (int)EORDER_LIST.eATTACK;
                        return true;
                    }

                    //自陣に到着したら
                    if (!m_listDecorators[(int)EDEC_LIST.eGOAL_ALLY_AREA].CheckIsSuccess())
                    {
                        // When the eGOAL_ALLY_AREA decorator reports failure, the state moves on
                        // to eSEND_POINT with the wait child selected. The method still returns
                        // true.
                        m_eState = ESTATE.eSEND_POINT;
                        m_nCurrentIndex = (int)EORDER_LIST.eWAIT;
                    }
                }
                break;
            case ESTATE.eSEND_POINT:
                {
                    //中継地点に到着している、もしくは
                    if (m_listDecorators[(int)EDEC_LIST.eCOMP_SEND_POINT].CheckIsSuccess())
                    {
                        // This is the only path that returns false. In the relay state, success of
                        // the relay-point decorator ends the check at once.
                        return false;
                    }

                    //任意のプレイヤーの周りにいたら
                    if (m_listDecorators[(int)EDEC_LIST.eAROUND_PLAYER].CheckIsSuccess())
                    {
                        // A player nearby beats the territory check below: the attack child is
                        // chosen and the pass ends here.
                        m_nCurrentIndex = (int)EORDER_LIST.eATTACK;
                        return true;
                    }

                    // If attack was selected on an earlier pass and no player is around now, the
                    // ePUSH input action is told to finish before the next child is chosen.
                    if(m_nCurrentIndex == (int)EORDER_LIST.eATTACK)
                    {
                        m_cSelf.m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish(m_cSelf);
                    }


                    // Staying in its own territory sends the node back to eMOVE_ALLY_AREA with the
                    // move child; otherwise it keeps waiting.
                    if (m_listDecorators[(int)EDEC_LIST.eIS_TERRITORY_STAY].CheckIsSuccess())
                    {
                        m_nCurrentIndex = (int)EORDER_LIST.eMOVE;
                        m_eState = ESTATE.eMOVE_ALLY_AREA;
                        return true;
                    }
                    m_nCurrentIndex = (int)EORDER_LIST.eWAIT;
                }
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
        // The state is set before base.Update, so it is already eMOVE_ALLY_AREA on the very first
        // pass.
        if (!m_bInitFlag) { m_eState = ESTATE.eMOVE_ALLY_AREA; m_bInitFlag = true; }
        base.Update();
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：そのノードごとの処理終了条件を満たしているかチェック
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        // The next child comes from the state alone: move in eMOVE_ALLY_AREA and wait in
        // eSEND_POINT. While the state is eNONE the index is left as it is.
        switch (m_eState)
        {
            case ESTATE.eMOVE_ALLY_AREA:
                m_nCurrentIndex = (int)EORDER_LIST.eMOVE;
                break;
            case ESTATE.eSEND_POINT:
                m_nCurrentIndex = (int)EORDER_LIST.eWAIT;
                break;
        }


        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：リセット処理
    //--------------------------------------------------------------
    public override void Reset()
    {
        //親クラスのNodeをリセットを呼ぶ
        base.Reset();

        // Clearing both fields lets the next Update start from eMOVE_ALLY_AREA again.
        m_eState = ESTATE.eNONE;
        m_bInitFlag = false;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：移動停止の時間を変えるかどうか
    //--------------------------------------------------------------
    public override bool IsMoveStopTimeChange()
    {
        // True only while the node waits at the relay point.
        return m_eState == ESTATE.eSEND_POINT && m_nCurrentIndex == (int)EORDER_LIST.eWAIT;
    }
}
