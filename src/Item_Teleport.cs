/// <summary>
/// One of two linked teleport panels; each holds its partner and a type A or B that picks its
/// material. Invoke moves an object onto the partner panel only when neither panel holds a
/// reference object, then marks both with it. CheckLeave clears a panel's reference once the object
/// is at least 0.5 units away, so an arriving object isn't sent straight back until it has stepped
/// off.
/// </summary>
public class Item_Teleport : ItemObject
{
    public enum ETYPE
    {
        eNONE = -1,
        eTYPE_A,
        eTYPE_B,
    }

    /// <summary>
    /// Materials for type A (index 0) and type B (index 1).
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.Material[] m_aMaterals = null;

    private Item_Teleport m_cPair_Teleport = null;

    /// <summary>
    /// Object last on this panel or sent to it; while either panel holds one, teleporting through
    /// the pair is blocked.
    /// </summary>
    private BaseObject m_cRefObj = null;

    private ETYPE m_eTeleType = ETYPE.eNONE;

    private int m_nIdleEffectHandle = -1;
    private int m_nSendEffectHandle = -1;
    private int m_nReceiverEffectHandle = -1;

    public Item_Teleport()
    {
    }

    protected override void DoAwake()
    {
        this.m_eItemID = Item.EITEM_ID.eID_TELEPORT_PANEL;
        this.m_eType = ItemObject.EITEM_TYPE.eTELEPORT;
    }

    protected override void Create()
    {
        base.Create();
    }

    public override void Initialize()
    {
    }

    /// <summary>
    /// Links this panel to its partner and sets its type and material; Invoke and CheckBeSkipped
    /// read the partner, so it must be set before use.
    /// </summary>
    public void Initialize( Item_Teleport cTeleport, ETYPE eType )
    {
        this.m_cPair_Teleport = cTeleport;
        this.m_eTeleType = eType;
        this.SetMaterial(eType);

        this.Initialize();
    }

    private void SetMaterial( ETYPE eType )
    {
        UnityEngine.Renderer cRender = this.GetComponentInChildren<UnityEngine.Renderer>();

        // eNONE leaves the renderer's material unchanged.
        switch (eType)
        {
            case ETYPE.eTYPE_A: { cRender.material = this.m_aMaterals[0]; } break;
            case ETYPE.eTYPE_B: { cRender.material = this.m_aMaterals[1]; } break;
        }
    }

    public override bool Invoke(ref BaseObject cObj)
    {
        if (this.CheckBeSkipped() == true)
        {
            // Shares the object, its invoke instance ID and hit flag with the partner, so the
            // partner treats the arrival as already handled.
            this.m_cRefObj = cObj;     
            this.m_cPair_Teleport.m_cRefObj = cObj;
            this.m_cPair_Teleport.m_nInvokeInstanceID = this.m_nInvokeInstanceID;
            this.m_cPair_Teleport.m_bHitItem = this.m_bHitItem;

            UnityEngine.Vector3 cPos = this.m_cPair_Teleport.GetSelfTrans().localPosition;
            cObj.OnTeleportPanel(ref cPos);

            SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_PANEL_TELEPORT, 0);

            UnityEngine.Vector3 cFrontPos = this.GetSelfTrans().localPosition;

            this.m_nSendEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_WARP_SRC_01, ref cFrontPos, true, true);
            this.m_nReceiverEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_WARP_DST_01, ref cPos, true, true);

            return true;
        }
        
        // An object is already registered: record it on both panels and don't teleport.
        this.m_cRefObj = cObj;
        this.m_cPair_Teleport.m_cRefObj = cObj;

        return false;
    }

    public void SetTeleType( ETYPE eType )
    {
        this.m_eTeleType = eType;
    }

    public void SetPair_Teleport( Item_Teleport cTeleport )
    {
        this.m_cPair_Teleport = cTeleport;
    }

    public void PlayIdleEffect()
    {
        UnityEngine.Vector3 cPos = this.GetSelfTrans().localPosition;
        this.m_nIdleEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_WARP_RDY_01, ref cPos, true, true);
    }

    public ETYPE GetTeleType()
    {
        return this.m_eTeleType;
    }

    /// <summary>
    /// Stops only the three effects; the pairing and reference object stay set.
    /// </summary>
    public override void Reset()
    {
        EffectManager.StopEffect(ref this.m_nIdleEffectHandle);
        EffectManager.StopEffect(ref this.m_nSendEffectHandle);
        EffectManager.StopEffect(ref this.m_nReceiverEffectHandle);
    }

    public bool CheckBeSkipped()
    {
        if(this.m_cRefObj == null && this.m_cPair_Teleport.m_cRefObj == null)
        {
            return true;
        }

        return false;
    }

    public override bool CheckLeave()
    {
        if(this.m_cRefObj == null)
        {
            return false;
        }

        UnityEngine.Vector3 cPos = this.GetSelfTrans().localPosition;
        UnityEngine.Vector3 cRefPos = this.m_cRefObj.GetSelfTrans().localPosition;

        // Squared distance is compared with 0.5 squared: an object 0.6 away gives 0.36, which is
        // at least 0.25, so the reference clears.
        float fDist = (cPos - cRefPos).sqrMagnitude;

        if(fDist >= 0.5f * 0.5f)
        {
            this.m_cRefObj = null;

            return true;
        }

        return false;
    }

    public Item_Teleport GetPairTeleport()
    {
        return this.m_cPair_Teleport;
    }
}
