/*
 * Holds two private methods, each of which plays one result-box sound effect through SoundManager.
 */
using UnityEngine;

public class PiggybankAnimation : MonoBehaviour
{
    private void PlayOpenSE()
    {
        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_OPENBOX );
    }

    private void PlayGotoGotoSE()
    {
        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_OPENBOX_GOTOGOTO );
    }
}
