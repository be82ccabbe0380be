/*
 * Sudden-death banner that requests closing when its open state reports a change; its animation
 * calls AnimationCallback_PlaySE to play the deathmatch sound.
 */
using UnityEngine;

public class UIBattleSuddenDeath : UIPartsBase
{
    // Use this for initialization
    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_SUDDEN_DEATH);
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            StartCloseUI();
        }
    }

    // アニメーションCBSE再生
    public void AnimationCallback_PlaySE()
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_DEATHMATCH);
    }
};
