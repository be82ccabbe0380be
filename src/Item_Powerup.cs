/// <summary>
/// A power-up item lying on the grid that a character collects on contact. OnItemCreate snaps it to
/// the grid cell of the object that spawned it, or removes it if that cell is unusable, and starts
/// its looping animation and appeal effect. Invoke applies the item's bonus to the character and
/// starts a one-second pickup animation that Update plays out, moving toward the character and
/// shrinking, then calling Death, which also unregisters it from TileManager.
/// </summary>
public class Item_Powerup : ItemObject
{
    /// <summary>
    /// True during the pickup animation; it blocks a second Invoke and drives the motion in Update.
    /// </summary>
    private bool m_bUserItem = false;

    private float m_fStartTime = 0.0f;
    private float m_fVelocityY = 0.0f;

    private Character m_cTargetChara = null;

    private UnityEngine.Animation m_cAnimation = null;

    private int m_nEffectHandle = -1;

    public Item_Powerup()
    {
    }

    public override void Initialize()
    {
    }

    protected override void DoAwake()
    {
        this.m_cAnimation = this.GetComponent<UnityEngine.Animation>();
    }

    protected override void Update()
    {
        base.Update();

        if(this.m_bUserItem == true)
        {
            // Vertical speed starts at 20 and drops by 20 per second, so the item rises for the
            // whole second, slowing to a stop as it ends.
            this.m_fVelocityY -= 20.0f * GlobalParam.s_DeltaTime;

            UnityEngine.Vector3 cVec = (this.m_cTargetChara.transform.localPosition - this.transform.localPosition).normalized;

            this.transform.localPosition += this.m_fVelocityY * GlobalParam.vUp * GlobalParam.s_DeltaTime;
            // It also drifts toward the target character at 10 units per second along the current
            // direction.
            this.transform.localPosition += cVec * 10.0f * GlobalParam.s_DeltaTime;

            // Progress over one second from pickup; Vector3.Lerp clamps it, so scale goes from 1
            // to 0.3 and then holds.
            float fLerp = (GlobalParam.s_Time - this.m_fStartTime) / 1.0f;

            this.transform.localScale = UnityEngine.Vector3.Lerp(GlobalParam.vOne, new UnityEngine.Vector3(0.3f,0.3f,0.3f), fLerp);

            if(fLerp >= 1.0f)
            {
                this.Death();

                this.m_bUserItem = false;
                this.m_cTargetChara = null;
            }
        }
    }

    protected override void UsedItem()
    {
    }

    /// <summary>
    /// Returns false if already picked up or the object isn't a Character on a character layer.
    /// Each listed item ID hands item_params[0], plus item_params[1] for the ultimate disk, to the
    /// matching Character method; other IDs change nothing but still start the pickup.
    /// </summary>
    public override bool Invoke( ref BaseObject cObj )
    {
        if(this.m_bUserItem == true)
        {
            return false;
        }

        ELAYER eLayer = (ELAYER)cObj.gameObject.layer;

        if (eLayer != ELAYER.eCHARA && eLayer != ELAYER.eCHARAEVOLUTION)
        {
            return false;
        }

        Character cChara = cObj.GetComponent<Character>();

        if (cChara == null)
        {
            return false;
        }

        if (this.m_eItemID == Item.EITEM_ID.eID_OIL_POWER_UP)
        {
            cChara.CubePushPowerUp((int)this.m_cItemInfo.item_params[0]);
        }
        else if (this.m_eItemID == Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP)
        {
            cChara.JunkSuctionPowerUp(this.m_cItemInfo.item_params[0], false);
        }
        else if (this.m_eItemID == Item.EITEM_ID.eID_EVOLUTION)
        {
            cChara.AcquireLevelupItem(false);
        }
        else if (this.m_eItemID == Item.EITEM_ID.eID_MOVE_SPEED_UP)
        {
            cChara.MoveSpeedPowerup(this.m_cItemInfo.item_params[0]);
        }
        else if (this.m_eItemID == Item.EITEM_ID.eID_ULTIMATE_DISK)
        {
            cChara.OnUltimateItem(this.m_cItemInfo.item_params[0], (int)this.m_cItemInfo.item_params[1]);
        }
        else if (this.m_eItemID == Item.EITEM_ID.eID_LIFE_UP)
        {
            cChara.AcquireLifeUp((int)this.m_cItemInfo.item_params[0]);
        }

        // Stops the appeal effect and loop animation, and records the target, start time and speed
        // that Update uses.
        EffectManager.StopEffect(ref this.m_nEffectHandle);

        this.m_bUserItem = true;
        this.m_fStartTime = GlobalParam.s_Time;
        this.m_fVelocityY = 20.0f;
        this.m_cTargetChara = cChara;
        this.m_cAnimation.Stop();

        return true;
    }

    public override void OnItemCreate(BaseObject cObject)
    {
        base.OnItemCreate(cObject);

        // The grid cell comes from the origin's world position rounded to whole numbers; a metal
        // cube in that cell removes the item at once.
        int nX = BattleUtility.RoundToInt(cObject.GetSelfTrans().position.x);
        int nZ = BattleUtility.RoundToInt(cObject.GetSelfTrans().position.z);

        if(TileManager.ExistMetalCubeObject(nX, nZ))
        {
            this.Death();

            return;
        }

        FieldAddress cFieldAddress = new FieldAddress(cObject.transform.localPosition.x, cObject.transform.localPosition.z);

        // Outside the field the item survives only when the origin is a NormalCube, and is shifted
        // one cell by the cube's move direction: a cube at x 5 moving eLEFT places the item at x
        // 6. Any other origin removes it.
        if (BattleUtility.IsFieldOutPosition(ref cFieldAddress))
        {
            // 地面外ならキューブに乗ってるかもしれないので良しとする
            NormalCube cNormalCube = cObject as NormalCube;

            if(cNormalCube != null)
            {
                EMOVE_DIRECTION eMoveDir = cNormalCube.GetMoveDir();

                switch (eMoveDir)
                {
                    case EMOVE_DIRECTION.eMIN: { nX -= 1; } break;
                    case EMOVE_DIRECTION.eLEFT: { nX += 1; } break;
                    case EMOVE_DIRECTION.eTOP: { nZ -= 1; } break;
                    case EMOVE_DIRECTION.eBOTTOM: { nZ += 1; } break;
                }
            }
            else
            {
                this.Death();

                return;
            }
        }

        this.SetFieldAddress(nX, nZ);

        // Sits at height 0.1 above the cell, at full scale.
        UnityEngine.Vector3 cPos = new UnityEngine.Vector3((float)nX, 0.1f, (float)nZ);

        this.transform.localPosition = cPos;
        this.transform.localScale = GlobalParam.vOne;

        this.SetState(ItemObject.EITEM_STATE.eOPARATE);

        this.m_cAnimation.PlayQueued("objmt_item_power_up_lp", UnityEngine.QueueMode.PlayNow);

        // The ultimate disk gets its own appeal effect; SetVisible restarts the regular one for
        // every item.
        if (this.m_eItemID == Item.EITEM_ID.eID_ULTIMATE_DISK)
        {
            this.m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_APPEAL_ITEM_BOX_ULTIMATE, ref cPos, true, true);
        }
        else
        {
            this.m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_APPEAL_ITEM_BOX, ref cPos, true, true);
        }
    }

    public override void SetVisible( bool bVisible )
    {
        base.SetVisible(bVisible);

        if (bVisible == true)
        {
            UnityEngine.Vector3 cPos = this.transform.localPosition;

            this.m_nEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_APPEAL_ITEM_BOX, ref cPos, true, true);

            this.m_cAnimation.PlayQueued("objmt_item_power_up_lp", UnityEngine.QueueMode.PlayNow);
        }
        else
        {
            this.m_cAnimation.Stop();
            EffectManager.StopEffect(ref this.m_nEffectHandle);
        }
    }

    /// <summary>
    /// Besides the base handling, unregisters from TileManager so its cell can hold a new item.
    /// </summary>
    protected override void Death()
    {
        base.Death();

        TileManager.RemoveItemStatusObject(this);
    }

    /// <summary>
    /// Returns the item to idle for reuse: stops animation and effect and ends any pickup in
    /// progress.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        this.m_cAnimation.Stop();
        EffectManager.StopEffect(ref this.m_nEffectHandle);
        this.m_bUserItem = false;
        this.m_cTargetChara = null;
    }
}
