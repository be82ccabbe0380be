/*
 * Supplies the normal-state versions of the search checks and parameter setters declared by
 * RootSearch. Each Is check reads a per-priority flag in m_cParam.m_listUsually_Params. All except
 * IsNextState clear their flag once read, so a set flag yields at most one true result. Several
 * checks add a position test on top of the flag: a straight-line enemy, a meteor tile underfoot, a
 * free tile near the field centre, or an enemy team. The matching Set methods then write the
 * target position, axis, direction or dodge state into m_cParam. CheckPriority accepts only a
 * strictly smaller priority value than the current one.
 */
using UnityEngine;

/// <summary>
/// 通常時のチェックを行うサービスクラス
/// </summary>
public class Ser_UsuallyCheck : RootSearch
{
    /// <summary>
    /// ターゲット座標一時格納用
    /// </summary>
    private Vector3 m_vTempTargetPos = GlobalParam.vZero;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cSelf"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cBehabiorAIInfo"></param>
    /// <param name="fUpdateTime"></param>
    public Ser_UsuallyCheck(ref NPC_Character cSelf, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cBehabiorAIInfo, float fUpdateTime) : base(ref cSelf, ref cParam, ref cParent, ref cBehabiorAIInfo, fUpdateTime)
    { }

    /// <summary>
    /// タイプの設定
    /// </summary>
    protected override void SetType()
    {
        m_eType = ESEARCH_TYPE.eSEARCH_USUALLY;
    }

    /// <summary>
    /// 実行
    /// </summary>
    public override void OnService()
    {
        base.OnService();
    }

    /// <summary>
    /// 座標系状態移行判定
    /// </summary>
    /// <returns></returns>
    public override bool IsNextState()
    {
        // Unlike the other checks, this flag is only read and never cleared here, so the check
        // keeps returning true while the flag stays set.
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eNEXT_STATE].m_bCheckFlag == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 直線上に敵がいるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsAnyAttack()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND].m_bCheckFlag == false)
        {
            return false;
        }

        // The flag is cleared before the position test, so a false result still uses it up.
        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND].m_bCheckFlag = false;

        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        int nOtherX = m_cParam.m_cTargetChara.m_cAddress.x;
        int nOtherY = m_cParam.m_cTargetChara.m_cAddress.y;

        //X軸に揃っているかもしくはY軸が
        if (nSelfX == nOtherX || nSelfY == nOtherY)
        {
            //攻撃対象が直線上にいるかどうか
            if (AI_Utility.Check_AttackDirection(m_cParam.m_cTargetChara.m_eDirection, nSelfX, nSelfY, nOtherX, nOtherY) == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// メテオキューブの上にいるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsMeteorCube()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eMETEORJUNK].m_bCheckFlag == false)
        {
            return false;
        }

        // The flag is consumed here as well, even when the NPC is not standing on a meteor tile.
        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eMETEORJUNK].m_bCheckFlag = false;

        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        // Looks only at the tile at the NPC's own grid address.
        TileObject cObject = TileManager.GetTileObject(nSelfX, nSelfY);
        if (cObject.GetTileType() == TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 移動停止中か
    /// </summary>
    /// <param name="nX"></param>
    /// <param name="nZ"></param>
    /// <returns></returns>
    public override bool IsMeteorClashed(ref int nX, ref int nZ)
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eMETEORJUNK_CLASHED].m_bCheckFlag == false)
        {
            return false;
        }

        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eMETEORJUNK_CLASHED].m_bCheckFlag = false;

        //フィールドの縦中心
        int nXCenter = BattleUtility.RoundToInt(TileManager.s_TileNum_X / 2.0f);
        //フィールドの横中心
        int nYCenter = BattleUtility.RoundToInt(TileManager.s_TileNum_Z / 2.0f);
        // The search centre is moved two tiles along z from the field centre.
        nYCenter = nYCenter + 2;

        Astar.ESAERCH_OBJECT eObjType = Astar.ESAERCH_OBJECT.eNONE;
        AstarManager.ESTATE eState = AstarManager.ESTATE.eMETEOR_CUBE_IGNORE_TILE;

        // Candidate offsets come from row 0 of the offset tables, in the order given by m_aIndex.
        // The first tile that counts as movable under the meteor-ignore state is returned through
        // the ref parameters. On a false result nX and nZ are left untouched.
        for (int i = 0; i < m_aIndex.Length; i++)
        {
            int nXValue = m_aXValue[0, m_aIndex[i]] + nXCenter;
            int zYValue = m_aZValue[0, m_aIndex[i]] + nYCenter;

            AI_Utility.SetSearchType(ref eObjType, nXValue, zYValue, eState);
            if (AI_Utility.IsMoveType(ref eObjType, eState))
            {
                nX = nXValue;
                nZ = zYValue;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 誰か近くにいるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsEventChara()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eEVENT_CHARA].m_bCheckFlag == false)
        {
            return false;
        }

        // This and the whale, rank-change and evolution checks depend on the flag alone: they
        // consume it and report true with no further test.
        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eEVENT_CHARA].m_bCheckFlag = false;

        return true;
    }

    /// <summary>
    /// 巨大ファントムいるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsWhale()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eWHALE].m_bCheckFlag == false)
        {
            return false;
        }

        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eWHALE].m_bCheckFlag = false;

        return true;
    }

    public override bool IsRank_Change()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eRANK_CHANGE].m_bCheckFlag == false)
        {
            return false;
        }

        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eRANK_CHANGE].m_bCheckFlag = false;

        return true;
    }

    public override bool IsEvolution()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eEVOLUTION].m_bCheckFlag == false)
        {
            return false;
        }

        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eEVOLUTION].m_bCheckFlag = false;

        return true;
    }

    /// <summary>
    /// 誰かにあたりそうかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsHitChara()
    {
        if (m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eCOL_CHARA].m_bCheckFlag == false)
        {
            return false;
        }

        m_cParam.m_listUsually_Params[(int)AI_Search.EPRIORITY.eCOL_CHARA].m_bCheckFlag = false;

        Character cTarget = m_cParam.m_cTargetChara;

        // True only when a target exists and belongs to a different team. The flag is consumed
        // either way.
        if (cTarget != null && cTarget.GetTeamID() != m_cSelf.GetTeamID())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 流星の通過位置設定
    /// </summary>
    public override void SetMeteorJunkParam()
    {
        //キャラクターのアドレスを取得
        EMOVE_AFFILIATION_POSITION ePosition = EMOVE_AFFILIATION_POSITION.eNONE;
        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        //アドレスから配置状態を求める。
        BattleUtility.SetAffiliationPosition(ref ePosition, nSelfX, nSelfY);

        //外回りの位置を設定する
        int nTileAddressX = 0;
        int nTileAddressY = 0;
        Astar.ESAERCH_OBJECT eObjectType = Astar.ESAERCH_OBJECT.eNONE;
        switch (ePosition)
        {
            case EMOVE_AFFILIATION_POSITION.eMIN:
                {
                    // For example, with s_TileNum_X equal to 12 the block covers x 9 to 11.
                    nTileAddressX = TileManager.s_TileNum_X - 3;
                    nTileAddressY = TileManager.s_TileNum_Z - 3;

                    // The loops never break, so the last movable tile in scan order wins: the
                    // largest i, then the largest j. If no tile is movable, the target position
                    // keeps its old value.
                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            AI_Utility.SetSearchType(ref eObjectType, nTileAddressX + i, nTileAddressY + j, AstarManager.ESTATE.eNORMAL);

                            if (AI_Utility.IsMoveType(ref eObjectType, AstarManager.ESTATE.eNORMAL))
                            {
                                m_cParam.m_vTargetPos.x = nTileAddressX + i;
                                m_cParam.m_vTargetPos.z = nTileAddressY + j;
                            }
                        }
                    }

                    break;
                }
            case EMOVE_AFFILIATION_POSITION.eR_BOTTOM:
                {
                    nTileAddressX = TileManager.s_TileNum_X - 3;
                    nTileAddressY = 0;

                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            AI_Utility.SetSearchType(ref eObjectType, nTileAddressX + i, nTileAddressY + j, AstarManager.ESTATE.eNORMAL);

                            if (AI_Utility.IsMoveType(ref eObjectType, AstarManager.ESTATE.eNORMAL))
                            {
                                m_cParam.m_vTargetPos.x = nTileAddressX + i;
                                m_cParam.m_vTargetPos.z = nTileAddressY + j;
                            }
                        }
                    }
                    break;
                }
            case EMOVE_AFFILIATION_POSITION.eL_TOP:
                {
                    nTileAddressX = 0;
                    nTileAddressY = TileManager.s_TileNum_Z - 3;

                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            AI_Utility.SetSearchType(ref eObjectType, nTileAddressX + i, nTileAddressY + j, AstarManager.ESTATE.eNORMAL);

                            if (AI_Utility.IsMoveType(ref eObjectType, AstarManager.ESTATE.eNORMAL))
                            {
                                m_cParam.m_vTargetPos.x = nTileAddressX + i;
                                m_cParam.m_vTargetPos.z = nTileAddressY + j;
                            }
                        }
                    }
                    break;
                }
            case EMOVE_AFFILIATION_POSITION.eL_BOTTOM:
                {
                    nTileAddressX = 0;
                    nTileAddressY = 0;

                    for (int i = 0; i < 3; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            AI_Utility.SetSearchType(ref eObjectType, nTileAddressX + i, nTileAddressY + j, AstarManager.ESTATE.eNORMAL);

                            if (AI_Utility.IsMoveType(ref eObjectType, AstarManager.ESTATE.eNORMAL))
                            {
                                m_cParam.m_vTargetPos.x = nTileAddressX + i;
                                m_cParam.m_vTargetPos.z = nTileAddressY + j;
                            }
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 流星塊の命中位置設定
    /// </summary>
    /// <param name="nX"></param>
    /// <param name="nZ"></param>
    public override void SetClashedMeteorJunkParam(int nX, int nZ)
    {
        //対象座標取得
        Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        // Only the grid x and z are set, with y at zero. The axis below takes only the x and z
        // parts of the normalized vector.
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        Vector3 vTargetPosition = m_vTempTargetPos;

        //目標値までのベクトル
        Vector3 vSubtract = vTargetPosition - vSelfPosition;
        //正規化
        Vector3 vNormalize = vSubtract.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPosition;
        // The movement axis is two-dimensional: world x goes to axis x and world z goes to axis y.
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
    }

    /// <summary>
    /// 巨大ファントムの停止位置設定
    /// </summary>
    public override void SetWhaleParam()
    {
        //キャラクターのアドレスを取得
        EMOVE_AFFILIATION_POSITION ePosision = EMOVE_AFFILIATION_POSITION.eNONE;
        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        Vector3 vTemp = GlobalParam.vZero;

        //アドレスから配置状態を求める。
        BattleUtility.SetAffiliationPosition(ref ePosision, nSelfX, nSelfY);

        int nTargetTileAddresX = 0;
        int nTargetTileAddresZ = 0;

        Astar.ESAERCH_OBJECT eObj = Astar.ESAERCH_OBJECT.eNONE;

        // The left-side positions anchor at (2, 3), and eMIN and eR_BOTTOM anchor at (10, 7). Any
        // other position leaves the anchor at (0, 0).
        switch (ePosision)
        {
            case EMOVE_AFFILIATION_POSITION.eL_TOP:
            case EMOVE_AFFILIATION_POSITION.eL_BOTTOM:
                {
                    //停止位置
                    vTemp.x = 2.0f;
                    vTemp.z = 3.0f;
                    nTargetTileAddresX = 2;
                    nTargetTileAddresZ = 3;
                    break;
                }
            case EMOVE_AFFILIATION_POSITION.eMIN:
            case EMOVE_AFFILIATION_POSITION.eR_BOTTOM:
                {
                    vTemp.x = 10.0f;
                    vTemp.z = 7.0f;
                    nTargetTileAddresX = 10;
                    nTargetTileAddresZ = 7;
                    break;
                }
        }


        // Scans the 3 by 3 block around the anchor and stops at the first accepted tile. For
        // example, with anchor (2, 3) and the first hit at i -1, j 0, the target is (1, 3). If
        // nothing is accepted, m_vTargetPos is unchanged.
        for (int i = -1; i < 2; i++)
        {
            for (int j = -1; j < 2; j++)
            {
                AI_Utility.SetSearchType(ref eObj, nTargetTileAddresX + i, nTargetTileAddresZ + j, AstarManager.ESTATE.eNORMAL);
                if (AI_Utility.IsMoveType(ref eObj, AstarManager.ESTATE.eINVINCIBLE) == true)
                {
                    vTemp.x += (float)i;
                    vTemp.z += (float)j;
                    m_cParam.m_vTargetPos = vTemp;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 直線上にいる敵の位置を回避する動く位置設定
    /// </summary>
    public override void SetAnyAttackParam()
    {
        //自分の座標
        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        // Fills the first four slots with the direction values 0 to 3, which are the candidates
        // for dodging.
        for (int i = 0; i < 4; i++)
        {
            m_aTempDirections[i] = (EMOVE_DIRECTION)i;
        }

        //あたりそうな向きを省いて、回避方向を探す
        EMOVE_DIRECTION eOtoModoru = BattleUtility.GetPair(m_cParam.m_cTargetChara.m_eDirection);
        for (int i = 0; i < m_aTempDirections.Length; i++)
        {
            if (m_cParam.m_cTargetChara.m_eDirection == m_aTempDirections[i])
            {
                m_aTempDirections[i] = EMOVE_DIRECTION.eNONE;
            }

            //もどるように戻すからだめ
            if (eOtoModoru == m_aTempDirections[i])
            {
                m_aTempDirections[i] = EMOVE_DIRECTION.eNONE;
            }
        }

        //移動距離を取得する変数
        int nMoveNumX = 0;
        int nMoveNumY = 0;
        Vector3 vTemp = GlobalParam.vZero;
        //普通の移動ルーチン
        //まず回避行動が可能か調べる
        for (int i = 0; i < m_aTempDirections.Length; i++)
        {
            if (m_aTempDirections[i] != EMOVE_DIRECTION.eNONE)
            {
                // The X and Y results are used directly as the target position, and a nonzero
                // value in either counts as a possible dodge. The counters are zeroed after a miss
                // so the next direction starts clean.
                AI_Utility.GetMoveTileNum(m_aTempDirections[i], ref nMoveNumX, ref nMoveNumY, nSelfX, nSelfY, AstarManager.ESTATE.eNORMAL);

                //回避行動が可能
                if (Mathf.Abs(nMoveNumX) > 0 || Mathf.Abs(nMoveNumY) > 0)
                {
                    vTemp.x = (float)nMoveNumX;
                    vTemp.z = (float)nMoveNumY;
                    m_cParam.m_vTargetPos = vTemp;
                    m_cParam.m_eDodgeState = Com_Dodge.ESTATE.eESCAPE_ONLY;
                    return;
                }

                nMoveNumX = 0;
                nMoveNumY = 0;
            }
        }

        //無敵行動も一応探す
        for (int i = 0; i < m_aTempDirections.Length; i++)
        {
            if (m_aTempDirections[i] != EMOVE_DIRECTION.eNONE)
            {
                AI_Utility.GetMoveTileNum(m_aTempDirections[i], ref nMoveNumX, ref nMoveNumY, nSelfX, nSelfY, AstarManager.ESTATE.eINVINCIBLE);

                //回避行動が可能
                if (Mathf.Abs(nMoveNumX) > 0 || Mathf.Abs(nMoveNumY) > 0)
                {
                    vTemp.x = (float)nMoveNumX;
                    vTemp.z = (float)nMoveNumY;
                    m_cParam.m_vTargetPos = vTemp;
                    m_cParam.m_eDodgeState = Com_Dodge.ESTATE.eCUBE_CRUSH;
                    m_cParam.m_eSearchState = AstarManager.ESTATE.eINVINCIBLE;
                    return;
                }

                nMoveNumX = 0;
                nMoveNumY = 0;
            }
        }

        //それでも無かったら骸キューブを踏み抜く回避行動を取る
        m_cParam.m_eDirection = m_cParam.m_cTargetChara.m_eDirection;
        AI_Utility.GetMoveTileNum(m_cParam.m_eDirection, ref nMoveNumX, ref nMoveNumY, nSelfX, nSelfY, AstarManager.ESTATE.eINVINCIBLE);
        vTemp.x = nMoveNumX;
        vTemp.z = nMoveNumY;
        m_cParam.m_vTargetPos = vTemp;
        m_cParam.m_eDodgeState = Com_Dodge.ESTATE.eBEHIND_ESCAPE;
    }

    /// <summary>
    /// ぶつかりそうなキャラの位置設定
    /// </summary>
    public override void SetHitCharaParam()
    {
        Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
        Vector3 vTargetPosition = m_cParam.m_cTargetChara.GetSelfTrans().localPosition;

        //目標値までのベクトル
        Vector3 vSubtract = vTargetPosition - vSelfPosition;
        //正規化
        Vector3 vNormalize = vSubtract.normalized;

        EMOVE_DIRECTION eDirec = EMOVE_DIRECTION.eNONE;
        // The direction comes from the two positions. The stored target is the character's local
        // position, not a grid address.
        BattleUtility.CheckDistance_ToDirection(ref eDirec, ref vTargetPosition, ref vSelfPosition);

        m_cParam.m_eDirection = eDirec;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_vTargetPos = vTargetPosition;
    }

    /// <summary>
    /// 優先度のチェック
    /// </summary>
    /// <param name="ePriority"></param>
    /// <returns></returns>
    protected override bool CheckPriority(AI_Search.EPRIORITY ePriority)
    {
        // For example, a current priority value of 5 accepts 3 but rejects 5 or higher.
        if (m_cParam.m_eCurrentPriority <= ePriority)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        // Only the current priority and the usually-set flag are cleared. The per-priority check
        // flags keep their values.
        m_cParam.m_eCurrentPriority = AI_Search.EPRIORITY.eNOT_SET;
        m_cParam.m_bUsuallySetParamFlag = false;
    }
}
