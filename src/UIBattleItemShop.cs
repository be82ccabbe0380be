/*
 * Shows, above up to three item shops, the icon of the item on sale and its point cost.
 * ShowShopBuyItem binds a free slot to a shop, or reuses the slot already bound to it by m_nUuID,
 * then sets the icon and text and places the slot at once. UpdateUI keeps each bound slot over its
 * shop every frame. HideShopBuyItem frees one shop's slot and Close frees them all, parking each
 * at the disabled position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleItemShop : UIPartsBase
{
    private UIItemShopData[] m_aItemShopList = new UIItemShopData[3];

    // ------------------------------------------------------------ 
    // Summary  : 必要点数
    // ------------------------------------------------------------ 
    private class UIItemShopData
    {
        public RectTransform m_cRectTrans;
        public Text m_cPointText;
        public Image m_cItemIcon;
        /// <summary>
        /// Shop this slot follows; null marks the slot as free, and UpdateUI skips it.
        /// </summary>
        public ItemShop m_cShop;
    }

    private void Start()
    {
        // パーツ登録
        this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP, true);

        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            UIItemShopData data = new UIItemShopData();
            // Children are named Obj_ItemShop plus two digits, e.g. Obj_ItemShop01.
            data.m_cRectTrans = UIUtility.GetComponent<RectTransform>(this.transform, "Obj_ItemShop" + i.ToString("00"));
            data.m_cPointText = UIUtility.GetComponent<Text>(data.m_cRectTrans, "Text_Value");
            data.m_cItemIcon = UIUtility.GetComponent<Image>(data.m_cRectTrans, "Image_Icon");
            data.m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;
            m_aItemShopList[i] = data;
        }

        // 開くプロセスに入らせる
        this.StartOpenUI();
    }

    // -------------------------------------------------------- 
    // Summary   : UIの更新処理
    // -------------------------------------------------------- 
    protected override void UpdateUI()
    {
        Camera cUICamera = CameraManager.GetUICamera();

        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            UIItemShopData cData = m_aItemShopList[i];

            if (cData.m_cShop == null)
            {
                continue;
            }

            Vector3 vPos = cData.m_cShop.GetSelfTrans().localPosition;
            // Raised by one unit so the label appears above the shop rather than on it.
            vPos.y += 1.0f;
            cData.m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPos, cUICamera);
        }
    }

    public void ShowShopBuyItem(ItemShop cShop, Item.EITEM_ID eItem, int nPoint)
    {
        // 表示アイコン取得
        SelroZa.ItemInfo cInfo = ItemManager.GetItemData(eItem);
        // If the shop already owns a slot, free slots are passed over so the loop reaches that
        // slot instead of binding a second one. Otherwise the first free slot is bound and matches
        // straight away. With no free slot and no existing one, nothing is shown.
        bool bShown = IsShopShown(cShop);

        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            if (m_aItemShopList[i].m_cShop == null)
            {
                if (bShown)
                {
                    continue;
                }

                // 空きが見つかった！
                m_aItemShopList[i].m_cShop = cShop;
            }

            // 同じ表示先を発見！
            if (m_aItemShopList[i].m_cShop.m_nUuID == cShop.m_nUuID)
            {
                m_aItemShopList[i].m_cItemIcon.sprite = UIManager.GetIconSprite(cInfo.icon);
                m_aItemShopList[i].m_cPointText.text = nPoint.ToString();

                Camera cUICamera = CameraManager.GetUICamera();
                // Placed right away so it shows in the right spot before the next UpdateUI.
                Vector3 vPos = cShop.transform.localPosition;
                vPos.y += 1.0f;
                m_aItemShopList[i].m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPos, cUICamera);

                return;
            }
        }
    }

    private bool IsShopShown(ItemShop cShop)
    {
        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            // Shops are matched by m_nUuID rather than by reference; free slots are skipped.
            if (m_aItemShopList[i].m_cShop != null && m_aItemShopList[i].m_cShop.m_nUuID == cShop.m_nUuID)
            {
                return true;
            }
        }
        return false;
    }

    public void HideShopBuyItem(ItemShop cShop)
    {
        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            if (m_aItemShopList[i].m_cShop == null)
            {
                continue;
            }

            if (m_aItemShopList[i].m_cShop.m_nUuID == cShop.m_nUuID)
            {
                // Only the first slot bound to this shop is released; an unknown shop changes
                // nothing.
                m_aItemShopList[i].m_cShop = null;
                m_aItemShopList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;
                return;
            }
        }
    }

    // 非表示設定
    protected override void Close()
    {
        for (int i = 0; i < m_aItemShopList.Length; i++)
        {
            m_aItemShopList[i].m_cShop = null;
            m_aItemShopList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos2;
        }
    }
}
