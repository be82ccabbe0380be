/*
 * Shows a language-specific guide image that any gamepad can dismiss. Open activates the part,
 * sets input to the first pad in UI mode, takes UI focus and loads the image for the current
 * language. While the part holds focus, UpdateUI opens the shop information when the shop button
 * is pressed. Otherwise it scans every pad for cancel and starts closing on the first hit.
 * UpdateCloseUI resets the pad index and hides the part, and Close gives focus back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//*****************************************************************************
// 制作ガイド
//*****************************************************************************
public class UIProductionGuide : UIPartsBase
{
    [SerializeField] private Image m_cImage = null;

    /// <summary>
    /// One image per language, keyed by the SystemLanguage value cast to int. The current language
    /// must be one of the four keys, or the Dictionary indexer in Open throws KeyNotFoundException.
    /// </summary>
    readonly Dictionary<int, UI.EICON_ID> IMAGE_TABLE = new Dictionary<int, UI.EICON_ID>()
    {
        {(int)SystemLanguage.Japanese, UI.EICON_ID.eID_ICON_TRIALTIPS_JP_01},
        {(int)SystemLanguage.English, UI.EICON_ID.eID_ICON_TRIALTIPS_EN_01},
        {(int)SystemLanguage.ChineseSimplified, UI.EICON_ID.eID_ICON_TRIALTIPS_CS_01},
        {(int)SystemLanguage.ChineseTraditional, UI.EICON_ID.eID_ICON_TRIALTIPS_CT_01},
    };

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.ePRODUCT_GUIDE, /* 単体で使うので、コールバック付き = */true);
        SetActive(false);
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void UpdateUI()
    {
        // Input is read only while this part holds the UI focus that Open takes.
        if (UIScreenManager.GetFocusParts() != GetPartsID())
        {
            return;
        }

        // ※4人全部の入力チェックが必要
        if (ScrapDollInputManager.IsProductGuideNintendoShopButton() == true)
        {
            ECommerce.ShowApplicationInformation();
        }
        else
        {
            // Each pad from Min up to, but excluding, Max becomes the operator in turn. The loop
            // leaves the index on the last pad it checked, which is why Open and UpdateCloseUI set
            // it back to Min.
            for (GamepadInput.GamePad.Index nIndex = GamepadInput.GamePad.Index.Min; nIndex < GamepadInput.GamePad.Index.Max; ++nIndex)
            {
                ScrapDollInputManager.SetGamePadOperatorIndex(nIndex);
                if (ScrapDollInputManager.IsCancel() == true)
                {
                    SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
                    StartCloseUI();

                    // The break ensures that one cancel plays the sound once and starts closing
                    // once, even if several pads press cancel in the same frame.
                    break;
                }
            }
        }
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
            SetActive(false);
        }
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void Open()
    {
        SetActive(true);
        ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
        UIScreenManager.ChangeFocusParts(GetPartsID());

        // 言語によって、表示を切り替える
        int language = (int)GameParam.GetLanguage();
        m_cImage.sprite = UIManager.GetIconSprite(IMAGE_TABLE[language]);
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    protected override void Close()
    {
        // Pairs with the ChangeFocusParts call in Open.
        UIScreenManager.BackFocusParts();
    }
}
