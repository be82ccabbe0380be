/*
 * Fade overlay for result transitions: Open shows it, Close shows it if it is hidden, and the
 * close state hides it when bChange is true.
 */
using UnityEngine;

public class UIBattleResultTransitionFade : UIPartsBase
{
    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE, false);
    }

    protected override void Open()
    {
        SetActive(true);
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            SetActive(false);
        }
    }

    protected override void Close()
    {
        if (!IsActive())
        {
            // 初回は表示したい
            SetActive(true);
        }
    }
};
