/*
 * Registers the battle-finish part on Start; opening it plays the battle-end sound effect and
 * activates it, and closing it deactivates it.
 */
using UnityEngine;

// ------------------------------------------------------------ 
// Summary : 戦闘終了を表示するUI
// ------------------------------------------------------------ 
public class UIBattleFinish : UIPartsBase 
{
    private void Start()
    {
        this.RegisterUI(UI.EUI_PARTS_ID.eID_BATTLE_FINISH, true);
    }
    /// 表示設定
    protected override void Open()
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_BATTLE_END, 0f);
        this.SetActive(true);
    }

    // 非表示設定
    protected override void Close()
    {
        this.SetActive(false);
    }
}
