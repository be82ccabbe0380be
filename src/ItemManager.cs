/// <summary>
/// Decides whether a cube drops an item by running a lottery over that cube's per-item rates,
/// builds shop items by ID, looks up item and item-shop rows in the loaded database, and runs timed
/// slowdowns on moving objects. The static methods reach the singleton Instance for shared state: a
/// list of active slowdowns that Update ticks every frame, and a count of life-up drops that Reset
/// clears. InvokeDeceleration adds or refreshes entries, ReActivateDeceletation reapplies a stored
/// scale to a newly started tween, and UpdateDeceleration restores normal speed and stops the
/// effect when an entry expires or its target is gone.
/// </summary>
public class ItemManager : ManagerBase<ItemManager>
{
    /// <summary>
    /// アイテムパラメータ(ItemInfo.item_params)の添字
    /// </summary>
    public enum EITEMPARAM
    {
        /// <summary>
        /// All three values are 0, so every listed item type reads its main strength from
        /// item_params[0]; Item_Powerup reads that same index, and index 1 only for the ultimate
        /// disk.
        /// </summary>
        eID_OIL_POWER_UP_DEC_SPEED = 0,         // 油：押す力の上昇値
        eID_HAND_CLEANER_POWER_UP_VALUE = 0,    // 掃除機：吸い込み半径の上昇値
        eID_MOVE_UP_VALUE = 0,                  // 移動速度の上昇値
    }

    /// <summary>
    /// One active slowdown. m_cTargetObjectMove is always set and is the key matched by instance
    /// ID; one of m_cTargetChara or m_cTargetCube is set, and which one decides how
    /// UpdateDeceleration restores speed.
    /// </summary>
    private class DecelerationStackData
    {
        public Object_Move_Action m_cTargetObjectMove = null;
        public Character m_cTargetChara = null;
        public NormalCube m_cTargetCube = null;

        /// <summary>
        /// Scale applied to the move tween and, for characters, to move speed;
        /// ReActivateDeceletation puts this same value back on a newly started tween.
        /// </summary>
        public float m_fTimeScale = 0.0f;

        /// <summary>
        /// Duration in seconds. m_fElapsedEffectTime grows by the frame delta and the entry ends
        /// once it passes this value, so setting elapsed back to 0 extends the slowdown by a full
        /// duration.
        /// </summary>
        public float m_fEffectTime = 0.0f;
        public float m_fElapsedEffectTime = 0.0f;

        /// <summary>
        /// Handle from EffectManager.PlayEffect for the visual shown while slowed; StopEffect takes
        /// it by ref when the entry is removed.
        /// </summary>
        public int m_nEffectHandle = -1;
    }

    /// <summary>
    /// Shared buffer of ten rates, one per lottery result 0–9; being static, it is reused by every
    /// LotteryCreateItem call.
    /// </summary>
    private static int[] m_aItemLotteryArray = new int[10];

    /// <summary>
    /// Active slowdowns, at most one per GameObject, because InvokeDeceleration refreshes a
    /// matching entry instead of adding another.
    /// </summary>
    private System.Collections.Generic.List<DecelerationStackData> m_lstStackList = new System.Collections.Generic.List<DecelerationStackData>();

    /// <summary>
    /// Life-up items dropped so far; compared with the stage's life_up_item_max_num and cleared by
    /// Reset.
    /// </summary>
    int m_nCurrentLifeUpItemCount = 0;

    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eITEM_MANAGER;
    }

    private void Update()
    {
        this.UpdateDeceleration();
    }

    /// <summary>
    /// Returns true only when an item was created and placed on the cube via OnItemCreate; false
    /// when items can't be created, the cube's cell already holds one, the cube has no info, the
    /// drawn slot's item can't be made, or the result is outside 0–9.
    /// </summary>
    public static bool LotteryCreateItem(NormalCube cCreateObject)
    {
        if(TileManager.CanCreateItemStatusUp() == false)
        {
            return false;
        }

        if(TileManager.ExistItemStatusObject(cCreateObject.m_cFieldAddress.x, cCreateObject.m_cFieldAddress.y) == true)
        {
            return false;
        }

        SelroZa.CubeInfo cCubeInfo =  cCreateObject.GetSelfCubeInfo();

        if(cCubeInfo == null)
        {
            return false;
        }

        // Zero every slot first so rates from a previous call don't carry over into slots this
        // call leaves untouched.
        for (int i = 0; i < m_aItemLotteryArray.Length; ++i)
        {
            m_aItemLotteryArray[i] = (int)0;
        }

        // Only local battle applies the battle item settings; in every other mode the four toggled
        // items always get their cube rates.
        bool bItemLotteryFlag = (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE) ? true : false;

        // In local battle a slot is filled only when item appearance is on overall and that item's
        // own flag is set; otherwise it stays 0.
        if (GameParam.GetBattleItemParam().m_bAppear == true || !bItemLotteryFlag)
        {
            // 油
            if (GameParam.GetBattleItemParam().m_abItemAppear[0] || !bItemLotteryFlag) {m_aItemLotteryArray[0] = cCubeInfo.create_item_rates[0]; }
            // 掃除機
            if (GameParam.GetBattleItemParam().m_abItemAppear[1] || !bItemLotteryFlag) {m_aItemLotteryArray[1] = cCubeInfo.create_item_rates[1]; }
            // Flags, cube rates and slots don't line up one to one: flag 2 fills slot 3 (move
            // speed) from rate 2, flag 3 fills slot 4 (ultimate disk) from rate 4, and slot 2 is
            // filled from rate 3 further down.
            if (GameParam.GetBattleItemParam().m_abItemAppear[2] || !bItemLotteryFlag) {m_aItemLotteryArray[3] = cCubeInfo.create_item_rates[2]; }
            if (GameParam.GetBattleItemParam().m_abItemAppear[3] || !bItemLotteryFlag) {m_aItemLotteryArray[4] = cCubeInfo.create_item_rates[4]; }
        }

        // ミッション
        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            // ライフ回復
            EBATTLE_MODE eCurMode = BattleManager.GetBattleMode();
            // Life-up gets a rate only in mission mode during survival or boss battles; elsewhere
            // slot 5 stays 0.
            if (eCurMode == EBATTLE_MODE.eSURVIVAL ||
                eCurMode == EBATTLE_MODE.eBOSS)
            {
                m_aItemLotteryArray[5] = cCubeInfo.create_item_rates[5];
            }
        }

        // Slots 2 and 6–9 (evolution and the four change-block items) take their cube rates in
        // every mode, ignoring the battle item settings.
        m_aItemLotteryArray[2] = cCubeInfo.create_item_rates[3];

        m_aItemLotteryArray[6] = cCubeInfo.create_item_rates[6];
        m_aItemLotteryArray[7] = cCubeInfo.create_item_rates[7];
        m_aItemLotteryArray[8] = cCubeInfo.create_item_rates[8];
        m_aItemLotteryArray[9] = cCubeInfo.create_item_rates[9];

        // The returned index selects the case below, so slot order above must match the case
        // numbers.
        int nRes = GameParamUtil.Lottery(ref m_aItemLotteryArray);

        ItemObject cItem = null;

        switch (nRes)
        {
            case 0: 
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_OIL);
                cItem.OnItemCreate(cCreateObject);

                return true;
            }

            case 1:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_HAND_CLEANER);
                cItem.OnItemCreate(cCreateObject);

                return true;
            }

            case 2:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_EVOLUTION);
                cItem.OnItemCreate(cCreateObject);

                return true;
            }

            case 3:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_MOVE_SPEED);
                cItem.OnItemCreate(cCreateObject);

                return true;
            }
            case 4:
            {
                // May return null, in which case nothing drops and the method returns false; the
                // lottery passes true here while the shop passes false.
                cItem = TileManager.CreateUltimateDisk(EOBJECT_TYPE.eITEM_ULTIMATE, true);
                if (cItem != null)
                {
                    cItem.OnItemCreate(cCreateObject);
                    return true;
                }
                return false;
            }
            case 5:
            {
                // Caps life-ups per stage: with life_up_item_max_num 2, the first two draws of
                // slot 5 create items and raise the count to 2, and later draws return false until
                // Reset.
                if (ManagerBase<ItemManager>.Instance.m_nCurrentLifeUpItemCount < StageManager.GetCurrentStage().life_up_item_max_num)
                {
                    ManagerBase<ItemManager>.Instance.m_nCurrentLifeUpItemCount ++;

                    cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_LIFEUP);
                    cItem.OnItemCreate(cCreateObject);

                    return true;
                }
                return false;
            }
            case 6:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_BOMB);
                cItem.OnItemCreate(cCreateObject);
                return true;
            }
            case 7:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_SLOW);
                cItem.OnItemCreate(cCreateObject);
                return true;
            }
            case 8:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_COUNT);
                cItem.OnItemCreate(cCreateObject);
                return true;
            }
            case 9:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_MY);
                cItem.OnItemCreate(cCreateObject);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a shop item for the requested ID and returns it after OnItemCreate with the shop as
    /// origin; IDs not listed return null.
    /// </summary>
    public static ItemObject GetShopItem(ItemShop cShop, Item.EITEM_ID eItem)
    {
        ItemObject cItem = null;

        switch(eItem)
        {
            case Item.EITEM_ID.eID_OIL_POWER_UP:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_OIL);
                cItem.OnItemCreate(cShop);

                return cItem;
            }
            case Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_HAND_CLEANER);
                cItem.OnItemCreate(cShop);

                return cItem;
            }
            case Item.EITEM_ID.eID_EVOLUTION:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_EVOLUTION);
                cItem.OnItemCreate(cShop);

                return cItem;
            }
            case Item.EITEM_ID.eID_MOVE_SPEED_UP:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_MOVE_SPEED);
                cItem.OnItemCreate(cShop);

                return cItem;
            }
            case Item.EITEM_ID.eID_ULTIMATE_DISK:
            {
                // If no ultimate disk can be made, an oil item is offered instead, so the shop
                // still gets an item.
                cItem = TileManager.CreateUltimateDisk(EOBJECT_TYPE.eITEM_ULTIMATE, false);
                if (cItem == null)
                {
                    cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_OIL);
                    cItem.OnItemCreate(cShop);

                    return cItem;
                }
                cItem.OnItemCreate(cShop);
                return cItem;
            }
            case Item.EITEM_ID.eID_LIFE_UP:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_LIFEUP);
                cItem.OnItemCreate(cShop);
                return cItem;
            }
            case Item.EITEM_ID.eID_CHANGE_BLOCK_BOMB:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_BOMB);
                cItem.OnItemCreate(cShop);
                return cItem;
            }
            case Item.EITEM_ID.eID_CHANGE_BLOCK_SLOW:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_SLOW);
                cItem.OnItemCreate(cShop);
                return cItem;
            }
            case Item.EITEM_ID.eID_CHANGE_BLOCK_COUNT:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_COUNT);
                cItem.OnItemCreate(cShop);
                return cItem;
            }
            case Item.EITEM_ID.eID_CHANGE_BLOCK_MY:
            {
                cItem = TileManager.CreateItemStatusObject(EOBJECT_TYPE.eITEM_CHANGEBLOCK_MY);
                cItem.OnItemCreate(cShop);
                return cItem;
            }
        }

        return null;
    }

    public static bool IsLoaded()
    {
        if (DatabaseManager.IsLoaded(SelroZa.EDB_ID.eID_ITEM) == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Linear search of the loaded item table; returns the first row whose id equals the enum
    /// value, or null when none matches.
    /// </summary>
    public static SelroZa.ItemInfo GetItemData(Item.EITEM_ID eID)
    {
        for (int i = 0; i < DatabaseManager.s_cItem.data.Length; ++i)
        {
            if (DatabaseManager.s_cItem.data[i].id == (int)eID)
            {
                return DatabaseManager.s_cItem.data[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same linear search over the item-shop table, returning null when no row matches.
    /// </summary>
    public static SelroZa.ItemShopInfo GetItemShopData(Item.EITEM_SHOP_ID eID)
    {
        for (int i = 0; i < DatabaseManager.s_cItemShop.data.Length; ++i)
        {
            if (DatabaseManager.s_cItemShop.data[i].id == (int)eID)
            {
                return DatabaseManager.s_cItemShop.data[i];
            }
        }

        return null;
    }

    /// <summary>
    /// True when any active slowdown targets the same GameObject, compared by instance ID.
    /// </summary>
    public static bool IsInvokeDeceleration(Object_Move_Action cMoveAction)
    {
        UnityEngine.GameObject cObj = cMoveAction.gameObject;
        System.Collections.Generic.List<DecelerationStackData> cList = ManagerBase<ItemManager>.Instance.m_lstStackList;
        int nInstaceID = cObj.GetInstanceID();

        for(int i = 0; i < cList.Count; ++i)
        {
            if(cList[i].m_cTargetObjectMove.gameObject.GetInstanceID() == nInstaceID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test keyed by the character's GameObject, matched against each entry's move-action
    /// GameObject.
    /// </summary>
    public static bool IsInvokeDeceleration(Character cChara)
    {
        UnityEngine.GameObject cObj = cChara.gameObject;
        System.Collections.Generic.List<DecelerationStackData> cList = ManagerBase<ItemManager>.Instance.m_lstStackList;
        int nInstaceID = cObj.GetInstanceID();

        for(int i = 0; i < cList.Count; ++i)
        {
            if(cList[i].m_cTargetObjectMove.gameObject.GetInstanceID() == nInstaceID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reapplies a stored slowdown to the action's current tween, for a move that starts while the
    /// entry is still active; does nothing if the object has no entry or no current sequence data.
    /// </summary>
    public static void ReActivateDeceletation( Object_Move_Action cAction)
    {
        int nIndex = -1;

        System.Collections.Generic.List<DecelerationStackData> cList = ManagerBase<ItemManager>.Instance.m_lstStackList;

        for (int i = 0; i < cList.Count; ++i)
        {
            if (cAction.gameObject.GetInstanceID() == cList[i].m_cTargetObjectMove.gameObject.GetInstanceID())
            {
                nIndex = i;
                break;
            }
        }

        if(nIndex == -1)
        {
            return;
        }

        if(cList.Count > nIndex)
        {
            Object_Move_Action.SeqData cSeqData = cAction.GetApplySeqData();

            if(cSeqData != null)
            {
                float fTimeScale = cList[nIndex].m_fTimeScale;

                DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, fTimeScale);
            }
        }
    }

    /// <summary>
    /// Starts a slowdown of fTimeScale for fEffectTime seconds. If the object is already slowed,
    /// only its timer restarts and the original scale stays. Characters are slowed in both move
    /// speed and tween, cubes only in their tween; objects that are neither get no entry.
    /// </summary>
    public static void InvokeDeceleration( Object_Move_Action cMoveAction, float fTimeScale, float fEffectTime )
    {
        System.Collections.Generic.List<DecelerationStackData> cList = ManagerBase<ItemManager>.Instance.m_lstStackList;

        UnityEngine.GameObject cObj = cMoveAction.gameObject;
        ELAYER eLayer = (ELAYER)cObj.layer;

        for (int i = 0; i < cList.Count; ++i)
        {
            if(cList[i].m_cTargetObjectMove.gameObject.GetInstanceID() == cMoveAction.gameObject.GetInstanceID())
            {
                cList[i].m_fElapsedEffectTime = 0.0f;

                return;
            }
        }

        // The slowdown effect attaches to this transform with zero offset and no rotation.
        UnityEngine.Transform cTransform = cMoveAction.transform;
        UnityEngine.Vector3 vOffset = GlobalParam.vZero;
        UnityEngine.Quaternion qRot = GlobalParam.qIdentity;

        // Character layers need a Character component; without one nothing is slowed or recorded.
        if (eLayer == ELAYER.eCHARA || eLayer == ELAYER.eCHARAEVOLUTION)
        {
            Character cChara = cObj.GetComponent<Character>();

            if(cChara != null)
            {
                cChara.SetMoveSpeedScale(fTimeScale);
                Object_Move_Action.SeqData cSeqData = cMoveAction.GetApplySeqData();
                if(cSeqData != null)
                {
                    DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, fTimeScale);
                }

                cList.Add(new DecelerationStackData()
                {
                    m_cTargetChara = cChara,
                    m_cTargetCube = null,
                    m_cTargetObjectMove = cMoveAction,
                    m_fElapsedEffectTime = 0.0f,
                    m_fEffectTime = fEffectTime,
                    m_fTimeScale = fTimeScale,
                    m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_DECELERATION, ref cTransform, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true)
                });
            }
        }
        else
        {
            // Any other layer counts only if it carries a NormalCube.
            NormalCube cNormalCube = cObj.GetComponent<NormalCube>();

            if (cNormalCube != null)
            {
                Object_Move_Action.SeqData cSeqData = cMoveAction.GetApplySeqData();

                if(cSeqData != null)
                {
                    DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, fTimeScale);

                    cList.Add(new DecelerationStackData()
                    {
                        m_cTargetChara = null,
                        m_cTargetCube = cNormalCube,
                        m_cTargetObjectMove = cMoveAction,
                        m_fEffectTime = fEffectTime,
                        m_fElapsedEffectTime = 0.0f,
                        m_fTimeScale = fTimeScale,
                        m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_DECELERATION, ref cTransform, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true)
                    });
                }
                else
                {
                    // A cube with no running move sequence is still recorded so its timer and
                    // effect run; only the tween scale step is skipped.
                    cList.Add(new DecelerationStackData()
                    {
                        m_cTargetChara = null,
                        m_cTargetCube = cNormalCube,
                        m_cTargetObjectMove = cMoveAction,
                        m_fEffectTime = fEffectTime,
                        m_fElapsedEffectTime = 0.0f,
                        m_fTimeScale = fTimeScale,
                        m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_PANEL_DECELERATION, ref cTransform, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true)
                    });
                }
            }
        }
    }

    /// <summary>
    /// Called from Update every frame. At most one entry is removed per frame, since each removal
    /// breaks out of the loop; other finished entries wait for later frames.
    /// </summary>
    private void UpdateDeceleration()
    {
        for (int i = 0; i < m_lstStackList.Count; ++i)
        {
            m_lstStackList[i].m_fElapsedEffectTime += GlobalParam.s_DeltaTime;

            // Expiry check: with fEffectTime 3, the entry ends on the first frame where elapsed
            // exceeds 3; tween and character speed return to 1 and the effect stops.
            if(m_lstStackList[i].m_fElapsedEffectTime > m_lstStackList[i].m_fEffectTime)
            {
                Object_Move_Action.SeqData cSeqData = m_lstStackList[i].m_cTargetObjectMove.GetApplySeqData();
                if(cSeqData != null)
                {
                    DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, 1.0f);
                }

                if(m_lstStackList[i].m_cTargetChara != null)
                {
                    m_lstStackList[i].m_cTargetChara.SetMoveSpeedScale(1.0f);
                }

                EffectManager.StopEffect(ref m_lstStackList[i].m_nEffectHandle);
                m_lstStackList.RemoveAt(i);

                break;
            }

            // キャラのdisableは許可してるが、その位置で更新を止めているのでDestroyのときのみ判定しています			
            if (m_lstStackList[i].m_cTargetChara != null && m_lstStackList[i].m_cTargetChara.IsDead())
            {
                // A dead character gets its move speed scale restored and its effect stopped; the
                // tween scale is not touched on this path.
                m_lstStackList[i].m_cTargetChara.SetMoveSpeedScale(1.0f);

                EffectManager.StopEffect(ref m_lstStackList[i].m_nEffectHandle);
                m_lstStackList.RemoveAt(i);

                break;
            }

            // ブロックはキャラ方式でなくMoveActionでDestroyしているので
            if (m_lstStackList[i].m_cTargetCube != null && m_lstStackList[i].m_cTargetCube.IsDestroyed())
            {
                // A destroyed cube has only its tween scale restored, as it has no character speed
                // to reset.
                Object_Move_Action.SeqData cSeqData = m_lstStackList[i].m_cTargetObjectMove.GetApplySeqData();
                if (cSeqData != null)
                {
                    DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, 1.0f);
                }

                EffectManager.StopEffect(ref m_lstStackList[i].m_nEffectHandle);
                m_lstStackList.RemoveAt(i);

                break;
            }
        }
    }

    /// <summary>
    /// Clears the life-up drop count so the per-stage cap starts over; slowdown entries are left as
    /// they are.
    /// </summary>
    public static void Reset()
    {
        ManagerBase<ItemManager>.Instance.m_nCurrentLifeUpItemCount = 0;
    }
}
