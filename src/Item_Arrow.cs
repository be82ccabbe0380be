/*
 * Implements an arrow panel on the tile grid that passes objects landing on it to their
 * Object_Move_Action along m_eDirection. Each frame, Update checks the tile ahead and sets
 * m_bIsFrontObject, clearing the invoke record when the arrow cannot fire. Update also sets
 * m_bMultiCharacter from the characters standing still on the panel. Invoke reads that flag: it
 * can stop an arriving character with a knock-up damage action, or hand the object on with cut
 * count and power from item_params. CheckState shows a directional announce effect while a live
 * player stands in the open line beyond the arrow. SetDirection keeps the direction, its vector
 * and the rotation in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item_Arrow : ItemObject {

    #region 定数
    const int MAX_CHARA_COUNT = 8;
    #endregion

    #region フィールド
    /// <summary>
    /// Recomputed by Update every frame from the tile ahead and returned by IsForntObject; when it
    /// ends up false, Update also clears the invoke instance record.
    /// </summary>
    [SerializeField]
    bool m_bIsFrontObject;                  //矢印の前にひとつでもマスがあるか
    /// <summary>
    /// True when two or more characters stand still on the panel's tile; Invoke then gives an
    /// arriving character no effect.
    /// </summary>
    [SerializeField]
    bool m_bMultiCharacter;                 //複数のキャラクターが積まっているかどうか
    /// <summary>
    /// -1 until PlayAppearEffect stores a handle; CheckState stops the effect when no player is in
    /// line, and Reset stops it too.
    /// </summary>
    int  m_nAppearEffectHandle = -1;
    #endregion

    #region プロパティ
    //矢印の向き指定用ベクトル
    Vector3 m_vArrowDirection = GlobalParam.vZero;
    //通過しているときに再生するSEのhandle
    int m_nArrowSEHundle = -1;
    #endregion

    public override void Initialize()
    {

    }

    /// <summary>
    /// 生成時に呼ばれる。
    /// </summary>
    protected override void DoAwake()
    {
        //タイプ設定
        m_eType = EITEM_TYPE.eARROW;
    }

    /// <summary>
    /// 所持しているアイテムに対応した発動エフェクト取得
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetInvokeEffectType()
    {
        return Effect.EEFFECTID.eID_PANEL_ARROW;
    }

    /// <summary>
    /// 配置時のエフェクトを返す。
    /// </summary>
    /// <returns></returns>
    protected override Effect.EEFFECTID GetSetEffectType()
    {
        return Effect.EEFFECTID.eID_ITEM_SET_ARROW;
    }

    /// <summary>
    /// In rush mode the cooldown runs here instead of in the base. It counts m_fNextUseIntervalTime
    /// down by the frame delta; once the value is 0 or below, it clears the invoke record, ends the
    /// cooldown and restores the default material color. For example, 0.5 left at 0.016 per frame
    /// stays above 0 after 31 frames (0.004) and reopens on frame 32.
    /// </summary>
    protected override void UpdateNextUseIntervalTime()
    {
        if(ScrapRushManager.IsRushMode() == true )
        {
            // インターバル時間更新
            m_fNextUseIntervalTime -= GlobalParam.s_DeltaTime;
            if( m_fNextUseIntervalTime <= 0.0f ) {
                // 使用出来るようにする
                ResetInvokeInstanceID();
                m_bNextUseIntervalEnable = false;
                m_cMaterial.color = m_cDefaultColor;
            }
        }else
        {
            base.UpdateNextUseIntervalTime();
        }
    }

    protected override void Update()
    {
        base.Update();
        // The tile ahead uses the direction vector's x and z as grid x and y. A vector of (1,0,0)
        // at address (3,4) checks (4,4); the int cast drops any fraction.
        int nX = m_cFieldAddress.x + (int)m_vArrowDirection.x;
        int nY = m_cFieldAddress.y + (int)m_vArrowDirection.z;

        ESEARCH_OBJECT_ID eID = TileManager.GetSearchObjectID(nX, nY);
        
        if( eID == ESEARCH_OBJECT_ID.eMETALCUBE )
        {
            //前方マスにメタルがあるので発動可能
            m_bIsFrontObject = true;
        }else if( eID == ESEARCH_OBJECT_ID.eNORMALCUBE )
        {
            // A normal-cube search ID is not enough: an actual cube object must be on the tile. If
            // none is there, m_bIsFrontObject keeps its value from the previous frame.
            if(TileManager.ExistNormalCubeObject(nX, nY) == true)
            {
                m_bIsFrontObject = true;
            }
        }
        else if( eID == ESEARCH_OBJECT_ID.eEVENT_CHARA || eID == ESEARCH_OBJECT_ID.ePLAYER || eID == ESEARCH_OBJECT_ID.eENEMY )
        {
            //再調査は壁かボックスにあたる希望が見えてきたときだけ
            //8回実行してダメなら判定続行不可能とする
            bool bContinuance = false;      //判定を続行できるか
            // A character directly ahead makes the arrow usable only if something blocks further
            // along the line behind that character.
            bool bCharaExist = false;       //キャラクターがいるか
            FieldAddress address = m_cFieldAddress;
            // Walks up to 8 steps along m_eDirection from the arrow's own tile, so step 1 is the
            // tile ahead. Cubes, a grounded closed respawn box, or a failed step count as a
            // blocker; tiles really holding characters set bCharaExist. The walk continues while a
            // step matched and stops on anything else, including an event character. Example:
            // player on tile+1, cube on tile+2, empty tile+3 gives both flags, so true. A player
            // followed by an empty tile gives false.
            for (int i = 0; i < 8;++i)
            {
                bool bRetryFlag = false;           //再判定に入るか
                //移動できなかったら終了
                if (AI_Utility.SetNextTileNum(m_eDirection, ref address.x, ref address.y) == false)
                {
                    bRetryFlag = true;
                    bContinuance = true;
                }
                eID = TileManager.GetSearchObjectID(address.x, address.y);
                //このセルに存在するものによって処理が分岐する
                if (eID == ESEARCH_OBJECT_ID.eNORMALCUBE || eID == ESEARCH_OBJECT_ID.eMETALCUBE)
                {
                    //再判定
                    bRetryFlag = true;
                    bContinuance = true;
                }
                else if (eID == ESEARCH_OBJECT_ID.ePLAYER || eID == ESEARCH_OBJECT_ID.eENEMY)
                {
                    List<Character> cCharas = PlayerManager.GetCharacter(address.x, address.y);
                    // A player or enemy search ID with no character actually listed there ends the
                    // walk.
                    if (cCharas.Count == 0)
                    {
                        break;
                    }
                    //再判定
                    bRetryFlag = true;
                    bCharaExist = true;
                }else if(eID == ESEARCH_OBJECT_ID.eRESPAWN_BOX)
                {
                    ResponseBoxController box = TileManager.GetResponseBox(address.x, address.y);
                    if(box != null)
                    {
                        // Only a box that is on the ground and not open acts as a blocker.
                        // Otherwise bRetryFlag keeps the value the step check gave it, so the walk
                        // ends unless the step itself failed.
                        if( box.IsGround() == true && box.IsOpend() == false)
                        {
                            //再判定
                            bRetryFlag = true;
                            bContinuance = true;
                        }
                    }
                }
                else
                {
                    break;
                }
                //ループ抜け処理
                if (bRetryFlag == false)
                {
                    break;
                }
            }
            if (bContinuance == true && bCharaExist == true)
            {
                m_bIsFrontObject = true;
            }
            else
            {
                m_bIsFrontObject = false;
            }
        }
        else if(eID == ESEARCH_OBJECT_ID.eRESPAWN_BOX )
        {
            //リスポーンボックス情報取得
            ResponseBoxController cBox = TileManager.GetResponseBox(nX, nY);
            // A respawn box ahead allows firing only if it exists, is grounded and is closed; a
            // missing, airborne or open box makes the arrow unusable.
            bool bContinuance = false;
            if( cBox != null )
            {
                //開閉扉が開いているかどうか
                //地面についているかどうか
                //リスポーンボックスが存在したら判定続行する
                if (cBox.IsGround() == true && cBox.IsOpend() == false )
                {
                    bContinuance = true;
                    m_bIsFrontObject = true;
                }
            }
            if(bContinuance == false)
            {
                m_bIsFrontObject = false;
            }
        }
        else if (eID == ESEARCH_OBJECT_ID.eNOT_OBJECT)
        {
            // An empty tile ahead counts as usable.
            m_bIsFrontObject = true;
        }
        else
        {
            // Any other search ID ahead makes the arrow unusable.
            m_bIsFrontObject = false;
        }

        //存在しなかったら使用できないようにする
        if (m_bIsFrontObject == false)
        {
            //アイテムを発動する情報をリセット
            ResetInvokeInstanceID();
        }

        // Counts the characters on the panel's own tile that are not moving. The loop runs from
        // the end, so RemoveAt does not skip the element that shifts into the removed slot. Three
        // characters with one moving leaves two, so m_bMultiCharacter becomes true.
        List<Character> cCharactes = PlayerManager.GetCharacter(m_cFieldAddress.x, m_cFieldAddress.y);
        if (cCharactes.Count != 0)
        {
            for(int i = (cCharactes.Count - 1); i >= 0 ; --i)
            {
                if(cCharactes[i].m_cObjectMoveAction.IsMove() == true)
                {
                    cCharactes.RemoveAt(i);
                }
            }
            if(cCharactes.Count >= 2 )
            {
                m_bMultiCharacter = true;
            }else
            {
                m_bMultiCharacter = false;
            }
        }else
        {
            m_bMultiCharacter = false;
        }
    }

    /// <summary>
    /// アイテムパネルに何かが来たら実行する処理
    /// </summary>
    public override bool Invoke(ref BaseObject cObj)
    {
        // Returns false when a character is refused or stopped, or when a cube in hit stop is
        // rejected. Every other arrival goes to _Test_ArrowToObject, and the method returns true.
        ELAYER eLayer = (ELAYER)cObj.gameObject.layer;
        // Characters on the arrow's own tile; they are used only to see whether another player's
        // character shares it.
        List<Character> cCharacters = TileManager.GetCharacters(m_cFieldAddress.x, m_cFieldAddress.y);
        NormalCube cTargetCube = null;

        //削る回数取得
        int nCutCount = (int)m_cItemInfo.item_params[0];
        //威力取得
        float fPower = m_cItemInfo.item_params[1];
        // With two or more still characters on the panel (as counted by Update), an arriving
        // character is refused outright.
        if(eLayer == ELAYER.eCHARA)
        {
            if(m_bMultiCharacter == true)
            {
                return false;
            }
        }


        // cAligndir becomes the neighbouring tile in m_eDirection: eMIN is +x, eLEFT −x, eTOP +y,
        // eBOTTOM −y. For example, an eTOP arrow at (2,5) looks at (2,6).
        FieldAddress cAligndir = m_cFieldAddress;
        switch(m_eDirection)
        {
            case EMOVE_DIRECTION.eMIN:      cAligndir.x++; break;
            case EMOVE_DIRECTION.eLEFT:     cAligndir.x--; break;
            case EMOVE_DIRECTION.eTOP:      cAligndir.y++; break;
            case EMOVE_DIRECTION.eBOTTOM:   cAligndir.y--; break;
        }
        if(eLayer == ELAYER.eCHARA)
        {

            Character cCharacter = (cObj as Character);
            //矢印にあたったとき自分より後ろに押し出したいなら
            bool bAligned = true;

            //ブロックを持っているかどうかを見る
            NormalCube cCube = TileManager.GetNormalCube(cAligndir.x, cAligndir.y);
            // A cube directly ahead blocks the push when it is settled. A falling cube never
            // blocks, and a moving cube blocks only while in hit stop.
            if (cCube)
            {
                if (cCube.m_bFallFlag)
                {
                    bAligned = false;
                }

                if (cCube.m_cMoveAction.IsMove())
                {
                    bAligned = false;
                    if (cCube.IsHitStop() == true)
                    {
                        bAligned = true;
                    }
                }

                //別のプレイヤーのキャラがいるかどうか
                bool bEnemy = false;
                // bEnemy is set if any character on the arrow tile belongs to a different player
                // than the arriving one.
                for(int i = 0; i < cCharacters.Count;++i)
                {
                    if(cCharacters[i].m_ePlayerNo != cCharacter.m_ePlayerNo)
                    {
                        bEnemy = true;
                    }
                }

                // When blocked, the character is snapped to the arrow tile's grid coordinates,
                // turned to the arrow direction, put into the damage action for CHARA_DAMAGE_TIME,
                // and the arrow SE plays. If another player's character shares the tile, none of
                // this happens. In both cases false is returned, so the character is not pushed.
                if(bAligned)
                {
                    if(bEnemy == false)
                    {
                        //矢印にあたった時の移動位置固定処理
                        if (cCharacter.m_cObjectMoveAction.IsMove())
                        {
                            // A character still mid-move has DamageFinish called before its
                            // position is overwritten and the new damage action starts.
                            cCharacter.DamageFinish();
                        }
                        Vector3 vPos = cCharacter.GetSelfTrans().localPosition;
                        vPos.x = m_cFieldAddress.x;
                        vPos.z = m_cFieldAddress.y;
                        cCharacter.GetSelfTrans().localPosition = vPos;

                        cCharacter.SetDirection(m_eDirection, EINPUT_BEHABIOR.eNOCK_UP);
                        cCharacter.m_cActions[(int)EPLAYER_ACTION.eDAMAGE].Start(cCharacter, ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_DAMAGE_TIME));
                        m_nArrowSEHundle = SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_ARROW, 0.0f);
                    }
                    return false;
                }
            }
            bool bContinuance = false;      //判定を続行できるか
            bool bCharaExist = false;       //キャラクターがいるか
            // This second walk restarts from the arrow tile and, unlike Update's, ends at the
            // first blocker (cube, grounded closed respawn box, or failed step). Characters before
            // the blocker set bCharaExist; any other tile ends the walk. Example: eMIN arrow at
            // (1,3), player at (2,3), cube at (3,3) stops the arriving character. With (2,3)
            // empty, the walk ends at step 1 and the push goes ahead.
            cAligndir = m_cFieldAddress;
            //複数体調べないと次の判定がずれてしまう
            for (int i = 0; i < 8; ++i)
            {
                //移動できなかったら終了
                if (AI_Utility.SetNextTileNum(m_eDirection, ref cAligndir.x, ref cAligndir.y) == false)
                {
                    bContinuance = true;
                }
                ESEARCH_OBJECT_ID eID = TileManager.GetSearchObjectID(cAligndir.x, cAligndir.y);
                //このセルに存在するものによって処理が分岐する
                if (eID == ESEARCH_OBJECT_ID.eNORMALCUBE || eID == ESEARCH_OBJECT_ID.eMETALCUBE)
                {
                    //再判定
                    bContinuance = true;
                }
                else if (eID == ESEARCH_OBJECT_ID.ePLAYER || eID == ESEARCH_OBJECT_ID.eENEMY)
                {
                    List<Character> cCharas = PlayerManager.GetCharacter(cAligndir.x, cAligndir.y);
                    if (cCharas.Count == 0)
                    {
                        break;
                    }
                    //再判定
                    bCharaExist = true;
                }
                else if (eID == ESEARCH_OBJECT_ID.eRESPAWN_BOX)
                {
                    ResponseBoxController box = TileManager.GetResponseBox(cAligndir.x, cAligndir.y);
                    if (box != null)
                    {
                        if (box.IsGround() == true && box.IsOpend() == false)
                        {
                            //再判定
                            bContinuance = true;
                        }
                    }
                }
                else
                {
                    break;
                }
                //ループ抜け処理
                if (bContinuance == true)
                {
                    break;
                }
            }
            // Stops the character as in the blocked case above, without the other-player check,
            // and also resets its move action sequence.
            if (bContinuance == true && bCharaExist == true)
            {
                //矢印にあたった時の移動位置固定処理
                Vector3 vPos = cCharacter.GetSelfTrans().localPosition;
                vPos.x = m_cFieldAddress.x;
                vPos.z = m_cFieldAddress.y;
                cCharacter.GetSelfTrans().localPosition = vPos;

                cCharacter.SetDirection(m_eDirection, EINPUT_BEHABIOR.eNOCK_UP);
                cCharacter.m_cActions[(int)EPLAYER_ACTION.eDAMAGE].Start(cCharacter, ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_DAMAGE_TIME));
                m_nArrowSEHundle = SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_ARROW, 0.0f);
                cCharacter.m_cObjectMoveAction.ResetSequence();
                
                return false;
            }
        }

        // A cube in hit stop is rejected and the invoke record is cleared. A cube pushed at full
        // charge uses item_params[2] as power instead of item_params[1].
        if(eLayer == ELAYER.eNORMALCUBE)
        {
            cTargetCube = cObj.GetComponent<NormalCube>();
            if (cTargetCube.IsHitStop() == true)
            {
                ResetInvokeInstanceID();
                return false;
            }
            else
            {
                if(cTargetCube.IsMaxChargePushState() == true )
                {
                    // 最大チャージ時のパワー取得
                    fPower = m_cItemInfo.item_params[2];
                }
            }
        }

        // Every arrival not returned above, character or cube, is handed to its Object_Move_Action
        // with the cut count, direction, this item's m_nUuID and power. The SE plays only when
        // that call reports true.
        Object_Move_Action targetObject_Move_Action = cObj.GetComponent<Object_Move_Action>();
        bool bArrowActivate = false;
        bArrowActivate = targetObject_Move_Action._Test_ArrowToObject(nCutCount, m_eDirection, m_nUuID, fPower, ref m_cFieldAddress);
        if (bArrowActivate == true)
        {
            m_nArrowSEHundle = SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_PANEL_ARROW, 0.0f);
        }

        // A cube already under a deceleration effect has that effect re-activated after the arrow
        // acts on it.
        if (eLayer == ELAYER.eNORMALCUBE)
        { 
            if (ItemManager.IsInvokeDeceleration(targetObject_Move_Action) == true)
            {
                ItemManager.ReActivateDeceletation(targetObject_Move_Action);
            }
        }
        

        // True is returned even when _Test_ArrowToObject reported false.
        return true;
    }

    /// <summary>
    /// 通過判定にある場合は毎Frame毎呼ばれる。
    /// </summary>
    protected override void CheckState()
    {
        // Looks for a live player character in the straight line beyond the arrow, from the next
        // tile to the grid edge, stopping at the first normal cube, item panel or metal cube. On a
        // hit the announce effect is played or kept and the method returns. Otherwise, including
        // when the player array is null, control reaches the end and stops the effect.
        base.CheckState();
        PlayerManager.PlayerCharacterData[] aPlayerArray = PlayerManager.GetCharacters();
        if(aPlayerArray != null)
        {
            switch(m_eDirection)
            {
                // 下
                case EMOVE_DIRECTION.eBOTTOM:
                    // eBOTTOM walks y down to 0. At y=4 with a cube at y=2, only y=3 is checked.
                    for(int y = m_cFieldAddress.y - 1; y >= 0; --y)
                    {
                        // キューブがある場合は終了
                        if (TileManager.ExistNormalCubeObject(m_cFieldAddress.x, y) || TileManager.ExistItemPanelObject(m_cFieldAddress.x, y) || TileManager.ExistMetalCubeObject(m_cFieldAddress.x, y) )
                        {
                            break;
                        }

                        // 同じ列にキャラクターがいる場合
                        if(CheckPlayAppearEffect(ref aPlayerArray, m_cFieldAddress.x, y) == true)
                        {
                            return;
                            
                        }
                    }
                    break;
                case EMOVE_DIRECTION.eTOP:
                    // eTOP walks y up to s_TileNum_Z − 1.
                    for (int y = m_cFieldAddress.y + 1; y < TileManager.s_TileNum_Z; ++y)
                    {
                        // キューブがある場合は終了
                        if (TileManager.ExistNormalCubeObject(m_cFieldAddress.x, y) || TileManager.ExistItemPanelObject(m_cFieldAddress.x, y) || TileManager.ExistMetalCubeObject(m_cFieldAddress.x, y))
                        {
                            break;
                        }

                        // 同じ列にキャラクターがいる場合
                        if (CheckPlayAppearEffect(ref aPlayerArray, m_cFieldAddress.x, y) == true)
                        {
                            return;

                        }
                    }
                    break;
                case EMOVE_DIRECTION.eLEFT:
                    // eLEFT walks x down to 0.
                    for (int x = m_cFieldAddress.x - 1; x >= 0; --x)
                    {
                        // キューブがある場合は終了
                        if (TileManager.ExistNormalCubeObject(x, m_cFieldAddress.y) || TileManager.ExistItemPanelObject(x, m_cFieldAddress.y) || TileManager.ExistMetalCubeObject(x, m_cFieldAddress.y))
                        {
                            break;
                        }

                        // 同じ列にキャラクターがいる場合
                        if (CheckPlayAppearEffect(ref aPlayerArray, x, m_cFieldAddress.y) == true)
                        {
                            return;

                        }
                    }
                    break;
                case EMOVE_DIRECTION.eMIN:
                    // eMIN walks x up to s_TileNum_X − 1.
                    for (int x = m_cFieldAddress.x + 1; x < TileManager.s_TileNum_X; ++x)
                    {
                        // キューブがある場合は終了
                        if (TileManager.ExistNormalCubeObject(x, m_cFieldAddress.y) || TileManager.ExistItemPanelObject(x, m_cFieldAddress.y) || TileManager.ExistMetalCubeObject(x, m_cFieldAddress.y))
                        {
                            break;
                        }

                        // 同じ列にキャラクターがいる場合
                        if (CheckPlayAppearEffect(ref aPlayerArray, x, m_cFieldAddress.y) == true)
                        {
                            return;

                        }
                    }
                    break;
            }
        }
        // Reached only when no player was found, so the announce effect ends once the line is
        // empty.
        if (m_nAppearEffectHandle != EffectManager.ERROR_HANDLE)
        {
            EffectManager.StopEffect(ref m_nAppearEffectHandle);
        }

    }

    /// <summary>
    /// アピールエフェクト再生処理実行
    /// </summary>
    /// <param name="aCharas"></param>
    /// <param name="nX"></param>
    /// <param name="nY"></param>
    private bool CheckPlayAppearEffect(ref PlayerManager.PlayerCharacterData[] aCharas, int nX,int nY)
    {
        // Checks each player slot, skipping empty and dead ones, against the tile by the
        // character's m_cAddress. The first match plays the effect and returns true; the array is
        // only read.
        for (int i = 0; i < aCharas.Length; ++i)
        {
            PlayerManager.PlayerCharacterData data = aCharas[i];
            if(data.m_bNullCharacter == true )
            {
                continue;
            }
            if(data.m_cCharacter.IsDead() == true)
            {
                continue;
            }
            if (data.m_cCharacter.m_cAddress.x == nX && data.m_cCharacter.m_cAddress.y == nY)
            {
                PlayAppearEffect();
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 歩く方向のエフェクトを再生する
    /// </summary>
    private void PlayAppearEffect()
    {
        // If the announce effect is still active, nothing restarts, so CheckState can call this
        // every frame without stacking effects.
        EffectManager.EffectData cEffectData = EffectManager.GetEffectData(ref m_nAppearEffectHandle);
        if (cEffectData != null)
        {
            if(cEffectData.m_bActive == true)
            {
                return;
            }
        }
        // The effect spawns at the arrow's position flattened to y = 0.
        Vector3 aTilePos = this.transform.localPosition;
        aTilePos.y = 0.0f;


        Effect.EEFFECTID eEffectType = Effect.EEFFECTID.eID_NULL;
        switch(m_eDirection)
        {
            case EMOVE_DIRECTION.eBOTTOM:   eEffectType = Effect.EEFFECTID.eID_ARROW_ANNOUNCE_BOTTOM;  break;
            case EMOVE_DIRECTION.eTOP:      eEffectType = Effect.EEFFECTID.eID_ARROW_ANNOUNCE_TOP;     break;
            case EMOVE_DIRECTION.eLEFT:     eEffectType = Effect.EEFFECTID.eID_ARROW_ANNOUNCE_LEFT;    break;
            case EMOVE_DIRECTION.eMIN:      eEffectType = Effect.EEFFECTID.eID_ARROW_ANNOUNCE_RIGHT;   break;
        }


        // The new handle replaces the stored one; the effect's children are then shown or hidden
        // per tile.
        m_nAppearEffectHandle = EffectManager.PlayEffect( eEffectType, ref aTilePos,true,true);
        cEffectData = EffectManager.GetEffectData(ref m_nAppearEffectHandle);

        // Child 0 is always hidden. Child k (k ≥ 1) stands for the tile k steps away in
        // m_eDirection and is shown until the first tile holding an item panel, normal cube or
        // metal cube. From that tile on, bFindTarget hides every further child. Example: eBOTTOM
        // at y=6 with a cube at y=3 shows children 1 and 2 (y=5, y=4) and hides 3 onward. This is
        // the same stop rule CheckState uses.
        Transform cChild = cEffectData.m_cTransform.GetChild(0);
        cChild.gameObject.SetActive(false);
        bool bFindTarget = false;

        // 方向が見て位置の同期を取る(同時に終了処理が働く可能性があるため)
        switch (m_eDirection)
        {
            case EMOVE_DIRECTION.eBOTTOM:
                for (int y = 1; y < cEffectData.m_cTransform.childCount; ++y)
                {
                    cChild = cEffectData.m_cTransform.GetChild(y);
                    int nY = m_cFieldAddress.y - y;
                    if (bFindTarget || TileManager.ExistItemPanelObject(m_cFieldAddress.x,nY) || TileManager.ExistNormalCubeObject(m_cFieldAddress.x,nY) ||TileManager.ExistMetalCubeObject(m_cFieldAddress.x,nY))
                    {
                        cChild.gameObject.SetActive(false);
                        bFindTarget = true;
                    }
                    else
                    {
                        cChild.gameObject.SetActive(true);
                    }

                }
                break;
            case EMOVE_DIRECTION.eTOP:
                for (int y = 1; y < cEffectData.m_cTransform.childCount; ++y)
                {
                    cChild = cEffectData.m_cTransform.GetChild(y);
                    int nY = m_cFieldAddress.y + y;
                    if (bFindTarget || TileManager.ExistItemPanelObject(m_cFieldAddress.x, nY) || TileManager.ExistNormalCubeObject(m_cFieldAddress.x, nY) || TileManager.ExistMetalCubeObject(m_cFieldAddress.x, nY))
                    {
                        cChild.gameObject.SetActive(false);
                        bFindTarget = true;
                    }
                    else
                    {
                        cChild.gameObject.SetActive(true);
                    }
                }
                break;
            case EMOVE_DIRECTION.eLEFT:
                for (int x = 1; x < cEffectData.m_cTransform.childCount; ++x)
                {
                    cChild = cEffectData.m_cTransform.GetChild(x);
                    int nX = m_cFieldAddress.x - x;
                    if (bFindTarget || TileManager.ExistItemPanelObject(nX, m_cFieldAddress.y) || TileManager.ExistNormalCubeObject(nX, m_cFieldAddress.y) || TileManager.ExistMetalCubeObject(nX, m_cFieldAddress.y))
                    {
                        cChild.gameObject.SetActive(false);
                        bFindTarget = true;
                    }
                    else
                    {
                        cChild.gameObject.SetActive(true);
                    }
                }
                break;
            case EMOVE_DIRECTION.eMIN:
                for (int x = 1; x < cEffectData.m_cTransform.childCount; ++x)
                {
                    cChild = cEffectData.m_cTransform.GetChild(x);
                    int nX = m_cFieldAddress.x + x;
                    if (bFindTarget || TileManager.ExistItemPanelObject(nX, m_cFieldAddress.y) || TileManager.ExistNormalCubeObject(nX, m_cFieldAddress.y) || TileManager.ExistMetalCubeObject(nX, m_cFieldAddress.y))
                    {
                        cChild.gameObject.SetActive(false);
                        bFindTarget = true;
                    }
                    else
                    {
                        cChild.gameObject.SetActive(true);
                    }
                }
                break;
        }

    }




    /// <summary>
    /// 方向を設定し矢印の向きを変更
    /// </summary>
    /// <param name="eDir"></param>
    
    public void SetDirection( EMOVE_DIRECTION eDir)
    {
        // Sets m_eDirection, the m_vArrowDirection vector that Update reads for the tile ahead,
        // and the model rotation together.
        m_eDirection = eDir;
        BattleUtility.GetDirectionVector(ref m_vArrowDirection, m_eDirection);

        SetRotation(eDir);
    }
    


    public override void OnItemCreate(BaseObject cObject)
    {
        // Picks the directional item ID before base.OnItemCreate runs; eMIN maps to the
        // right-pointing ID. Any other direction leaves m_eItemID as it was.
        switch(m_eDirection)
        {
            case EMOVE_DIRECTION.eBOTTOM:
                m_eItemID = Item.EITEM_ID.eID_ARROW_PANEL_DOWN;
                break;
            case EMOVE_DIRECTION.eTOP:
                m_eItemID = Item.EITEM_ID.eID_ARROW_PANEL_UP;
                break;
            case EMOVE_DIRECTION.eLEFT:
                m_eItemID = Item.EITEM_ID.eID_ARROW_PANEL_LEFT;
                break;
            case EMOVE_DIRECTION.eMIN:
                m_eItemID = Item.EITEM_ID.eID_ARROW_PANEL_RIGHT;
                break;
        }
        base.OnItemCreate(cObject);
    }

    /// <summary>
    /// 方向に合わせて回転させる
    /// </summary>
    /// <param name="eDir"></param>
    public void SetRotation(EMOVE_DIRECTION eDir)
    {
        // Yaw per direction: eLEFT 90°, eMIN −90°, eTOP −180°. eBOTTOM writes nothing, so the
        // rotation already set stays.
        switch (eDir)
        {
            case EMOVE_DIRECTION.eBOTTOM:break;
            case EMOVE_DIRECTION.eLEFT: transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f); break;
            case EMOVE_DIRECTION.eMIN: transform.localRotation = Quaternion.Euler(0.0f, -90.0f, 0.0f); break;
            case EMOVE_DIRECTION.eTOP: transform.localRotation = Quaternion.Euler(0.0f, -180.0f, 0.0f); break;
        }
    }

    /// <summary>
    /// 前にひとつでもマスがあるかどうかを返す。
    /// </summary>
    /// <returns></returns>
    public bool IsForntObject()
    {
        // Returns the value from the most recent Update.
        return m_bIsFrontObject;
    }

    protected override void Death()
    {
        base.Death();
        // Removed from TileManager's item-status list after the base death handling.
        TileManager.RemoveItemStatusObject(this);
    }

    public override void Reset()
    {
        base.Reset();
        // Stops the announce effect so it does not carry past the reset.
        EffectManager.StopEffect(ref m_nAppearEffectHandle);
    }
}
