/*
 * Implements a panel whose Invoke passes every arriving object the factor (100 − item_params[0]) /
 * 100 through OnLostPanel, so 30 gives 0.7, and always returns true.
 */
using UnityEngine;

public class Item_Lost : ItemObject
{

    private ECHARACTER_NO m_eNo = ECHARACTER_NO.eNONE;

    public Item_Lost() : base()
    {
        
    }

    protected override void DoAwake()
    {
        m_eItemID = Item.EITEM_ID.eID_LOST_PANEL;
    }

    protected override void Create()
    {
        base.Create();
    }

    public override void Initialize()
    {
        
    }
    

    public override bool Invoke( ref BaseObject cObj )
    {
        float fPower = (100.0f - m_cItemInfo.item_params[0]) / 100.0f;
        //落下したときの最大高さUPの設定
        cObj.OnLostPanel(fPower);
        return true;
    }
}
