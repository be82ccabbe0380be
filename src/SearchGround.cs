/*
 * Decides what a ground-moving NPC does next by probing the tile grid around an address and
 * writing the chosen goal into the shared NPC_Param (m_cParam). Most Is… queries walk neighbour
 * offsets taken from row 0 of the base tables m_aXValue/m_aZValue, in the order given by m_aIndex.
 * On success they hand a tile address back through their ref parameters, and a matching Set…
 * method turns that address into a target address, a world target position, a normalized XZ axis
 * and sometimes a facing direction. OnService advances two timers that CheckShopInterval and
 * IsCreateCubeInterval consume and reset. The arrow searches cache the arrow chain and a gimmick
 * count, which only the SetArrow… setters pass on, so a setter must follow its own successful
 * query.
 */
using System.Collections.Generic;
using UnityEngine;

using SelroZa;

/// <summary>
/// Apart from the two timers and the arrow cache, nothing survives between queries; every other
/// result is written straight into m_cParam, and m_cSelf is always the NPC being steered.
/// </summary>
public class SearchGround : RootSearch
{
    //------------------------------------------
    // [Private]データ
    //------------------------------------------
    float m_fCreateCubeInterval = 1.5f;             // 箱を生成する間隔
    /// <summary>
    /// Grows in UpdateParam on every OnService call and is zeroed only when CheckShopInterval
    /// returns true, so it can grow without limit if that check is never made.
    /// </summary>
    float m_fShopDeltaTime = 0.0f;                  // ショップのDeltaTime
    /// <summary>
    /// Grows alongside the shop timer and is zeroed only by a true result from
    /// IsCreateCubeInterval.
    /// </summary>
    float m_fCreateCubeDeltaTime = 0.0f;            // 箱生成のDeltaTime
    bool m_bDebugFlag = false;                      // デバッグ用のフラグ(ぼたん)

    /// <summary>
    /// Filled by a successful IsArrow… query and copied into m_cParam.m_nGimmickCount by the
    /// SetArrow… setters; IsArrowPlayerAttack stores its panel count plus one, while the other
    /// three store the bare count.
    /// </summary>
    int m_nGimmickCount = 0;                        // ギミックの枚数

    /// <summary>
    /// Caps arrow-chain following and tile-by-tile walks at 100 steps, and also serves as the
    /// exclusive upper bound of the charge roll in SetAttackParam, so that roll lies in 0..99.
    /// </summary>
    const int MAX_LOOP_COUNT = 100;                 // 最大ループ数

    /// <summary>
    /// Scratch vector shared by all setters; each one writes x, y = 0 and z before copying it into
    /// a local Vector3, which is a struct copy, so later writes to the field do not change the
    /// copy.
    /// </summary>
    Vector3 m_vTempTargetPos = GlobalParam.vZero;       // 一時的なターゲットの位置
    /// <summary>
    /// Holds the address of the rush-mode candidate being tested so it can be passed by ref to
    /// BattleUtility.GetDirection; the arrow list field below is instead replaced with the winning
    /// local list, and the setters pass that same list reference to m_cParam.m_lstArrows.
    /// </summary>
    FieldAddress m_cTempAddress = new FieldAddress();   // 一時的なフィールドのアドレス

    // 作成したArrowを格納する一時的なリスト
    // カーソルの環境下移動の際に使ってる
    List<Item_Arrow> m_lstTempArrow = new List<Item_Arrow>();

    //------------------------------------------
    // [Public]メソッド
    //------------------------------------------
    // コンストラクタ
    public SearchGround(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cBehaviorAIInfo, float fUpdateTime) : base(ref cChara, ref cParam, ref cParent, ref cBehaviorAIInfo, fUpdateTime)
    {
        // CheckPriority accepts only a priority numerically below the current one, so starting
        // from eNOT_SET lets the first lower priority be taken.
        m_cParam.m_eCurrentPriority = AI_Search.EPRIORITY.eNOT_SET;
    }
    /// <summary>
    /// Reports this search as the ground type through m_eType.
    /// </summary>
    protected override void SetType() { m_eType = ESEARCH_TYPE.eSEARCH_GROUND; }

    // 毎フレームの更新処理
    public override void OnService()
    {
        // The base per-frame work runs before this class's timers move.
        base.OnService();
        UpdateParam();
    }

    // 各種パラメータの更新処理
    private void UpdateParam()
    {
        // Both timers only ever increase here; each is cleared solely by its own check method, and
        // only when that check returns true.
        m_fShopDeltaTime += GlobalParam.s_DeltaTime;                    // ショップのデルタ
        m_fCreateCubeDeltaTime += GlobalParam.s_DeltaTime;              // 箱のデルタ
    }

    // 移動が出来ないかの確認
    public override bool IsNotMove()
    {
        // Has a side effect: when the NPC cannot move, SetNotMoveParam clears the target position
        // and axis and raises m_bIsNotMoveFlag before true is returned, while a moving NPC leaves
        // m_cParam untouched.
        if (m_cSelf.IsMove()) { return false; }
        SetNotMoveParam();

        return true;
    }

    // 無敵状態の確認
    public override bool IsInvincible()
    {
        // Simply mirrors m_bInvincibleFlag of the controlled character.
        if (m_cSelf.m_bInvincibleFlag)
        {
            return true;
        }
        return false;
    }

    // 攻撃範囲内に敵がいるかの確認(箱を押し出す)
    public override bool IsAttack(ref int nTilePosX, ref int nTilePosZ, int nIndex)
    {
        // 最後の一人じゃない且つ、箱を押している人が１人もいない場合
        // 6/30追加 ローカル対戦なら関係なし(試し)
        if (!BattleManager.IsSuddenDeath() && GameParam.GetGameMode() != GameDefine.EGAME_MODE.eLOCAL_BATTLE
            && GetCount_One_Chara_IsPushCube(nIndex) == 0)
        {
            // 残機が1の人がいるか確認する
            // NPC抜きの4人対戦でやりたかったのでNPCは見ない
            for (ECHARACTER_NO eNo = ECHARACTER_NO.eNO_1; eNo < ECHARACTER_NO.eMAX; eNo++)
            {
                // CPUならスルー
                if (PlayerManager.IsCpuMode(eNo)) { continue; }
                // Only human slots get here; outside sudden death and local battle, and when the
                // profile entry's count of pushers is zero, finding any human whose stock is
                // exactly 1 makes the whole query fail before a single tile is looked at.
                Character hPlayer = PlayerManager.GetCharacter(eNo);
                if (hPlayer != null)
                {
                    // For stocks of 3, 1 and 2 across three humans, the second one stops the
                    // search and the method returns false; a null character slot is simply
                    // skipped.
                    int nHp = hPlayer.GetPlayerHpStock();
                    // 残機が一人でも1なら撃たない
                    if (nHp == 1) { return false; }
                }
            }
        }

        // メテオ発動中か？
        bool bIsMeteorState = IsMeteorState(nTilePosX, nTilePosZ);

        // 攻撃する方向
        int nvalue = 4;

        // nX and nZ hold neighbour offsets, not absolute tiles, and only the first four entries of
        // m_aIndex are tried (nvalue is 4), in the order the existing comment gives.
        int nX = 0, nZ = 0;
        // 左、右、上、下
        for (int i = 0; i < nvalue; i++)
        {
            nX = m_aXValue[0, m_aIndex[i]];
            nZ = m_aZValue[0, m_aIndex[i]];

            // targetPos serves only to derive the push direction, keepPos holds its normalized
            // form, and chara receives whoever IsLinePlayer finds on that line.
            var targetPos = GlobalParam.vZero;  // 指定した座標
            var keepPos = GlobalParam.vZero;    // 指定した座標
            Character chara = null;

            // Push reach comes from the NPC's own status, not from the profile entry nIndex.
            EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;

            // プレイヤーの攻撃力
            int nCubePushPower = m_cSelf.m_cStatus.GetCubePushPower();

            // 通常の箱の場合
            if (TileManager.ExistNormalCubeObject(nX + nTilePosX, nZ + nTilePosZ))
            {
                // 周辺の箱を取得する
                NormalCube cNmlCube = TileManager.GetNormalCube(nX + nTilePosX, nZ + nTilePosZ);
                // A cube is pushed only if it exists, is alive, is in its default state and is not
                // already moving.
                if (cNmlCube)
                {
                    // 箱がnullじゃないか、生きているか
                    // 箱が押されたフラグをOFFか
                    if (cNmlCube.m_bIsAliveFlag && cNmlCube.GetState() == NormalCube.ESTATE.eDEFAULT && !cNmlCube.m_cMoveAction.IsMove())
                    {
                        // ターゲットの座標がNULLじゃ無い場合
                        var tileObj = TileManager.GetTileObject(nTilePosX, nTilePosZ);
                        // tileObj is the NPC's own tile, not the cube's; outside meteor state its
                        // fall-tile type blocks every direction at once.
                        if (tileObj != null)
                        {
                            // 箱の押し出しのターゲット
                            // 箱が動いた先の座標

                            // メテオ発動中じゃない場合
                            if (!bIsMeteorState)
                            {
                                // メテオの隕石が落ちるところじゅねぇ
                                if (tileObj.GetTileType() != TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
                                {
                                    // nTilePosX + nX - nTilePosX reduces to nX, so targetPos is
                                    // just the offset; an offset of (1, 0) stays (1, 0, 0) after
                                    // normalizing, and GetDirection turns it into the push
                                    // direction handed to IsLinePlayer.
                                    targetPos.x = nTilePosX + nX - nTilePosX;
                                    targetPos.z = nTilePosZ + nZ - nTilePosZ;
                                    keepPos = targetPos.normalized;
                                    CharacterUtil.GetDirection(ref keepPos, ref eDirection);

                                    // 箱を押した先に敵キャラクターがいなかった場合
                                    if (!AI_Utility.IsLinePlayer(eDirection, nTilePosX, nTilePosZ, nCubePushPower, ref chara, AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE))
                                    {
                                        // Success moves the ref coordinates onto the cube, so the
                                        // caller gets the cube's tile; for example the NPC at (4,
                                        // 6) with offset (-1, 0) returns (3, 6).
                                        nTilePosX += nX;
                                        nTilePosZ += nZ;
                                        return true;
                                    }
                                    else
                                    {
                                        // 押し出す先に敵がいた場合
                                        if (m_cSelf.GetTeamID() != chara.GetTeamID())
                                        {
                                            // A character of another team in the push line still
                                            // counts as a target; a teammate there makes this
                                            // direction fail, and the loop tries the next offset.
                                            nTilePosX += nX;
                                            nTilePosZ += nZ;
                                            return true;
                                        }
                                    }
                                }
                            }
                            // メテオ発動中
                            else
                            {
                                // Same direction math as the normal branch, but during a meteor
                                // the fall-tile check on the NPC's own tile is skipped.
                                targetPos.x = nTilePosX + nX - nTilePosX;
                                targetPos.z = nTilePosZ + nZ - nTilePosZ;
                                keepPos = targetPos.normalized;
                                CharacterUtil.GetDirection(ref keepPos, ref eDirection);

                                // 箱を押した先に敵キャラクターがいなかった場合
                                if (!AI_Utility.IsLinePlayer(eDirection, nTilePosX, nTilePosZ, nCubePushPower, ref chara, AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE))
                                {
                                    nTilePosX += nX;
                                    nTilePosZ += nZ;
                                    return true;
                                }
                                else
                                {
                                    // 押し出す先に敵がいた場合
                                    if (m_cSelf.GetTeamID() != chara.GetTeamID())
                                    {
                                        nTilePosX += nX;
                                        nTilePosZ += nZ;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // No neighbour qualified, and the ref coordinates keep their incoming values.
        return false;
    }

    // プチアイテム取得範囲内にアイテムがあるかの確認
    public override bool IsPetit(ref int nX, ref int nZ)
    {
        // SetNextTileNum moves the ref coordinates one tile along m_cParam.m_eDirection, so the
        // caller's nX and nZ are changed even when the answer is false; a false return from it
        // ends the check at once.
        if (AI_Utility.SetNextTileNum(m_cParam.m_eDirection, ref nX, ref nZ))
        {
            Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;
            AI_Utility.SetSearchType(ref eSearch, nX, nZ, AstarManager.ESTATE.eNORMAL);

            // Only a normal or a metal cube directly ahead counts; any other object type or an
            // empty tile gives false.
            if (eSearch == Astar.ESAERCH_OBJECT.eNORMALCUBE || eSearch == Astar.ESAERCH_OBJECT.eMETALCUBE) { return true; }
        }
        return false;
    }

    // アイテム取得範囲内にアイテムがあるかの確認
    public override bool IsItem(ref int nX, ref int nZ)
    {
        int nCheckX = 0, nCheckZ = 0;
        // Meteor state is taken once at the search origin and decides, for all neighbours, whether
        // a fall tile may be a goal.
        bool bIsMeteor = IsMeteorState(nX, nZ);

        // Unlike IsAttack this walks every entry of m_aIndex, so its search radius follows the
        // length of the base index table.
        for (int i = 0; i < m_aIndex.Length; i++)
        {
            int t_nX = m_aXValue[0, m_aIndex[i]];         // Xの値
            int t_nZ = m_aZValue[0, m_aIndex[i]];         // Zの値

            // nCheckX/nCheckZ equal the sums used in the next condition; a tile qualifies only if
            // it has an item object and no normal cube sits on it.
            nCheckX = nX + t_nX;
            nCheckZ = nZ + t_nZ;

            // ミッション関係なくアイテムを見つけたら行くように変更
            if (TileManager.ExistItemStatusObject(nX + t_nX, nZ + t_nZ) && !TileManager.ExistNormalCubeObject(nCheckX, nCheckZ))
            {
                // お目当てのアイテムを発見したら次の行動はアイテムを取りに行く
                TileObject hTileObj = TileManager.GetTileObject(nCheckX, nCheckZ);
                // A missing tile object skips the neighbour and the search goes on to the next
                // one.
                if (hTileObj != null)
                {
                    // メテオが発動中じゃない場合
                    if (!bIsMeteor)
                    {
                        // メテオの隕石が落ちていないときだけギミックを取得する
                        if (hTileObj.GetTileType() != TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
                        {
                            // The first qualifying neighbour in m_aIndex order wins, and its
                            // absolute address replaces the ref coordinates.
                            nX = nCheckX;
                            nZ = nCheckZ;
                            return true;
                        }
                    }
                    // メテオ発動中
                    else
                    {
                        nX = nCheckX;
                        nZ = nCheckZ;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // 中身がある箱が見つかるかの確認
    public override bool IsCube(ref int nX, ref int nZ)
    {
        // Finds a live idle cube among the neighbours that has a plain tile beside it to stand on,
        // and returns the cube's address, not the standing tile; SetCubeMoveParam later works out
        // that tile again in the same order.
        int t_nX = 0;   // 近くにある箱配置のX座標
        int t_nZ = 0;   // 近くにある箱配置のY座標

        for (int i = 0; i < m_aIndex.Length; i++)
        {
            // 近くにある箱のアドレスを取得
            t_nX = m_aXValue[0, m_aIndex[i]] + nX;
            t_nZ = m_aZValue[0, m_aIndex[i]] + nZ;

            // 近くに箱があったら
            if (TileManager.ExistNormalCubeObject(t_nX, t_nZ))
            {
                NormalCube cNmlCube = TileManager.GetNormalCube(t_nX, t_nZ);

                // 生きていて待機中の箱だった場合
                if (cNmlCube && cNmlCube.IsAlive() && cNmlCube.GetState() == NormalCube.ESTATE.eDEFAULT)
                {
                    // Clears the first four temporary direction slots shared with the other
                    // queries.
                    for (int j = 0; j < 4; j++)
                    {
                        m_aTempDirections[j] = EMOVE_DIRECTION.eNONE;
                    }

                    // The NPC's world position is compared with the cube's grid address as a world
                    // point, so the direction comes from where the NPC really stands rather than
                    // from m_cAddress.
                    Vector3 vOwnPos = m_cSelf.GetSelfTrans().localPosition;
                    Vector3 vGoalPos = GlobalParam.vZero;
                    vGoalPos.x = t_nX;
                    vGoalPos.z = t_nZ;

                    // キャラクターから箱への方向を求める
                    Vector3 vDir = (vGoalPos - vOwnPos).normalized;

                    EMOVE_DIRECTION eDir_X = EMOVE_DIRECTION.eNONE, eDir_Z = EMOVE_DIRECTION.eNONE;
                    Vector3 vMove_X = GlobalParam.vZero, vMove_Z = GlobalParam.vZero;

                    // 箱からキャラクターへの方向を求める
                    CharacterUtil.GetDirection_ToHorizontal(ref eDir_X, vDir.x);
                    CharacterUtil.GetDirection_ToVertical(ref eDir_Z, vDir.z);

                    // vDir points from the NPC to the cube; GetPair reverses each axis direction
                    // so the step vectors point from the cube back toward the NPC's side.
                    eDir_X = BattleUtility.GetPair(eDir_X);
                    eDir_Z = BattleUtility.GetPair(eDir_Z);

                    BattleUtility.GetDirectionVector(ref vMove_X, eDir_X);
                    BattleUtility.GetDirectionVector(ref vMove_Z, eDir_Z);

                    // Example: NPC at x = 2 and cube at t_nX = 5 in the same row; if the reversed
                    // horizontal vector is (-1, 0, 0), t_X is 4, the tile between them next to the
                    // cube.
                    int t_X = t_nX + (int)vMove_X.x;
                    int t_Z = t_nZ + (int)vMove_Z.z;

                    // 求めた方向に何もないか判定
                    Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;
                    // The first two checks use the near side, first along X at the cube's row,
                    // then along Z at the cube's column; only a plain eTILE result counts, so
                    // items, panels or characters make a side unusable.
                    AI_Utility.SetSearchType(ref eSearch, t_X, t_nZ, AstarManager.ESTATE.eNORMAL);

                    if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
                    {
                        nX = t_nX;
                        nZ = t_nZ;
                        return true;
                    }

                    AI_Utility.SetSearchType(ref eSearch, t_nX, t_Z, AstarManager.ESTATE.eNORMAL);

                    if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
                    {
                        nX = t_nX;
                        nZ = t_nZ;
                        return true;
                    }

                    // もう一個分方向取得
                    eDir_X = BattleUtility.GetPair(eDir_X);
                    // Reversing again yields the far side of the cube, which is checked in the
                    // same X-then-Z order as a last resort.
                    eDir_Z = BattleUtility.GetPair(eDir_Z);

                    BattleUtility.GetDirectionVector(ref vMove_X, eDir_X);
                    BattleUtility.GetDirectionVector(ref vMove_Z, eDir_Z);

                    t_X = t_nX + (int)vMove_X.x;
                    t_Z = t_nZ + (int)vMove_Z.z;

                    AI_Utility.SetSearchType(ref eSearch, t_X, t_nZ, AstarManager.ESTATE.eNORMAL);

                    if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
                    {
                        nX = t_nX;
                        nZ = t_nZ;
                        return true;
                    }

                    AI_Utility.SetSearchType(ref eSearch, t_nX, t_Z, AstarManager.ESTATE.eNORMAL);

                    if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
                    {
                        nX = t_nX;
                        nZ = t_nZ;
                        return true;
                    }
                }
            }
        }
        // No live idle cube with a free side was found, and the ref coordinates are unchanged.
        return false;
    }

    // 近くにショップがあるかの確認
    public override bool IsShop(ref int nX, ref int nZ)
    {
        int nCheckX = 0, nCheckZ = 0;
        // The meteor state is read at the origin before the ref coordinates are overwritten.
        bool bIsMeteor = IsMeteorState(nX, nZ);

        for (int i = 0; i < m_aIndex.Length; i++)
        {
            int t_nX = m_aXValue[0, m_aIndex[i]];         // Xの値
            int t_nZ = m_aZValue[0, m_aIndex[i]];         // Zの値

            nCheckX = nX + t_nX;
            nCheckZ = nZ + t_nZ;

            // ミッション関係なくショップを見つけた時の処理に変更
            if (TileManager.ExistItemShopObject(nX + t_nX, nZ + t_nZ))
            {
                // The first neighbour holding a shop decides the result: later shops are never
                // looked at if this one fails.
                ItemShop hShopObj = TileManager.GetItemShop(nX + t_nX, nZ + t_nZ);

                // ショップ自体がnullなら処理しない(基本ないと思う)
                if (hShopObj == null)
                {
                    // A missing shop object ends the whole query with false rather than moving on
                    // to another neighbour.
                    return false;
                }

                // 現在のショップの値段を取ってくる
                int nPrice = hShopObj.GetCurrentPoint();

                // 生成に必要なpoint <= 所持point
                if (nPrice > m_cSelf.m_cStatus.GetAllJunkPoint())
                {
                    // Affordability: price 30 with 25 points held returns false, while price 25
                    // with 25 points passes, since only a price strictly greater than the points
                    // blocks.
                    return false;
                }

                // お目当てのギミックを発見したら次の行動はギミックを取りに行く
                TileObject hTileObj = TileManager.GetTileObject(nCheckX, nCheckZ);
                // Outside meteor state the shop tile must not be a fall tile; during a meteor the
                // shop is accepted whatever its tile type.
                if (!bIsMeteor)
                {
                    // メテオの隕石が落ちていないときだけギミックを取得する
                    if (hTileObj.GetTileType() != TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
                    {
                        nX = nCheckX;
                        nZ = nCheckZ;
                        return true;
                    }
                }
                // メテオ発動中
                else
                {
                    nX = nCheckX;
                    nZ = nCheckZ;
                    return true;
                }
            }
        }
        return false;
    }

    // レアギミックがあるかの確認
    public override bool IsRareJunk(ref int nX, ref int nZ)
    {
        int nCheckX = 0, nCheckZ = 0;
        // Meteor state and the rare list are both fetched once, before the neighbour scan starts.
        bool bIsMeteor = IsMeteorState(nX, nZ);

        // ギミック情報をコピーしたリスト
        List<JunkObject> cRareList = JunkManager.GetRareJunk();
        // For each neighbour in m_aIndex order, every rare object is tested for that address, so
        // work grows with neighbours times rare objects, and neighbour order sets the preference.
        for (int i = 0; i < m_aIndex.Length; i++)
        {
            int t_nX = m_aXValue[0, m_aIndex[i]];         // Xの値
            int t_nZ = m_aZValue[0, m_aIndex[i]];         // Zの値

            nCheckX = nX + t_nX;
            nCheckZ = nZ + t_nZ;

            for (int j = 0; j < cRareList.Count; j++)
            {
                // お目当てのアイテムを発見したら次の行動はアイテムを取りに行く
                if (cRareList[j].IsMatchAddress(nCheckX, nCheckZ))
                {
                    // A matching rare object on a missing tile object is skipped, and the scan
                    // continues with the next rare entry.
                    TileObject hTileObj = TileManager.GetTileObject(nCheckX, nCheckZ);
                    if (hTileObj != null)
                    {
                        // メテオが発動中じゃない場合
                        if (!bIsMeteor)
                        {
                            // メテオの隕石が落ちていないときだけギミックを取得する
                            if (hTileObj.GetTileType() != TileObject.ETILE_TYPE.eMETEORJUNK_FALL)
                            {
                                // The first match that passes the meteor rule ends both loops and
                                // returns its address.
                                nX = nCheckX;
                                nZ = nCheckZ;
                                return true;
                            }
                        }
                        // メテオ発動中
                        else
                        {
                            nX = nCheckX;
                            nZ = nCheckZ;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    // 近くにプレイヤーがいるかの確認(攻撃)
    public override bool IsPlayerAttack(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDirection, int nIndex)
    {
        // 所持ポイント取得
        int nPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
        // 箱の生成ポイント <= 所持ポイント
        if (nPoint < m_cSelf.GetCreateCubePoint()) { return false; }

        // 自分の攻撃力を-押し出した箱の数
        int nValue = m_cSelf.m_cStatus.GetCubePushPower() - GetPushCount(nIndex);

        // The UUID is read but the result depends only on points, reach, direction filter and
        // mode.
        int nUuid = m_cSelf.m_nUuID;

        // eMyDirPair is the reverse of the NPC's facing, the only direction the three-way profile
        // removes.
        EMOVE_DIRECTION eMyDirPair = BattleUtility.GetPair(m_cSelf.m_eDirection);

        // Every direction is written at its own enum index, so m_aTempDirections must have a slot
        // for each value from eMIN up to eMAX.
        for (EMOVE_DIRECTION eLoop = EMOVE_DIRECTION.eMIN; eLoop < EMOVE_DIRECTION.eMAX; ++eLoop)
        {
            m_aTempDirections[(int)eLoop] = eLoop;
        }

        // 攻撃方向の絞り込み
        switch (GetHow_Way(nIndex))
        {
            // With the three-way profile, attacking backwards is dropped; the four-way profile, or
            // any other value, keeps all directions.
            case (int)EHOW_WAY.eTHREE_WAY:
                // 左右対称の方向を削る(攻撃しない)
                for (int i = 0; i < m_aTempDirections.Length; i++)
                {
                    if (m_aTempDirections[i] == eMyDirPair)
                    {
                        m_aTempDirections[i] = EMOVE_DIRECTION.eNONE;
                    }
                }
                break;
            case (int)EHOW_WAY.eFOUR_WAY:
                // 方向を削らない
                break;
        }

        // The creation-point gate above means an NPC that cannot afford a cube never attacks; the
        // reach handed to IsLinePlayer is push power minus the profile's push count, e.g. 5 - 2 =
        // 3 tiles.
        Character hTempChara = null;
        // 方向
        for (int i = 0; i < m_aTempDirections.Length; i++)
        {
            // Directions are tried in enum order; the first one with an enemy in reach that also
            // passes the mode rule wins.
            if (m_aTempDirections[i] != EMOVE_DIRECTION.eNONE)
            {
                // その方向にキャラクターは存在して、なおかつキャラクターが箱を押し出せるか
                if (AI_Utility.IsLinePlayer(m_aTempDirections[i], nX, nZ, nValue, ref hTempChara, AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL))
                {
                    // Teammates in line are ignored, and the next direction is tried.
                    if (hTempChara.GetTeamID() != m_cSelf.GetTeamID())
                    {
                        switch (BattleManager.GetBattleMode())
                        {
                            // In survival, sudden death makes any enemy in line a target;
                            // otherwise the enemy's stock must be below the profile threshold, so
                            // with a threshold of 3 an enemy at 2 is attacked and one at 3 is not.
                            case EBATTLE_MODE.eSURVIVAL:
                                // 自分が最後のプレイヤーの場合、無条件で残機数を減らしに行く
                                // 残機を減らす処理が来る
                                if (BattleManager.IsSuddenDeath()) {
                                    eDirection = m_aTempDirections[i];
                                    return true;
                                }

                                // 攻撃できるプレイヤー
                                if (hTempChara.GetPlayerHpStock() < GetPlayerAttack_HpStock(nIndex))
                                {
                                    eDirection = m_aTempDirections[i];
                                    return true;
                                }
                                break;
                            // In the point and junk-steal modes, an enemy is chased only when it
                            // holds at least the profile's kill points.
                            case EBATTLE_MODE.ePOINT:
                            case EBATTLE_MODE.eJUNK_STEAL:
                                // 追いかけるプレイヤー
                                if (hTempChara.m_cStatus.GetAllJunkPoint() >= GetKillPoint(nIndex))
                                {
                                    eDirection = m_aTempDirections[i];
                                    return true;
                                }
                                break;
                            // In boss mode any enemy in line is attacked; battle modes with no
                            // case here never attack.
                            case EBATTLE_MODE.eBOSS:
                                // ボスバトルで攻撃することがあるなら直線上にいれば攻撃
                                eDirection = m_aTempDirections[i];
                                return true;
                        }
                    }
                }
            }
        }
        // Only eDirection is set on success; nX and nZ are read as the origin and never written.
        return false;
    }

    // 自陣地内から箱を盗んでいいかの確認
    public override bool IsSendPoint_FromAllyArea(ref int nX, ref int nZ, int nIndex)
    {
        // The point threshold is inclusive: points equal to the profile value are enough.
        int nPoint = m_cSelf.m_cStatus.GetAllJunkPoint();

        // 所持ポイントが一定以上なら
        if (nPoint >= GetSendPoint_FromAllyArea(nIndex))
        {
            Territory hTory = TileManager.GetTerritory((int)m_cSelf.GetTeamID());
            if (hTory != null)
            {
                FieldAddress[] hField = null;
                // GetFieldAddress fills the array through a ref; the FieldAddress y member is used
                // as the Z coordinate throughout.
                hTory.GetFieldAddress(ref hField);

                // 配列の個数分ループさせる
                for (int i = 0; i < hField.Length; i++)
                {
                    // 箱が存在してるところは除外する
                    if (TileManager.ExistNormalCubeObject(hField[i].x, hField[i].y)) { continue; }
                    // キャラクターがいるところは除外する
                    if (CharacterUtil.ExistCharacter(hField[i].x, hField[i].y)) { continue; }

                    // The refs are written before the path check, so after a false result they may
                    // hold the last candidate tried; callers must rely on the return value.
                    nX = hField[i].x;
                    nZ = hField[i].y;

                    // IsSuccessGoal reports whether a path from the NPC's current address to this
                    // tile exists under normal rules; the first empty, reachable tile in array
                    // order wins.
                    bool bIsSuccess = false;
                    AI_Utility.IsSuccessGoal(ref bIsSuccess,
                                             nX,
                                             nZ,
                                             AstarManager.ESTATE.eNORMAL,
                                             ref m_cSelf.m_cAddress);

                    // キャラの行けるところだった場合return
                    if (bIsSuccess)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // 相手の陣地内から箱を盗んでいいかの確認(相手の陣地から盗む)
    public override bool IsStealEnemyPoint(ref int nX, ref int nZ, int nIndex)
    {
        // The enemy territory is looked up from this NPC's team ID, mirroring the own-territory
        // lookup in the previous query.
        Territory hEnemyTory = TileManager.GetEnemyTerritory((int)m_cSelf.GetTeamID());
        if (hEnemyTory != null)
        {
            // This threshold is strict, unlike the inclusive one for the ally area: with a
            // threshold of 10, a territory holding exactly 10 points is not raided.
            if (hEnemyTory.GetPoint() > GetStealPoint_FromEnemyArea(nIndex))
            {
                FieldAddress[] hField = null;
                hEnemyTory.GetFieldAddress(ref hField);

                // 配列の個数分ループさせる
                for (int i = 0; i < hField.Length; i++)
                {
                    // 箱が存在してるところは除外する
                    if (TileManager.ExistNormalCubeObject(hField[i].x, hField[i].y)) { continue; }
                    // キャラクターがいるところは除外する
                    if (CharacterUtil.ExistCharacter(hField[i].x, hField[i].y)) { continue; }

                    // As in the ally-area query, the refs may be overwritten by a tile that then
                    // proves unreachable.
                    nX = hField[i].x;
                    nZ = hField[i].y;

                    bool bIsSuccess = false;
                    AI_Utility.IsSuccessGoal(ref bIsSuccess,
                                             nX,
                                             nZ,
                                             AstarManager.ESTATE.eNORMAL,
                                             ref m_cSelf.m_cAddress);

                    // キャラの行けるところだった場合return
                    if (bIsSuccess)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // 相手の陣地内から箱を数量の確認(自分の陣地に入っている)
    public override bool IsAllyArea_StealPoint(ref int nX, ref int nZ, int nIndex)
    {
        // Despite the variable name, this is the NPC's own territory, the one an enemy is stealing
        // from.
        Territory hEnemyTory = TileManager.GetTerritory((int)m_cSelf.GetTeamID());
        if (hEnemyTory != null)
        {
            // 自分の陣地が一定以上そして自分の陣地にエネミーが入ってきていた場合
            if (GetDefenceAllyAreaPoint(nIndex) < hEnemyTory.GetPoint() && hEnemyTory.IsEnemyStealPoint())
            {
                FieldAddress[] hField = null;
                hEnemyTory.GetFieldAddress(ref hField);

                // 配列の個数分ループさせる
                for (int i = 0; i < hField.Length; i++)
                {
                    // 箱が存在してるところは除外する
                    if (TileManager.ExistNormalCubeObject(hField[i].x, hField[i].y)) { continue; }
                    // キャラクターがいるところは除外する
                    if (CharacterUtil.ExistCharacter(hField[i].x, hField[i].y)) { continue; }

                    // No path check is made here: the first tile with no cube and no character is
                    // returned at once.
                    nX = hField[i].x;
                    nZ = hField[i].y;

                    // 空いているところだった場合return
                    return true;
                }
            }
        }
        return false;
    }

    // プレイヤーがいるかの確認(移動)
    public override bool IsPlayerMove(ref int nX, ref int nZ, int nIndex)
    {
        // プレイヤーの情報
        PlayerManager.PlayerCharacterData[] Character = PlayerManager.GetCharacters();
        // Collects enemies worth chasing, then picks the cheapest one by CalcCost from the NPC's
        // address.
        List<Character> useCharacter = new List<Character>();
        EBATTLE_MODE temp = BattleManager.GetBattleMode();

        // Null entries, dead characters and everyone on the NPC's own team, including itself, are
        // skipped.
        for (int i = 0; i < Character.Length; i++)
        {
            if (Character[i].m_bNullCharacter) { continue; }
            if (!Character[i].m_bIsAlive) { continue; }
            Character hChara = Character[i].m_cCharacter;
            if (hChara.GetTeamID() != m_cSelf.GetTeamID())
            {
                switch (temp)
                {
                    // Survival takes enemies whose stock is below the threshold; point and
                    // junk-steal take those at or above a point threshold; other modes add nobody,
                    // so the query ends with false.
                    case EBATTLE_MODE.eSURVIVAL:
                        if (hChara.GetPlayerHpStock() < GetPlayerMoveHpStock(nIndex))
                        {
                            useCharacter.Add(hChara);
                        }
                        break;
                    case EBATTLE_MODE.ePOINT:
                    case EBATTLE_MODE.eJUNK_STEAL:
                        if (hChara.m_cStatus.GetAllJunkPoint() >= GetPlayerMovePoint(nIndex))
                        {
                            useCharacter.Add(hChara);
                        }
                        break;
                }
            }
        }

        if (useCharacter.Count == 0) { return false; }
        // 999 acts as an upper bound: if every cost were 999 or more, index 0 would be chosen; on
        // equal costs the earlier candidate is kept.
        int nMinToValue = 999;
        int OutIndex = 0;
        int nToValue;

        for (int i = 0; i < useCharacter.Count; i++)
        {
            // 移動コスト計算
            nToValue = AI_Utility.CalcCost(ref m_cSelf.m_cAddress, ref useCharacter[i].m_cAddress);
            // 最小コスト判定
            if (nToValue < nMinToValue)
            {
                // Example: costs 7, 4 and 4 select index 1.
                nMinToValue = nToValue;
                OutIndex = i;
            }
        }

        // ターゲットを設定
        m_cParam.m_cTargetChara = useCharacter[OutIndex];

        // アドレス取得
        nX = useCharacter[OutIndex].m_cAddress.x;
        // Side effect: m_cParam.m_cTargetChara is set before the address is returned.
        nZ = useCharacter[OutIndex].m_cAddress.y;

        // 取得できている場合
        return true;
    }

    // プレイヤーから逃げられるかの確認(移動)
    public override bool IsEscape(ref int nX, ref int nZ)
    {
        // サドンデス中は処理しない
        if (BattleManager.IsSuddenDeath()) { return false; }

        // チュートリアル中も処理しない
        if (TutorialManager.IsPlaying()) { return false; }

        // 追ってくるキャラクターを見つけ出して方向を決める
        EMOVE_DIRECTION eVertival = EMOVE_DIRECTION.eNONE, eHorizontal = EMOVE_DIRECTION.eNONE;

        // The NPC's grid address anchors both the view box and the fallback step search.
        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfZ = m_cSelf.m_cAddress.y;

        Character hPlayer = null;
        PlayerManager.PlayerCharacterData[] hCharacter = PlayerManager.GetCharacters();
        // The nearest other living character by CalcCost is chosen whatever its team; entries are
        // excluded by player number only. Index 0 is the default when no entry qualifies.
        int nUseIndex = 0, nUseMinCost = 999;
        for (int i = 0; i < hCharacter.Length; i++)
        {
            if (hCharacter[i].m_bNullCharacter) { continue; }
            if (!hCharacter[i].m_bIsAlive) { continue; }
            if (hCharacter[i].m_ePlayerNo == m_cSelf.m_ePlayerNo) { continue; }
            hPlayer = hCharacter[i].m_cCharacter;

            int nCost = AI_Utility.CalcCost(ref m_cSelf.m_cAddress, ref hPlayer.m_cAddress);
            if (nUseMinCost > nCost)
            {
                nUseIndex = i;
                nUseMinCost = nCost;
            }
        }

        hPlayer = hCharacter[nUseIndex].m_cCharacter;

        Vector3 vPlayerPos = hPlayer.GetSelfTrans().localPosition;
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;

        // vAxis points from the NPC toward that character; GetPair on both axis directions then
        // turns it into the direction to flee.
        Vector3 vAxis = (vPlayerPos - vSelfPos).normalized;

        CharacterUtil.GetDirection_ToHorizontal(ref eHorizontal, vAxis.x);
        CharacterUtil.GetDirection_ToVertical(ref eVertival, vAxis.z);

        eHorizontal = BattleUtility.GetPair(eHorizontal);
        eVertival = BattleUtility.GetPair(eVertival);

        Vector3 vMove_X = GlobalParam.vZero, vMove_Z = GlobalParam.vZero;

        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;

        // Flight tiles are classified and tested with eIGNORE_NORMAL_TILE throughout this method.
        AstarManager.ESTATE eState = AstarManager.ESTATE.eIGNORE_NORMAL_TILE;

        // プレイヤーが自分の視界に入っているか(xとzの値で判定)
        int nCheckValue = 3;
        // The view box spans -3..3 on each axis, 49 tiles: with the NPC at (5, 5), a character at
        // (8, 2) is seen and one at (9, 5) is not, so the query returns false.
        bool bHitPlayer = false;
        for (int x = -nCheckValue; x < nCheckValue + 1; x++)
        {
            for (int z = -nCheckValue; z < nCheckValue + 1; z++)
            {
                int nX_Index = nSelfX + x;
                int nZ_Index = nSelfZ + z;
                if (hPlayer.m_cAddress.x == nX_Index && hPlayer.m_cAddress.y == nZ_Index)
                {
                    bHitPlayer = true;
                }
            }
        }

        if (!bHitPlayer)
        {
            return false;
        }

        // Each reversed vertical/horizontal pair selects one 3 by 3 quadrant that leaves out the
        // NPC's own row and column, scanned from the farthest offset (3) inward to 1.
        if (eVertival == EMOVE_DIRECTION.eTOP && eHorizontal == EMOVE_DIRECTION.eMIN)
        {
            // Example for this quadrant with the NPC at (5, 5): (8, 8), (8, 7), (8, 6), (7, 8) and
            // so on; the first tile IsMoveType accepts is returned.
            for (int x = nCheckValue; x > 0; x--)
            {
                for (int z = nCheckValue; z > 0; z--)
                {
                    int t_X = nSelfX + x;
                    int t_Z = nSelfZ + z;

                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, eState);
                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                    {
                        nX = t_X;
                        nZ = t_Z;
                        return true;
                    }
                }
            }
        }
        else if (eVertival == EMOVE_DIRECTION.eTOP && eHorizontal == EMOVE_DIRECTION.eLEFT)
        {
            for (int x = -nCheckValue; x < 0; x++)
            {
                for (int z = nCheckValue; z > 0; z--)
                {
                    int t_X = nSelfX + x;
                    int t_Z = nSelfZ + z;

                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, eState);
                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                    {
                        nX = t_X;
                        nZ = t_Z;
                        return true;
                    }
                }
            }
        }
        else if (eVertival == EMOVE_DIRECTION.eBOTTOM && eHorizontal == EMOVE_DIRECTION.eMIN)
        {
            for (int x = nCheckValue; x > 0; x--)
            {
                for (int z = -nCheckValue; z < 0; z++)
                {
                    int t_X = nSelfX + x;
                    int t_Z = nSelfZ + z;

                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, eState);
                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                    {
                        nX = t_X;
                        nZ = t_Z;
                        return true;
                    }
                }
            }
        }
        else if (eVertival == EMOVE_DIRECTION.eBOTTOM && eHorizontal == EMOVE_DIRECTION.eLEFT)
        {
            for (int x = -nCheckValue; x < 0; x++)
            {
                for (int z = -nCheckValue; z < 0; z++)
                {
                    int t_X = nSelfX + x;
                    int t_Z = nSelfZ + z;

                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, eState);
                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                    {
                        nX = t_X;
                        nZ = t_Z;
                        return true;
                    }
                }
            }
        }

        // Reached when no quadrant tile was free or the direction pair matched none of the four
        // cases; every direction is then tried in enum order as a one-step move.
        List<EMOVE_DIRECTION> lstData = new List<EMOVE_DIRECTION>();
        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
        {
            lstData.Add(loop);
        }

        for (int i = 0; i < lstData.Count; i++)
        {
            int index_X = 0, index_Z = 0;
            // GetMoveTileNum returns the NPC's own tile when that direction is blocked, which the
            // difference test below treats as unusable.
            AI_Utility.GetMoveTileNum(lstData[i], ref index_X, ref index_Z, nSelfX, nSelfZ, eState);

            // エスケープ先が同じ位置だった場合は
            if (index_X - nSelfX == 0 && index_Z - nSelfZ == 0)
            {
                // 次の方向を調べる
                continue;
            }
            // そうじゃなかったらアドレス入れます
            else
            {
                nX = index_X;
                nZ = index_Z;
                return true;
            }
        }

        // No direction gave a new tile, so escape is not possible.
        return false;
    }

    // ギミックが近くにあるかの確認(移動)
    public override bool IsAroundGimmickPanel(ref int nX, ref int nZ)
    {
        // The incoming refs serve only as the centre and are never written back.
        int nSelfAddressX = nX;
        int nSelfAddressZ = nZ;

        bool bIsMove = true;

        int nCheckX = 0, nCheckZ = 0;

        // Any of the first four neighbours that is movable under normal rules makes the answer
        // false; true means all four are closed.
        for (int i = 0; i < 4; i++)
        {
            nCheckX = m_aXValue[0, m_aIndex[i]] + nSelfAddressX;
            nCheckZ = m_aZValue[0, m_aIndex[i]] + nSelfAddressZ;

            Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;
            AI_Utility.SetSearchType(ref eSearch, nCheckX, nCheckZ, AstarManager.ESTATE.eNORMAL);
            if (AI_Utility.IsMoveType(ref eSearch, AstarManager.ESTATE.eNORMAL))
            {
                bIsMove = false;
            }
        }
        if (!bIsMove)
        {
            return false;
        }

        return true;
    }

    // 目の前の箱とその先に今いるマスにいるかの確認(移動)
    public override bool IsArrowCubeMove(ref int nX, ref int nZ)
    {
        // For each neighbouring arrow, follows the chain of arrows it leads to, then walks tile by
        // tile along each arrow's direction until a stopper; a normal cube as stopper is the goal.
        // The points must cover one cube per gimmick panel passed, and the returned tile is a
        // reachable neighbour of the chain's first arrow.
        int nCheckX = 0, nCheckZ = 0;

        // 一時的に格納するようのリスト
        List<Item_Arrow> lstTempArrowList = new List<Item_Arrow>();

        Item_Arrow hArrow = null;
        FieldAddress hTempFadd = new FieldAddress();
        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;

        // 確認したギミックの個数
        int temp_NmlCount = 0;

        // ギミックのチェック
        for
        (
            // 見る周辺ギミックの開始位置(ここでは現在地)
            int roop_start = 0;
            // ↑が～のときループ(指定した配列のインデックスが格納されている配列の要素数未満)
            roop_start < m_aIndex.Length;
            // 1ループが終わると１足す(配列のインデックスに格納されている要素数文数える)
            roop_start++
        )
        {
            nCheckX = m_aXValue[0, m_aIndex[roop_start]] + nX;
            nCheckZ = m_aZValue[0, m_aIndex[roop_start]] + nZ;

            // Only a neighbour holding an arrow panel starts a chain; others are skipped.
            hArrow = TileManager.GetArrowPanelObject(nCheckX, nCheckZ);

            // 矢印が存在したとき
            if (hArrow != null)
            {
                // カーソルが矢印を格納する
                lstTempArrowList.Add(hArrow);

                // Declared outside the loop so the link count can be tested after it ends.
                int nCountLoop = 0;

                // 無限ループ防止用
                // ↑のための最大発見ギミック数
                for (; nCountLoop < MAX_LOOP_COUNT; nCountLoop++)
                {
                    // 現在の矢印が指す方向
                    EMOVE_DIRECTION eMovePair = hArrow.m_eDirection;

                    // ギミックのアドレスを取得
                    hArrow.GetFieldAddress(ref hTempFadd);
                    // Each link starts from the current arrow's own tile; IsLineArrow looks up to
                    // 12 tiles along its direction and replaces hArrow by ref with the next arrow
                    // found.
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 目の前またギミックがあった場合
                    if (AI_Utility.IsLineArrow(eMovePair,
                                             nCheckX,
                                             nCheckZ,
                                             12,
                                             ref hArrow,
                                             AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL))
                    {
                        // リストに格納(上の処理続行する)
                        lstTempArrowList.Add(hArrow);
                    }
                    // そうじゃなかったらループから抜ける
                    else
                    {
                        break;
                    }
                }
                // カーソルの無限ループ防止
                if (nCountLoop >= MAX_LOOP_COUNT)
                {
                    // A chain that reaches 100 links without ending abandons the entire query, not
                    // just this neighbour.
                    return false;
                }

                // 色矢印の中身が取ってあるとこまで行ったかどうかの確認
                for (int i = 0; i < lstTempArrowList.Count; i++)
                {
                    // bEndFlag records, per arrow, whether its walk reached a normal cube.
                    bool bEndFlag = false;

                    // 矢印の向いている方向を取ってくる
                    EMOVE_DIRECTION eMovePair = lstTempArrowList[i].m_eDirection;
                    // ギミックのアドレスを取得
                    lstTempArrowList[i].GetFieldAddress(ref hTempFadd);
                    // The walk starts from the arrow's tile and the first step is taken before any
                    // classification.
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 矢印の処理
                    for (int roop_count = 0; roop_count < MAX_LOOP_COUNT; roop_count++)
                    {
                        bool nGimmickType = false;

                        // 次のタイルがNULL判定(行き過ぎ)になったらループから抜ける
                        if (!AI_Utility.SetNextTileNum(eMovePair, ref nCheckX, ref nCheckZ))
                        {
                            // A failed step flags a stop, but this step's tile is still
                            // classified, so a cube there still counts.
                            nGimmickType = true;
                        }

                        AI_Utility.SetSearchType(ref eSearch, nCheckX, nCheckZ, AstarManager.ESTATE.eNORMAL);

                        // A normal cube ends the walk as a success; arrow, teleport, metal cube
                        // and eNOT_OBJECT end it without one; gimmick panels are counted and
                        // walked over, and any other kind, plain tile included, is walked over.
                        switch (eSearch)
                        {
                            case (Astar.ESAERCH_OBJECT.eNORMALCUBE):
                                nGimmickType = true;
                                bEndFlag = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eGIMMICK_PANEL):
                                // The count is not reset between arrows of one chain, so panels
                                // found by earlier walks add to the cost checked for later ones.
                                temp_NmlCount++;
                                break;
                            case (Astar.ESAERCH_OBJECT.eARROW_PANEL):
                                // 次のタイルが矢印だった場合
                                nGimmickType = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eTELEPORT_PANEL):
                                nGimmickType = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eMETALCUBE):
                                nGimmickType = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eNOT_OBJECT):
                                nGimmickType = true;
                                break;
                        }

                        // ギミックがあったらここで止める
                        if (nGimmickType)
                        {
                            break;
                        }
                    }


                    // ループから抜けて取ってる
                    if (bEndFlag)
                    {
                        // ギミック集める中にギミックに出会っていたら
                        if (temp_NmlCount != 0)
                        {
                            // 所持ポイント取得
                            int nAllPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
                            // Example: 3 panels passed with a cube cost of 10 need 30 points;
                            // holding 25 skips to the next arrow in the chain.
                            int nValue = m_cSelf.GetCreateCubePoint() * temp_NmlCount;
                            // 箱の生成ポイント <= 所持ポイント
                            if (nAllPoint < nValue) { continue; }
                        }

                        // ギミック回収のポイント追加 6/27
                        // 使えなかったら勘弁してくだされ 

                        lstTempArrowList[0].GetFieldAddress(ref hTempFadd);
                        // The approach tile is taken beside the chain's first arrow, whichever
                        // arrow's walk succeeded.
                        nCheckX = hTempFadd.x;
                        nCheckZ = hTempFadd.y;

                        List<Vector2> GoalList = new List<Vector2>();

                        // Every direction except the first arrow's own is tried; GetlistGoalPos
                        // fills GoalList with a path from the NPC and reports success, and only
                        // paths shorter than 15 entries are accepted.
                        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
                        {
                            if (loop == lstTempArrowList[0].m_eDirection)
                            {
                                continue;
                            }

                            int nX_Index = nCheckX, nZ_Index = nCheckZ;
                            AI_Utility.SetNextTileNum(loop, ref nX_Index, ref nZ_Index);
                            if (AI_Utility.GetlistGoalPos(ref GoalList,
                                                          nX_Index,
                                                          nZ_Index,
                                                          AstarManager.ESTATE.eNORMAL,
                                                          ref m_cSelf.m_cAddress))
                            {
                                if (GoalList.Count < 15)
                                {
                                    nX = nX_Index;
                                    nZ = nZ_Index;
                                    // The cache is replaced only here, on success, by this call's
                                    // local list; SetArrowCubeMoveParam hands that list and the
                                    // count to m_cParam.
                                    m_lstTempArrow = lstTempArrowList;
                                    m_nGimmickCount = temp_NmlCount;
                                    return true;
                                }
                            }
                        }
                    }
                    // 「最後の矢印」がブレイク
                    else if (i == lstTempArrowList.Count - 1)
                    {
                        // When the last arrow of a chain fails, the count and list are cleared,
                        // which also ends this loop since Count drops to 0, so the next neighbour
                        // starts fresh.
                        temp_NmlCount = 0;
                        lstTempArrowList.Clear();
                    }
                }
            }
        }
        // No chain reached an affordable cube with a nearby reachable approach tile.
        return false;
    }

    // 目の前の矢印とその先に今いるマスにプレイヤーがいるかの確認(移動)
    public override bool IsArrowPlayerAttack(ref int nX, ref int nZ)
    {
        // Same chain walk as IsArrowCubeMove, except that the goal is a live, non-invincible
        // character on the line, normal cubes now stop the walk, and the character found must be
        // on another team.
        int nCheckX = 0, nCheckZ = 0;

        // 一時的に格納するようのリスト
        List<Item_Arrow> lstTempArrowList = new List<Item_Arrow>();

        Item_Arrow hArrow = null;
        FieldAddress hTempFadd = new FieldAddress();
        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;

        // 確認したギミックの個数
        int temp_NmlCount = 0;

        // ギミックのチェック
        for
        (
            // 見る周辺ギミックの開始位置(ここでは現在地)
            int roop_start = 0;
            // ↑が～のときループ(指定した配列のインデックスが格納されている配列の要素数未満)
            roop_start < m_aIndex.Length;
            // 1ループが終わると１足す(配列のインデックスに格納されている要素数文数える)
            roop_start++
        )
        {
            nCheckX = m_aXValue[0, m_aIndex[roop_start]] + nX;
            nCheckZ = m_aZValue[0, m_aIndex[roop_start]] + nZ;

            hArrow = TileManager.GetArrowPanelObject(nCheckX, nCheckZ);

            // 矢印が存在したとき
            if (hArrow != null)
            {
                // カーソルが矢印を格納する
                lstTempArrowList.Add(hArrow);

                int nCountLoop = 0;

                // 無限ループ防止用
                // ↑のための最大発見ギミック数
                for (; nCountLoop < MAX_LOOP_COUNT; nCountLoop++)
                {
                    // 現在の矢印が指す方向
                    EMOVE_DIRECTION eMovePair = hArrow.m_eDirection;

                    // ギミックのアドレスを取得
                    hArrow.GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 目の前またギミックがあった場合
                    if (AI_Utility.IsLineArrow(eMovePair,
                                             nCheckX,
                                             nCheckZ,
                                             12,
                                             ref hArrow,
                                             AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL))
                    {
                        // リストに格納(上の処理続行する)
                        lstTempArrowList.Add(hArrow);
                    }
                    // そうじゃなかったらループから抜ける
                    else
                    {
                        break;
                    }
                }
                // カーソルの無限ループ防止
                if (nCountLoop >= MAX_LOOP_COUNT)
                {
                    return false;
                }

                // 色矢印の中身が取ってあるとこまで行ったかどうかの確認
                for (int i = 0; i < lstTempArrowList.Count; i++)
                {
                    bool bEndFlag = false;

                    // 矢印の向いている方向を取ってくる
                    EMOVE_DIRECTION eMovePair = lstTempArrowList[i].m_eDirection;
                    // ギミックのアドレスを取得
                    lstTempArrowList[i].GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 矢印の処理
                    for (int roop_count = 0; roop_count < MAX_LOOP_COUNT; roop_count++)
                    {
                        bool nGimmickType = false;

                        // 次のタイルがNULL判定(行き過ぎ)になったらループから抜ける
                        if (!AI_Utility.SetNextTileNum(eMovePair, ref nCheckX, ref nCheckZ))
                        {
                            nGimmickType = true;
                        }

                        AI_Utility.SetSearchType(ref eSearch, nCheckX, nCheckZ, AstarManager.ESTATE.eNORMAL);

                        switch (eSearch)
                        {
                            case (Astar.ESAERCH_OBJECT.eOTHER_PLAYER):
                                {
                                    // Any character on the tile that is neither dead nor
                                    // invincible marks the walk a success; otherwise an
                                    // eOTHER_PLAYER tile is walked over.
                                    List<Character> cCharaList = PlayerManager.GetCharacter(nCheckX, nCheckZ);

                                    for (int j = 0; j < cCharaList.Count; j++)
                                    {
                                        if (!cCharaList[j].IsDead() && !cCharaList[j].m_bInvincibleFlag)
                                        {
                                            nGimmickType = true;
                                            bEndFlag = true;
                                        }
                                    }
                                }
                                break;
                            case (Astar.ESAERCH_OBJECT.eGIMMICK_PANEL):
                                temp_NmlCount++;	// ギミック確認の数を一つ増やす
                                break;
                            case (Astar.ESAERCH_OBJECT.eARROW_PANEL):
                                // 次のタイルが矢印だった場合
                                nGimmickType = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eTELEPORT_PANEL):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eNORMALCUBE):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eMETALCUBE):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eNOT_OBJECT):
                                nGimmickType = true;    // ループ周回
                                break;
                        }

                        // ギミックがあったらここで止める
                        if (nGimmickType)
                        {
                            break;
                        }
                    }


                    // ループから抜けて取ってる
                    if (bEndFlag)
                    {
                        // ギミック集める中にギミックに出会っていたら
                        if (temp_NmlCount != 0)
                        {
                            // 所持ポイント取得
                            int nAllPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
                            int nValue = m_cSelf.GetCreateCubePoint() * (temp_NmlCount);
                            // 箱の生成ポイント <= 所持ポイント
                            if (nAllPoint < nValue) { continue; }
                        }

                        // nCheckX/nCheckZ still hold the tile where the walk stopped; at least one
                        // character there must be on another team, or the next arrow is tried.
                        List<Character> lstList = PlayerManager.GetCharacter(nCheckX, nCheckZ);

                        bool bTempFlag = false;
                        for (int j = 0; j < lstList.Count; j++)
                        {
                            if (m_cSelf.GetTeamID() != lstList[j].GetTeamID())
                            {
                                bTempFlag = true;
                            }
                        }

                        if (!bTempFlag)
                        {
                            continue;
                        }

                        // ギミック回収のポイント追加 6/27
                        // 使えなかったら勘弁してくだされ 
                        lstTempArrowList[0].GetFieldAddress(ref hTempFadd);
                        nCheckX = hTempFadd.x;
                        nCheckZ = hTempFadd.y;

                        List<Vector2> GoalList = new List<Vector2>();

                        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
                        {
                            if (loop == lstTempArrowList[0].m_eDirection)
                            {
                                continue;
                            }

                            int nX_Index = nCheckX, nZ_Index = nCheckZ;
                            AI_Utility.SetNextTileNum(loop, ref nX_Index, ref nZ_Index);
                            if (AI_Utility.GetlistGoalPos(ref GoalList,
                                                          nX_Index,
                                                          nZ_Index,
                                                          AstarManager.ESTATE.eNORMAL,
                                                          ref m_cSelf.m_cAddress))
                            {
                                if (GoalList.Count < 15)
                                {
                                    nX = nX_Index;
                                    nZ = nZ_Index;
                                    m_lstTempArrow = lstTempArrowList;
                                    // The stored count is one higher than the panels passed,
                                    // unlike the other three arrow queries.
                                    m_nGimmickCount = temp_NmlCount + 1;
                                    return true;
                                }
                            }
                        }
                    }
                    // 「最後の矢印」がブレイク
                    else if (i == lstTempArrowList.Count - 1)
                    {
                        temp_NmlCount = 0;
                        lstTempArrowList.Clear();
                    }
                }
            }
        }
        return false;
    }

    // 目の前の矢印とその先に今いるマスにアイテムがあるかの確認(移動)
    public override bool IsArrowItem(ref int nX, ref int nZ)
    {
        // Same chain walk as IsArrowCubeMove, with an item on the line as the goal.
        int nCheckX = 0, nCheckZ = 0;

        // 一時的に格納するようのリスト
        List<Item_Arrow> lstTempArrowList = new List<Item_Arrow>();

        Item_Arrow hArrow = null;
        FieldAddress hTempFadd = new FieldAddress();
        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;

        // 確認したギミックの個数
        int temp_NmlCount = 0;

        // ギミックのチェック
        for
        (
            // 見る周辺ギミックの開始位置(ここでは現在地)
            int roop_start = 0;
            // ↑が～のときループ(指定した配列のインデックスが格納されている配列の要素数未満)
            roop_start < m_aIndex.Length;
            // 1ループが終わると１足す(配列のインデックスに格納されている要素数文数える)
            roop_start++
        )
        {
            nCheckX = m_aXValue[0, m_aIndex[roop_start]] + nX;
            nCheckZ = m_aZValue[0, m_aIndex[roop_start]] + nZ;

            hArrow = TileManager.GetArrowPanelObject(nCheckX, nCheckZ);

            // 矢印が存在したとき
            if (hArrow != null)
            {
                // カーソルが矢印を格納する
                lstTempArrowList.Add(hArrow);

                int nCountLoop = 0;

                // 無限ループ防止用
                // ↑のための最大発見ギミック数
                for (; nCountLoop < MAX_LOOP_COUNT; nCountLoop++)
                {
                    // 現在の矢印が指す方向
                    EMOVE_DIRECTION eMovePair = hArrow.m_eDirection;

                    // ギミックのアドレスを取得
                    hArrow.GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 目の前またギミックがあった場合
                    if (AI_Utility.IsLineArrow(eMovePair,
                                             nCheckX,
                                             nCheckZ,
                                             12,
                                             ref hArrow,
                                             AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL))
                    {
                        // リストに格納(上の処理続行する)
                        lstTempArrowList.Add(hArrow);
                    }
                    // そうじゃなかったらループから抜ける
                    else
                    {
                        break;
                    }
                }
                // カーソルの無限ループ防止
                if (nCountLoop >= MAX_LOOP_COUNT)
                {
                    return false;
                }

                // 色矢印の中身が取ってあるとこまで行ったかどうかの確認
                for (int i = 0; i < lstTempArrowList.Count; i++)
                {
                    bool bEndFlag = false;

                    // 矢印の向いている方向を取ってくる
                    EMOVE_DIRECTION eMovePair = lstTempArrowList[i].m_eDirection;
                    // ギミックのアドレスを取得
                    lstTempArrowList[i].GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 矢印の処理
                    for (int roop_count = 0; roop_count < MAX_LOOP_COUNT; roop_count++)
                    {
                        bool nGimmickType = false;

                        // 次のタイルがNULL判定(行き過ぎ)になったらループから抜ける
                        if (!AI_Utility.SetNextTileNum(eMovePair, ref nCheckX, ref nCheckZ))
                        {
                            nGimmickType = true;
                        }

                        AI_Utility.SetSearchType(ref eSearch, nCheckX, nCheckZ, AstarManager.ESTATE.eNORMAL);

                        switch (eSearch)
                        {
                            case (Astar.ESAERCH_OBJECT.eITEM):
                                // Finding an item does not stop the walk: it carries on to the
                                // next stopper, so panels beyond the item still add to the cost,
                                // and success stands even if the walk later hits a cube.
                                bEndFlag = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eGIMMICK_PANEL):
                                temp_NmlCount++;	// ギミック確認の数を一つ増やす
                                break;
                            case (Astar.ESAERCH_OBJECT.eARROW_PANEL):
                                // 次のタイルが矢印だった場合
                                nGimmickType = true;
                                break;
                            case (Astar.ESAERCH_OBJECT.eTELEPORT_PANEL):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eNORMALCUBE):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eMETALCUBE):
                                nGimmickType = true;	// ループ周回
                                break;
                            case (Astar.ESAERCH_OBJECT.eNOT_OBJECT):
                                nGimmickType = true;    // ループ周回
                                break;
                        }

                        // ギミックがあったらここで止める
                        if (nGimmickType)
                        {
                            break;
                        }
                    }


                    // ループから抜けて取ってる
                    if (bEndFlag)
                    {
                        // ギミック集める中にギミックに出会っていたら
                        if (temp_NmlCount != 0)
                        {
                            // 所持ポイント取得
                            int nAllPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
                            int nValue = m_cSelf.GetCreateCubePoint() * temp_NmlCount;
                            // 箱の生成ポイント <= 所持ポイント
                            if (nAllPoint < nValue) { continue; }
                        }

                        // ギミック回収のポイント追加 6/27
                        // 使えなかったら勘弁してくだされ 

                        lstTempArrowList[0].GetFieldAddress(ref hTempFadd);
                        nCheckX = hTempFadd.x;
                        nCheckZ = hTempFadd.y;

                        List<Vector2> GoalList = new List<Vector2>();

                        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
                        {
                            if (loop == lstTempArrowList[0].m_eDirection)
                            {
                                continue;
                            }

                            int nX_Index = nCheckX, nZ_Index = nCheckZ;
                            AI_Utility.SetNextTileNum(loop, ref nX_Index, ref nZ_Index);
                            if (AI_Utility.GetlistGoalPos(ref GoalList,
                                                          nX_Index,
                                                          nZ_Index,
                                                          AstarManager.ESTATE.eNORMAL,
                                                          ref m_cSelf.m_cAddress))
                            {
                                if (GoalList.Count < 15)
                                {
                                    nX = nX_Index;
                                    nZ = nZ_Index;
                                    m_lstTempArrow = lstTempArrowList;
                                    m_nGimmickCount = temp_NmlCount;
                                    return true;
                                }
                            }
                        }
                    }
                    // 「最後の矢印」がブレイク
                    else if (i == lstTempArrowList.Count - 1)
                    {
                        temp_NmlCount = 0;
                        lstTempArrowList.Clear();
                    }
                }
            }
        }
        return false;
    }

    // 目の前の矢印とその先に今いるマスにレアギミックがあるかの確認(移動)
    public override bool IsArrowRare(ref int nX, ref int nZ)
    {
        int nCheckX = 0, nCheckZ = 0;

        // 一時的に格納するようのリスト
        List<Item_Arrow> lstTempArrowList = new List<Item_Arrow>();

        Item_Arrow hArrow = null;
        FieldAddress hTempFadd = new FieldAddress();
        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;

        // 確認したギミックの個数
        int temp_NmlCount = 0;

        // No rare objects means nothing to look for, so the query stops before scanning
        // neighbours.
        List<JunkObject> cRareList = JunkManager.GetRareJunk();
        if (cRareList.Count == 0) { return false; }

        // ギミックのチェック
        for
        (
            // 見る周辺ギミックの開始位置(ここでは現在地)
            int roop_start = 0;
            // ↑が～のときループ(指定した配列のインデックスが格納されている配列の要素数未満)
            roop_start < m_aIndex.Length;
            // 1ループが終わると１足す(配列のインデックスに格納されている要素数文数える)
            roop_start++
        )
        {
            nCheckX = m_aXValue[0, m_aIndex[roop_start]] + nX;
            nCheckZ = m_aZValue[0, m_aIndex[roop_start]] + nZ;

            hArrow = TileManager.GetArrowPanelObject(nCheckX, nCheckZ);

            // 矢印が存在したとき
            if (hArrow != null)
            {
                // カーソルが矢印を格納する
                lstTempArrowList.Add(hArrow);

                // ↑のための最大発見ギミック数
                for (int i = 0; i < MAX_LOOP_COUNT; i++)
                {
                    // 現在の矢印が指す方向
                    EMOVE_DIRECTION eMovePair = hArrow.m_eDirection;

                    // ギミックのアドレスを取得
                    hArrow.GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 目の前またギミックがあった場合
                    if (AI_Utility.IsLineArrow(eMovePair,
                                             nCheckX,
                                             nCheckZ,
                                             12,
                                             ref hArrow,
                                             AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL))
                    {
                        // リストに格納(上の処理続行する)
                        lstTempArrowList.Add(hArrow);
                    }
                    // そうじゃなかったらループから抜ける
                    else
                    {
                        // Unlike the other arrow queries, reaching 100 links here does not abandon
                        // the query; the chain is checked as gathered.
                        break;
                    }
                }

                // 色矢印の中身が取ってあるとこまで行ったかどうかの確認
                for (int i = 0; i < lstTempArrowList.Count; i++)
                {
                    bool bEndFlag = false;

                    // 矢印の向いている方向を取ってくる
                    EMOVE_DIRECTION eMovePair = lstTempArrowList[i].m_eDirection;
                    // ギミックのアドレスを取得
                    lstTempArrowList[i].GetFieldAddress(ref hTempFadd);
                    nCheckX = hTempFadd.x;
                    nCheckZ = hTempFadd.y;

                    // 矢印の処理
                    for (int roop_count = 0; roop_count < MAX_LOOP_COUNT; roop_count++)
                    {
                        bool nGimmickType = false;

                        // 次のタイルがNULL判定(行き過ぎ)になったらループから抜ける
                        if (!AI_Utility.SetNextTileNum(eMovePair, ref nCheckX, ref nCheckZ))
                        {
                            nGimmickType = true;
                        }

                        AI_Utility.SetSearchType(ref eSearch, nCheckX, nCheckZ, AstarManager.ESTATE.eNORMAL);

                        switch (eSearch)
                        {
                            case (Astar.ESAERCH_OBJECT.eGIMMICK_PANEL):
                                temp_NmlCount++;	// ギミック確認の数を一つ増やす
                                break;
                            case (Astar.ESAERCH_OBJECT.eARROW_PANEL):
                            case (Astar.ESAERCH_OBJECT.eTELEPORT_PANEL):
                            case (Astar.ESAERCH_OBJECT.eNORMALCUBE):
                            case (Astar.ESAERCH_OBJECT.eMETALCUBE):
                            case (Astar.ESAERCH_OBJECT.eNOT_OBJECT):
                                nGimmickType = true;
                                break;
                            // Any kind not listed above, plain tiles included, is tested against
                            // the rare list; a match marks success but the walk goes on to the
                            // next stopper, as with items.
                            default:
                                for (int k = 0; k < cRareList.Count; k++)
                                {
                                    if (cRareList[k].IsMatchAddress(nCheckX, nCheckZ))
                                    {
                                        bEndFlag = true;

                                        // This break leaves only the rare-list loop, not the tile
                                        // walk.
                                        break;
                                    }
                                }
                                break;
                        }

                        // ギミックがあったらここで止める
                        if (nGimmickType)
                        {
                            break;
                        }
                    }


                    // ループから抜けて取ってる
                    if (bEndFlag)
                    {
                        // ギミック集める中にギミックに出会っていたら
                        if (temp_NmlCount != 0)
                        {
                            // 所持ポイント取得
                            int nAllPoint = m_cSelf.m_cStatus.GetAllJunkPoint();
                            int nValue = m_cSelf.GetCreateCubePoint() * temp_NmlCount;
                            // 箱の生成ポイント <= 所持ポイント
                            if (nAllPoint < nValue) { continue; }
                        }

                        // ギミック回収のポイント追加 6/27
                        // 使えなかったら勘弁してくだされ 

                        lstTempArrowList[0].GetFieldAddress(ref hTempFadd);
                        nCheckX = hTempFadd.x;
                        nCheckZ = hTempFadd.y;

                        List<Vector2> GoalList = new List<Vector2>();

                        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
                        {
                            if (loop == lstTempArrowList[0].m_eDirection)
                            {
                                continue;
                            }

                            int nX_Index = nCheckX, nZ_Index = nCheckZ;
                            AI_Utility.SetNextTileNum(loop, ref nX_Index, ref nZ_Index);
                            if (AI_Utility.GetlistGoalPos(ref GoalList,
                                                          nX_Index,
                                                          nZ_Index,
                                                          AstarManager.ESTATE.eNORMAL,
                                                          ref m_cSelf.m_cAddress))
                            {
                                if (GoalList.Count < 15)
                                {
                                    nX = nX_Index;
                                    nZ = nZ_Index;
                                    m_lstTempArrow = lstTempArrowList;
                                    m_nGimmickCount = temp_NmlCount;
                                    return true;
                                }
                            }
                        }
                    }
                    // 「最後の矢印」がブレイク
                    else if (i == lstTempArrowList.Count - 1)
                    {
                        temp_NmlCount = 0;
                        lstTempArrowList.Clear();
                    }
                }
            }
        }
        return false;
    }

    // プレイヤーが近くにいるかの確認(移動・ラッシュ)
    public override bool IsPlayerMove_RushVer(ref int nX, ref int nZ)
    {
        // ラッシュモードじゃない場合は処理はしない
        if (GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE)
        {
            // Outside rush mode the rush queries always answer false.
            return false;
        }

        // The NPC also needs m_bIsPlayerMoveFlag raised in its parameters.
        if (!m_cParam.m_bIsPlayerMoveFlag)
        {
            return false;
        }

        // プレイヤーの情報
        PlayerManager.PlayerCharacterData[] Character = PlayerManager.GetCharacters();

        // Returns the address of the first non-null, living entry in PlayerManager order; no team,
        // self or distance filter is applied here.
        for (int i = 0; i < Character.Length; i++)
        {
            if (Character[i].m_bNullCharacter) { continue; }
            if (Character[i].m_cCharacter.IsDead()) { continue; }

            nX = Character[i].m_cCharacter.m_cAddress.x;
            nZ = Character[i].m_cCharacter.m_cAddress.y;
            return true;
        }

        return false;
    }

    // プレイヤーが近くにいるかの確認(攻撃・ラッシュ)
    public override bool IsPlayerAttack_RushVer(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir, int nIndex)
    {
        // ラッシュモードじゃない場合は処理はしない
        if (GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE)
        {
            return false;
        }

        // プレイヤーの情報
        PlayerManager.PlayerCharacterData[] Character = PlayerManager.GetCharacters();

        // Each living entry is tested in turn, with its address copied into m_cTempAddress for the
        // by-ref call.
        for (int i = 0; i < Character.Length; i++)
        {
            if (Character[i].m_bNullCharacter) { continue; }
            if (Character[i].m_cCharacter.IsDead()) { continue; }

            // プレイヤーのアドレスを入れる
            m_cTempAddress = Character[i].m_cCharacter.m_cAddress;

            // ターゲットがキャラの直線状にいるかどうかの判定
            bool bSuccess = false;                          // 直線状か否かのフラグ
            // GetDirection fills bSuccess for a straight line, nLength and nDistance; nLength is 0
            // when its index is null.
            int nDistance = 0;                              // 求められた距離
            int nLength = 0;                                // 添え字はNULL場合は０で返ってくる為
            bool bAttack = false;                           // 攻撃するか否かのフラグ

            // 直線にいるかの判定
            eDir = BattleUtility.GetDirection(ref m_cSelf.m_cAddress,
                                              ref m_cTempAddress,
                                              ref bSuccess,
                                              ref nLength,
                                              ref nDistance);

            // The first entry not on a straight line ends the whole query with false; later
            // entries are not tried.
            if (!bSuccess)
            {
                return false;
            }

            switch (eDir)
            {
                // Horizontal attacks allow any nLength up to the profile range, and the reach
                // given to IsLinePlayer is that nLength.
                case EMOVE_DIRECTION.eMIN:
                case EMOVE_DIRECTION.eLEFT:
                    if (nLength <= GetPushAttackRange(nIndex))
                    {
                        // キャラが押し出せる範囲だった場合
                        // 行けるかどうかの判定を通す
                        Character hTempChara = null;
                        if (AI_Utility.IsLinePlayer
                            (
                             eDir,
                             m_cSelf.m_cAddress.x,
                             m_cSelf.m_cAddress.y,
                             nLength,
                             ref hTempChara,
                             AstarManager.ESTATE.eNORMAL
                            )
                           )
                        {
                            bAttack = true;
                        }
                    }
                    break;
                case EMOVE_DIRECTION.eTOP:
                case EMOVE_DIRECTION.eBOTTOM:
                    // Vertical attacks need nDistance to equal the range exactly, e.g. range 3
                    // accepts 3 but not 2.
                    if (nDistance == GetPushAttackRange(nIndex))
                    {
                        // キャラが押し出せる範囲だった場合
                        // 行けるかどうかの判定を通す
                        Character hTempChara = null;
                        if (AI_Utility.IsLinePlayer
                            (
                             eDir,
                             m_cSelf.m_cAddress.x,
                             m_cSelf.m_cAddress.y,
                             nDistance,
                             ref hTempChara,
                             AstarManager.ESTATE.eNORMAL
                            )
                           )
                        {
                            bAttack = true;
                        }
                    }
                    break;
            }
            // Only eDir is written; nX and nZ stay as passed, and eDir keeps the last computed
            // direction even when false is returned.
            if (bAttack)
            {
                return true;
            }
        }
        return false;
    }

    // プレイヤーから逃げられるかの確認(移動・ラッシュ)
    public override bool IsPlayerEscape_RushVer(ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir)
    {
        // ラッシュモードじゃない場合は処理はしない
        if (GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE)
        {
            // Only the character at the lowest gamepad index is treated as the chaser.
            return false;
        }

        // 追ってくるキャラクターはプレイヤーの1匹しかいない(からいいや)
        Character hPlayer = PlayerManager.GetCharacter(GamepadInput.GamePad.Index.Min);

        if (hPlayer == null)
        {
            return false;
        }

        int nHowFar = AI_Utility.CalcCost(ref hPlayer.m_cAddress, ref m_cSelf.m_cAddress);

        // A path cost above 2 means the chaser is far enough away, and no escape is planned.
        if (nHowFar > 2)
        {
            return false;
        }

        // プレイヤーがカーソルと同じ列上にいるか
        if (hPlayer.m_cAddress.x == m_cSelf.m_cAddress.x || hPlayer.m_cAddress.y == m_cSelf.m_cAddress.y)
        {
            // RushCharacterにキャストしてそのタイプを取ってくる
            RushCharacter hRushChara = (object)this.m_cSelf as RushCharacter;
            // Only a RushCharacter has the type used below for chain checks and tail lookup; any
            // other NPC gives false.
            if (hRushChara == null)
            {
                return false;
            }

            Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;
            AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL;

            // カーソルとプレイヤーが同じところにいるか
            if (hPlayer.m_cAddress.x == m_cSelf.m_cAddress.x && hPlayer.m_cAddress.y == m_cSelf.m_cAddress.y
                                                             && !AIManager.IsChainChara(hRushChara.m_eType))
            {
                // キャラクターから逃げる先の方向を取ってくる
                Vector3 vOwnPos = m_cSelf.GetSelfTrans().localPosition;
                Vector3 vPlayerPos = hPlayer.GetSelfTrans().localPosition;


                // For a shared tile with a non-chain NPC, the direction toward the chaser picks
                // which row and column tiles are tested, two tiles out first, then one.
                Vector3 vDir = (vPlayerPos - vOwnPos).normalized;

                EMOVE_DIRECTION eDir_Vertical = EMOVE_DIRECTION.eNONE, eDir_Horizontal = EMOVE_DIRECTION.eNONE;

                // キャラクターから箱への方向を求める
                CharacterUtil.GetDirection_ToHorizontal(ref eDir_Horizontal, vDir.x);
                CharacterUtil.GetDirection_ToVertical(ref eDir_Vertical, vDir.z);

                switch (eDir_Horizontal)
                {
                    case EMOVE_DIRECTION.eMIN:
                        {
                            // With eMIN as the horizontal result, the row tiles x+2 then x+1 are
                            // tried, then the column tiles at z+2, z+1 when the vertical result is
                            // eTOP, or z-2, z-1 otherwise.
                            for (int x = 2; x > 0; x--)
                            {
                                int t_X = x + m_cSelf.m_cAddress.x;
                                int t_Z = m_cSelf.m_cAddress.y;

                                AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                if (AI_Utility.IsMoveType(ref eSearch, eState))
                                {
                                    nX = t_X;
                                    nZ = t_Z;
                                    return true;
                                }
                            }

                            if (eDir_Vertical == EMOVE_DIRECTION.eTOP)
                            {
                                for (int z = 2; z > 0; z--)
                                {
                                    int t_X = m_cSelf.m_cAddress.x;
                                    int t_Z = m_cSelf.m_cAddress.y + z;

                                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                                    {
                                        nX = t_X;
                                        nZ = t_Z;
                                        return true;
                                    }
                                }
                            }
                            // キャラクターが下にいたとき
                            else
                            {
                                for (int z = 2; z > 0; z--)
                                {
                                    int t_X = m_cSelf.m_cAddress.x;
                                    int t_Z = m_cSelf.m_cAddress.y - z;

                                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                                    {
                                        nX = t_X;
                                        nZ = t_Z;
                                        return true;
                                    }
                                }
                            }
                        }
                        break;
                    // With eLEFT, the row tiles x-2 then x-1 are tried, followed by the same
                    // column choice as above.
                    case EMOVE_DIRECTION.eLEFT:
                        {
                            // カーソルの横幅プラス一マスか
                            for (int x = 2; x > 0; x--)
                            {
                                int t_X = m_cSelf.m_cAddress.x - x;
                                int t_Z = m_cSelf.m_cAddress.y;

                                AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                if (AI_Utility.IsMoveType(ref eSearch, eState))
                                {
                                    nX = t_X;
                                    nZ = t_Z;
                                    return true;
                                }
                            }

                            // キャラクターが上にいたとき
                            if (eDir_Vertical == EMOVE_DIRECTION.eTOP)
                            {
                                for (int z = 2; z > 0; z--)
                                {
                                    int t_X = m_cSelf.m_cAddress.x;
                                    int t_Z = m_cSelf.m_cAddress.y + z;

                                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                                    {
                                        nX = t_X;
                                        nZ = t_Z;
                                        return true;
                                    }
                                }
                            }
                            // キャラクターが下にいたとき
                            else
                            {
                                for (int z = 2; z > 0; z--)
                                {
                                    int t_X = m_cSelf.m_cAddress.x;
                                    int t_Z = m_cSelf.m_cAddress.y - z;

                                    AI_Utility.SetSearchType(ref eSearch, t_X, t_Z, AstarManager.ESTATE.eNORMAL);
                                    if (AI_Utility.IsMoveType(ref eSearch, eState))
                                    {
                                        nX = t_X;
                                        nZ = t_Z;
                                        return true;
                                    }
                                }
                            }
                        }
                        break;
                }
                // Any other horizontal result, or no free tile, ends the shared-tile case with
                // false.
                return false;
            }

            // 　それ以外(箱が並んで追いかけてきている等)
            //--------------------------------------------------
            // プレイヤーに近い箱の取得
            int t_nCheckValue = 2;

            // 一番手前の箱のインデックスがどこにあるか調べる(ギミックの横幅分足す)
            // "t_nCheckValue - 1"は何回目か！
            int nUseIndex = 0;
            for (int j = 0; j < t_nCheckValue; j++)
            {
                // For j = 0 this adds 8 and for j = 1 it adds 16, so nUseIndex is 24: the scan
                // covers m_aIndex[24] down to m_aIndex[1] around the tail position, which needs
                // m_aIndex to have more than 24 entries.
                nUseIndex += 8 * ((j + 1) - 1) + 8;
            }
            FieldAddress hFadd = AIManager.GetTailPosition(hRushChara.m_eType);

            for (int i = nUseIndex; i > 0; i--)
            {
                // Offsets are applied to the tail address from AIManager, not to the NPC's own
                // address; tiles are classified with eNORMAL but tested with
                // eIGNORE_ENEMY_PLAYER_CUBE.
                int UseTargetX = hFadd.x + m_aXValue[0, m_aIndex[i]];
                int UseTargetZ = hFadd.y + m_aZValue[0, m_aIndex[i]];

                AI_Utility.SetSearchType(ref eSearch, UseTargetX, UseTargetZ, eState);
                // プレイヤーがいたら
                //									  m_cSelfで判定もっとる
                if (AI_Utility.IsMoveType(ref eSearch, AstarManager.ESTATE.eIGNORE_ENEMY_PLAYER_CUBE))
                {
                    // チェーンキャラクターか否か
                    if (AIManager.IsChainChara(hRushChara.m_eType))
                    {
                        // A chain character also passes the chosen tile to AIManager.SendToEscape
                        // before the address is returned.
                        AIManager.SendToEscape(hRushChara.m_eType, UseTargetX, UseTargetZ);
                    }
                    nX = UseTargetX;
                    nZ = UseTargetZ;
                    return true;
                }
            }
        }
        return false;
    }

    // ギミック以外の場所に指定した座標に移動できる座標を取得する
    public override void SetRandomMove(ref bool IsChange, AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL)
    {
        // ステータスセット
        SetRootState(NPC_BT.ENPC_STATE.eMOVE);

        // In a boss battle, when the boss cannot move at the NPC's address, the column below it is
        // scanned from z = 0 upward, and the first plain tile, the one with the smallest z,
        // becomes the goal at once.
        if (MissionManager.IsBossBattle()) {
            // 完全にボスが移動できないところだった場合には一番上に動く
            if(!AI_Utility.IsBossMoveHere(m_cSelf.m_cAddress.x, m_cSelf.m_cAddress.y)) {
                Astar.ESAERCH_OBJECT eObject = Astar.ESAERCH_OBJECT.eNONE;

                for (int t_z = 0; t_z < m_cSelf.m_cAddress.y; ++t_z) {
                    AI_Utility.SetSearchType(ref eObject, m_cSelf.m_cAddress.x, t_z, AstarManager.ESTATE.eNORMAL);
                    if (eObject == Astar.ESAERCH_OBJECT.eTILE) {
                        SetRandomParam(m_cSelf.m_cAddress.x, t_z);
                        return;
                    }
                }
            }
        }

        // ランダムで移動になった回数が一定回数を超えたら
        if (eState == AstarManager.ESTATE.eNORMAL)
        {
			// Counting happens only for normal-state calls: each call made right after a random
			// move adds one, and any other previous priority resets the count to 0.
			if (m_cParam.m_eBeforePriority == AI_Search.EPRIORITY.eRAMDOM_MOVE)
			{
				m_cParam.m_nRandomCount++;

                // 一定回数以上ランダムで移動になった場合
                if (m_cParam.m_nRandomCount >= NPC_Param.RANDOM_COUNT)
                {
                    // Once RANDOM_COUNT is reached, IsChange reports the switch and the goal moves
                    // toward the board centre; the count is not reset here, so later calls stay at
                    // or above the limit.
                    IsChange = true;

                    // Integer division: a 13 by 11 board gives a centre of (6, 5).
                    int nCenterX = TileManager.s_TileNum_X / 2;
                    int nCenterZ = TileManager.s_TileNum_Z / 2;

                    // マスごとに確認、安全ならそこが目標
                    for (int index = 0; index < m_aXValue.GetLength(1); index++)
                    {
                        // 対象のIDカード
                        ESEARCH_OBJECT_ID _targetIDcard = TileManager.GetSearchObjectID(nCenterX + m_aXValue[0, index], nCenterZ + m_aZValue[0, index]);

                        // 目的地にたどり着いたら脱出
                        if (TileManager.IsSafeArea(_targetIDcard))
                        {
                            // First pass: the first offset around the centre, in table order, that
                            // TileManager calls a safe area; the second pass falls back to the
                            // first normal cube, and if neither exists the normal random step
                            // below runs with IsChange still true.
                            SetRandomParam(nCenterX + m_aXValue[0, index], nCenterZ + m_aZValue[0, index]);
                            return;
                        }
                    }

                    // 更にマスごとに確認、ノーマルキューブ(壊せる箱)ならそこが目標
                    for (int index = 0; index < m_aXValue.GetLength(1); index++)
                    {
                        // 対象のIDカード
                        ESEARCH_OBJECT_ID _targetIDcard = TileManager.GetSearchObjectID(nCenterX + m_aXValue[0, index], nCenterZ + m_aZValue[0, index]);

                        // 目的地にたどり着いたら脱出
                        if (ESEARCH_OBJECT_ID.eNORMALCUBE == _targetIDcard)
                        {
                            SetRandomParam(nCenterX + m_aXValue[0, index], nCenterZ + m_aZValue[0, index]);
                            return;
                        }
                    }
                }

			}
            // 移動目標の次がランダム移動ではない場合
            else
            {
                // ランダム移動の回数をリセット
                m_cParam.m_nRandomCount = 0;
            }
        }


        // Clears the first four direction slots before they are refilled.
        for (int i = 0; i < 4; i++)
        {
            m_aTempDirections[i] = EMOVE_DIRECTION.eNONE;
        }
        // 直前に移動した方向を保持
        EMOVE_DIRECTION eMove_X = m_cParam.m_eBeforeDirection;
        Vector3 vNeedAxis = GlobalParam.vZero;

        // 二個目移行
        if (eMove_X != EMOVE_DIRECTION.eNONE)
        {
            BattleUtility.GetDirectionVector(ref vNeedAxis, eMove_X);
        }

        // キャラクター座標取得
        int nSelfX = BattleUtility.RoundToInt(m_cSelf.GetSelfTrans().localPosition.x);
        int nSelfZ = BattleUtility.RoundToInt(m_cSelf.GetSelfTrans().localPosition.z);

        // カーソルが四方にいけるか調べる
        for (EMOVE_DIRECTION loop = EMOVE_DIRECTION.eMIN; loop < EMOVE_DIRECTION.eMAX; ++loop)
        {
            int index_X = 0, index_Z = 0;
            AI_Utility.GetMoveTileNum(loop, ref index_X, ref index_Z, nSelfX, nSelfZ, eState);

            if (index_X - nSelfX != 0 || index_Z - nSelfZ != 0)
            {
                // A direction is open when GetMoveTileNum moves the NPC off its own tile under the
                // given state.
                m_aTempDirections[(int)loop] = loop;
            }
        }

        // 行ける判定のカウント
        int nCanMove = 0;

        for (int j = 0; j < m_aTempDirections.Length; j++)
        {
            // そっちじゃない方向を取ったら
            if (m_aTempDirections[j] != EMOVE_DIRECTION.eNONE)
            {
                nCanMove++;
            }
        }

        // With two or more options, the reverse of the last move is removed to avoid going back
        // and forth; a single option is kept even if it is a reversal, so a dead end can be left.
        if (nCanMove != 1)
        {
            // 行き来している感じになるのを防ぐため
            // もう一方向が行き止まりになってるとき
            EMOVE_DIRECTION eMovePair = BattleUtility.GetPair(eMove_X);

            // 逆方向が存在したら
            if (eMovePair != EMOVE_DIRECTION.eNONE)
            {
                for (int j = 0; j < m_aTempDirections.Length; j++)
                {
                    if (m_aTempDirections[j] == eMovePair)
                    {
                        m_aTempDirections[j] = EMOVE_DIRECTION.eNONE;
                        nCanMove--;
                    }
                }
            }
        }

        // With no open direction, the NPC's own tile becomes the target.
        if (nCanMove == 0)
        {
            // さまよう
            SetRandomParam(nSelfX, nSelfZ);
        }
        else
        {
            // 行きます
            int nRandom = UnityEngine.Random.Range(0, nCanMove);

            // With nParam = roll - 1 clamped at 0, rolls 0 and 1 both select the first open slot,
            // and a roll k of 1 or more selects the k-th open slot; with open slots 0, 2 and 3,
            // roll 2 picks slot 2.
            int nReal_Index_X = 0, nReal_Index_Z = 0, nParam = nRandom - 1;
            if (nParam == -1) { nParam = 0; }

            for (int i = 0; i < m_aTempDirections.Length; i++)
            {
                // 「～に移動出来たよ」ってやって

                if (m_aTempDirections[i] != EMOVE_DIRECTION.eNONE)
                {
                    if (nParam == 0)
                    {
                        nRandom = i;
                        break;
                    }
                    else
                    {
                        nParam--;
                    }
                }
            }

            // カーソルのアドレスの値を確定させる
            AI_Utility.GetMoveTileNum(m_aTempDirections[nRandom],
                                        ref nReal_Index_X,
                                        ref nReal_Index_Z,
                                        nSelfX, nSelfZ,
                                        eState);

            // The chosen step becomes the target, and its direction is stored so the next call can
            // avoid reversing it.
            SetRandomParam(nReal_Index_X, nReal_Index_Z);
            m_cParam.m_eBeforeDirection = m_aTempDirections[nRandom];
        }
    }

    // ショップの購入間隔の測定
    public override bool CheckShopInterval()
    {
        // The interval is the fourth float of the profile entry for eNONE, and the timer must
        // strictly exceed it.
        int nIndex = GetPriorityIndex(AI_Search.EPRIORITY.eNONE);
        if (m_fShopDeltaTime > m_cBehabiorAI.data[nIndex].params_float[3])
        {
            m_fShopDeltaTime = 0.0f;
            return true;
        }
        return false;
    }

    //箱の生成割合
    public override bool IsCreateCubeInterval()
    {
        // Example: at 0.5 per call the timer is 1.5 after three calls, which is not above 1.5; the
        // fourth call gives 2.0, returns true and resets the timer.
        if (m_fCreateCubeDeltaTime > m_fCreateCubeInterval)
        {
            m_fCreateCubeDeltaTime = 0.0f;
            return true;
        }
        return false;
    }

    //------------------------------------------
    // [Publicセット]メソッド
    //------------------------------------------
    // 攻撃パラメータのセット
    public override void SetAttackParam(int nX, int nZ, int nIndex)
    {
        // タイルの座標が存在してなかったら
        if (!TileManager.ExistTileObject(nX, nZ))
        {
            // A missing tile leaves m_cParam unchanged, including m_bAttackFlag.
            return;
        }

        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0;
        m_vTempTargetPos.z = nZ;

        // 攻撃可能な範囲にきたら攻撃するための対象の座標を決定
        Vector3 vTargetPos = m_vTempTargetPos;

        // 攻撃するターゲットがこれから攻撃する敵の座標
        Vector3 vAxis = vTargetPos - vSelfPos;
        // m_vAxis is two-dimensional, so its y receives the world Z component.
        Vector3 vNormalize = vAxis.normalized;
        EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;

        // 方向
        BattleUtility.CheckDistance_ToDirection(ref eDirection, ref vTargetPos, ref vSelfPos);

        // 攻撃する機種(箱の押し出し・放出のみのぼたんの処理を含む)
        m_cParam.m_eDirection = eDirection;
        m_cParam.m_vCubePosition = m_vTempTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;

        float fFinishPushTime = 0.0f;

        // 溜める確認
        int nRandom = UnityEngine.Random.Range(0, MAX_LOOP_COUNT);
        // The roll lies in 0..99 and charging happens when it is at most the rate: a rate of 30
        // charges on 31 of the 100 values, and a negative rate never charges.
        if (nRandom <= GetChargePushRate(nIndex))
        {
            // チャージした状態で押し出す場合
            SelroZa.CharacterInfo Param = m_cSelf.GetPlayerCharacterInfo();

            // 時間は充電の時間と発射時間足して少しだけ遅くしたやつをセット
            fFinishPushTime = Param.charge_time[0] + Param.charge_time[1] + 0.15f;
        }
        else
        {
            // BaseCharacterの攻撃終了時間とほぼ同じ時間をセット
            fFinishPushTime += 0.05f;
        }

        // 押し出し終了時間のセット
        m_cParam.m_fFinishPushTime = fFinishPushTime;

        // Setting m_bAttackFlag last marks the parameters as a ready attack.
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_bAttackFlag = true;

    }

    // 動けないときの設定
    public override void SetNotMoveParam()
    {
        // Zeroes target and axis and raises m_bIsNotMoveFlag; nothing in this class lowers the
        // flag again.
        m_cParam.m_vTargetPos = GlobalParam.vZero;
        m_cParam.m_vAxis.x = 0;
        m_cParam.m_vAxis.y = 0;
        m_cParam.m_bIsNotMoveFlag = true;
    }

    // 移動のパラメータのセット
    public override void SetMoveParam(int nX, int nZ)
    {
        // Updates the target address, position and axis but leaves m_eDirection as it was, unlike
        // the random and escape setters.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0;
        m_vTempTargetPos.z = nZ;
        // 移動先
        Vector3 vTargetPos = m_vTempTargetPos;

        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
    }

    // 箱移動のパラメータのセット
    public override void SetCubeMoveParam(int nCubeX, int nCubeZ)
    {
        // The axis points at the cube, while the target position becomes a free tile beside it,
        // found in the same order IsCube used.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nCubeX;
        m_vTempTargetPos.y = 0;
        m_vTempTargetPos.z = nCubeZ;

        // 移動先(キャラクターが箱を攻撃した後のキャラクターが立つ場所)
        Vector3 vTargetPos = m_vTempTargetPos;

        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        // The target is zeroed first and overwritten only when a free side is found; if none of
        // the four candidates is a plain tile, m_vTargetPos stays (0, 0, 0), and m_cTargetAddress
        // is not touched here.
        m_cParam.m_vTargetPos = GlobalParam.vZero;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_vCubePosition = vTargetPos;

        EMOVE_DIRECTION eDir_X = EMOVE_DIRECTION.eNONE, eDir_Z = EMOVE_DIRECTION.eNONE;
        Vector3 vMove_X = GlobalParam.vZero, vMove_Z = GlobalParam.vZero;

        // 箱からキャラクターへの方向を求める
        CharacterUtil.GetDirection_ToHorizontal(ref eDir_X, vNormalize.x);
        CharacterUtil.GetDirection_ToVertical(ref eDir_Z, vNormalize.z);

        // 取得したキャラクターの起動の逆方向を返してもらう
        eDir_X = BattleUtility.GetPair(eDir_X);
        eDir_Z = BattleUtility.GetPair(eDir_Z);
        BattleUtility.GetDirectionVector(ref vMove_X, eDir_X);
        BattleUtility.GetDirectionVector(ref vMove_Z, eDir_Z);

        // Example: NPC at (2, 5) and cube at (5, 5) make (4, 5) the first candidate, if the
        // reversed horizontal vector is (-1, 0, 0).
        int t_X = nCubeX + (int)vMove_X.x;
        int t_Z = nCubeZ + (int)vMove_Z.z;

        Astar.ESAERCH_OBJECT eSearch = Astar.ESAERCH_OBJECT.eNONE;
        AI_Utility.SetSearchType(ref eSearch, t_X, nCubeZ, AstarManager.ESTATE.eNORMAL);

        // X軸移動
        if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
        {
            m_cParam.m_vTargetPos.x = t_X;
            m_cParam.m_vTargetPos.z = nCubeZ;
            return;
        }

        AI_Utility.SetSearchType(ref eSearch, nCubeX, t_Z, AstarManager.ESTATE.eNORMAL);

        // Z軸移動
        if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
        {
            m_cParam.m_vTargetPos.x = nCubeX;
            m_cParam.m_vTargetPos.z = t_Z;
            return;
        }

        // Reversing again yields the far-side candidates, tried X first, then Z.
        eDir_X = BattleUtility.GetPair(eDir_X);
        eDir_Z = BattleUtility.GetPair(eDir_Z);
        BattleUtility.GetDirectionVector(ref vMove_X, eDir_X);
        BattleUtility.GetDirectionVector(ref vMove_Z, eDir_Z);

        t_X = nCubeX + (int)vMove_X.x;
        t_Z = nCubeZ + (int)vMove_Z.z;

        // X軸移動
        AI_Utility.SetSearchType(ref eSearch, t_X, nCubeZ, AstarManager.ESTATE.eNORMAL);
        if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
        {
            m_cParam.m_vTargetPos.x = t_X;
            m_cParam.m_vTargetPos.z = nCubeZ;
            return;
        }

        // Z軸移動
        AI_Utility.SetSearchType(ref eSearch, nCubeX, t_Z, AstarManager.ESTATE.eNORMAL);
        if (eSearch == Astar.ESAERCH_OBJECT.eTILE)
        {
            m_cParam.m_vTargetPos.x = nCubeX;
            m_cParam.m_vTargetPos.z = t_Z;
            return;
        }
    }

    // 攻撃パラメータのセット
    public override void SetPlayerAttackParam(EMOVE_DIRECTION eDir)
    {
        // 攻撃する機種(箱の押し出し・放出のみのぼたんの処理を含む)
        m_cParam.m_eDirection = eDir;
    }

    // ランダムパラメータのセット
    public override void SetRandomParam(int nX, int nZ)
    {
        // Besides target and axis, this also copies the NPC's current facing into m_eDirection.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_eDirection = m_cSelf.m_eDirection;
    }

    // 味方陣地に(回収)パラメータのセット
    public override void SetAllyAreaMoveParam(int nX, int nZ)
    {
        // Writes the same fields as SetMoveParam: target address, position and axis.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
    }

    // 敵陣地に(回収)パラメータのセット
    public override void SetEnemyAreaMoveParam(int nX, int nZ)
    {
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
    }

    // 味方陣地に(攻撃)パラメータのセット
    public override void SetDefenceAllyParam(int nX, int nZ)
    {
        // Besides target and axis, the thief reported by the NPC's own territory becomes
        // m_cTargetChara, matching the intrusion checked by IsAllyArea_StealPoint.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;

        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;

        // 陣地から盗んでいるキャラクターをターゲットにする
        Territory hTory = TileManager.GetTerritory((int)m_cSelf.GetTeamID());
        Character hChara = hTory.GetStealCharacter();
        m_cParam.m_cTargetChara = hChara;
    }

    // 逃げるパラメータのセット
    public override void SetEscapeParam(int nX, int nZ)
    {
        // Writes the target fields and copies the NPC's current facing into m_eDirection.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 逃げるところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_eDirection = m_cSelf.m_eDirection;
    }

    // 矢印の上に乗っているキューブの移動パラメータのセット
    public override void SetArrowCubeMoveParam(int nX, int nZ)
    {
        // Pairs with IsArrowCubeMove: the list and count come from the last successful arrow
        // query, and m_cParam.m_lstArrows ends up referring to the same list object.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_lstArrows = m_lstTempArrow;
        m_cParam.m_nGimmickCount = m_nGimmickCount;
    }

    // 矢印の上に乗っているアイテムの移動パラメータのセット
    public override void SetArrowItem(int nX, int nZ)
    {
        // Pairs with IsArrowItem, handing over the cached arrow list and gimmick count.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_lstArrows = m_lstTempArrow;
        m_cParam.m_nGimmickCount = m_nGimmickCount;
    }

    // 矢印の上に乗っているプレイヤーの移動パラメータのセット
    public override void SetArrowPlayerAttack(int nX, int nZ)
    {
        // Pairs with IsArrowPlayerAttack, whose cached count is one above the panels passed.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_lstArrows = m_lstTempArrow;
        m_cParam.m_nGimmickCount = m_nGimmickCount;
    }

    // 矢印の上に乗っているレアギミックの移動パラメータのセット
    public override void SetArrowRare(int nX, int nZ)
    {
        // Pairs with IsArrowRare, handing over the cached list and count.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        // 行くところ
        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_lstArrows = m_lstTempArrow;
        m_cParam.m_nGimmickCount = m_nGimmickCount;
    }

    // プレイヤー近くラッシュバージョンの攻撃方向セット
    public override void SetPlayerAttack_RushVer(EMOVE_DIRECTION eDir)
    {
        // Only the attack direction is stored; target and axis stay as they were.
        m_cParam.m_eDirection = eDir;
    }

    // プレイヤー近くラッシュバージョンの移動セット
    public override void SetPlayerEscape_RushVer(int nX, int nZ)
    {
        // Writes the escape tile like SetEscapeParam, including the NPC's current facing.
        Vector3 vSelfPos = m_cSelf.GetSelfTrans().localPosition;
        m_vTempTargetPos.x = nX;
        m_vTempTargetPos.y = 0.0f;
        m_vTempTargetPos.z = nZ;

        Vector3 vTargetPos = m_vTempTargetPos;
        Vector3 vAxis = vTargetPos - vSelfPos;
        Vector3 vNormalize = vAxis.normalized;

        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        m_cParam.m_vTargetPos = vTargetPos;
        m_cParam.m_vAxis.x = vNormalize.x;
        m_cParam.m_vAxis.y = vNormalize.z;
        m_cParam.m_eDirection = m_cSelf.m_eDirection;
    }

    // ギミックの方向に動くパラメータのセット
    public override void SetAroundGimmickPanel()
    {
        // 向くべき方向
        EMOVE_DIRECTION eDir = EMOVE_DIRECTION.eNONE;
        int nSelfAddressX = m_cSelf.m_cAddress.x;
        int nSelfAddressZ = m_cSelf.m_cAddress.y;

        int nCheckX = 0, nCheckZ = 0;

        // プレイヤーがいる場所を見つける
        for (int i = 0; i < 4; i++)
        {
            // The first four neighbours are checked for a player, plain tile, shop or warning
            // tile, and the first hit decides the direction.
            nCheckX = m_aXValue[0, m_aIndex[i]] + nSelfAddressX;
            nCheckZ = m_aZValue[0, m_aIndex[i]] + nSelfAddressZ;

            // vAxis = self minus neighbour points away from that neighbour: with the NPC at (4, 4)
            // and a hit at (5, 4) it is (-1, 0, 0), and GetDirection turns it into eDir.
            ESEARCH_OBJECT_ID eID = TileManager.GetSearchObjectID(nCheckX, nCheckZ);
            if (eID == ESEARCH_OBJECT_ID.ePLAYER
                || eID == ESEARCH_OBJECT_ID.eTILE
                || eID == ESEARCH_OBJECT_ID.eSHOP
                || eID == ESEARCH_OBJECT_ID.eTILE_WARNING)
            {
                // ギミックパネルオブジェクトの方向を調べる
                Vector3 vAxis = GlobalParam.vZero;
                //頭一個上を見る
                vAxis.x = nSelfAddressX - nCheckX;
                //下を見るとき
                vAxis.z = nSelfAddressZ - nCheckZ;

                //ギミック方向へ設置
                CharacterUtil.GetDirection(ref vAxis, ref eDir);
                break;
            }
        }

        // プレイヤーがいない場合
        if (eDir == EMOVE_DIRECTION.eNONE)
        {
            // With no such neighbour, a random move ignoring gimmick panels is made instead, and
            // its IsChange result is discarded.
            bool IsChange = false;

            //NPCの行動を変更する
            SetRandomMove(ref IsChange, AstarManager.ESTATE.eIGNORE_GIMMICK_PANEL);
            return;
        }

        // 検索時の方向セット
        int nIndex_X = 0, nIndex_Z = 0;

        // The step uses eIGNORE_CHARACTER_CUBE, and the tile found is stored through
        // SetRandomParam, so the current facing is copied too.
        AI_Utility.GetMoveTileNum(eDir,
                                    ref nIndex_X,
                                    ref nIndex_Z,
                                    nSelfAddressX,
                                    nSelfAddressZ,
                                    AstarManager.ESTATE.eIGNORE_CHARACTER_CUBE);

        // ロジック変更
        SetRandomParam(nIndex_X, nIndex_Z);
    }

    //------------------------------------------
    // [Private]メソッド
    //------------------------------------------
    // 優先度の確認
    protected override bool CheckPriority(AI_Search.EPRIORITY ePriority)
    {
        // 現在の優先度が大きければ弾く
        if (m_cParam.m_eCurrentPriority <= ePriority) { return false; }

        // 同じだった場合は弾く
        if (m_cParam.m_eCurrentPriority == ePriority) { return false; }

        // 更新
        m_cParam.m_eCurrentPriority = ePriority;
        // Reached only when ePriority is numerically lower than the stored one: with a current
        // value of 5, a new 3 is stored, while 5 or 7 is rejected.
        return true;
    }

    // リセット処理
    public override void Reset()
    {
        // Resets the A* manager and the priority only; the timers, the arrow cache and the
        // random-move count keep their values.
        m_cAstarManagaer.Reset();
        m_cParam.m_eCurrentPriority = AI_Search.EPRIORITY.eNOT_SET;
    }

}
