/// <summary>
/// Registers the bonus-time notice and closes it on the open-phase update where bChange is true;
/// the callback plays two bonus sound effects.
/// </summary>
public class UIBattleBonusTimeNotice : UIPartsBase
{
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_BONUS_TIME_NOTICE, true);
    }


    /* virtual */
    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            StartCloseUI();
        }
    }


    /* function */
    public void PlayBounusTelop_Callback()
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_BONUS_TELOP, 0f);
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_BONUS_, 0f);
    }
}
