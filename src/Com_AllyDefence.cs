/*
 * Looping behaviour-tree node for guarding one's own area. It switches between heading to the own
 * area and heading to a target character, based on two decorators. The state is set to
 * eMOVE_ALLY_AREA only after the first base.Update, so the first pass sees eNONE, which no case
 * handles. Whatever the state, CheckDecorator fails when the check-interval or death decorator
 * succeeds. The state changes here never touch m_nCurrentIndex, and CheckNextIndex leaves it alone
 * as well.
 */
using UnityEngine;
using SelroZa;

public class Com_AllyDefence : Com_Loop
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
        eAROUND_CHARACTER,//キャラクターの周囲にいる
        eCHECK_INTERVAL,//周囲のキャラクターをチェックしたタイミング
        eDEATH_CHARA,//死亡しているかどうか
        eMOVE_COMP,//移動完了したかどうか
    }

    //---------------------------------------------------
    // ステートの列挙体
    //---------------------------------------------------
    private enum ESTATE
    {
        eNONE = -1,//無効値

        eMOVE_ALLY_AREA,//自陣エリア
        eMOVE_TARGET_CHARA,//目標オブジェクト
    }

    bool m_bInitFlag = false;
    private ESTATE m_eState = ESTATE.eNONE;
    public Com_AllyDefence(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo) :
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
        return ECOM_TYPE.eALLY_DEFENCE;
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
                    // A character nearby switches the node to going after it; the child index does
                    // not change.
                    if (m_listDecorators[(int)EDEC_LIST.eAROUND_CHARACTER].CheckIsSuccess())
                    {
                        m_eState = ESTATE.eMOVE_TARGET_CHARA;
                    }

                }
                break;
            case ESTATE.eMOVE_TARGET_CHARA:
                {
                    // Failure of eMOVE_COMP sends the node back to heading for its own area.
                    if (!m_listDecorators[(int)EDEC_LIST.eMOVE_COMP].CheckIsSuccess())
                    {
                        m_eState = ESTATE.eMOVE_ALLY_AREA;
                    }
                }
                break;
        }


        // These two checks run in every state, after any state change above, and either one
        // succeeding makes the node fail.
        if (m_listDecorators[(int)EDEC_LIST.eCHECK_INTERVAL].CheckIsSuccess())
        {
            return false;
        }

        if (m_listDecorators[(int)EDEC_LIST.eDEATH_CHARA].CheckIsSuccess())
        {
            return false;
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

        // This runs after base.Update, so the state is still eNONE during the first pass.
        if (!m_bInitFlag)
        {
            m_bInitFlag = true;
            m_eState = ESTATE.eMOVE_ALLY_AREA;
        }
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：遷移成否
    // 関　数：そのノードごとの処理終了条件を満たしているかチェック
    //--------------------------------------------------------------
    public override bool CheckNextIndex()
    {
        // Always reports success and leaves m_nCurrentIndex as it is.
        return true;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数：リセット処理
    //--------------------------------------------------------------
    public override void Reset()
    {
        // Only the flag is cleared. The state keeps its value until the next Update sets it back
        // to eMOVE_ALLY_AREA.
        m_bInitFlag = false;

    }
}
