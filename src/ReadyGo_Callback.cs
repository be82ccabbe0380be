/*
 * Three public callbacks, each playing one sound effect through SoundManager: the battle-start
 * ready, the go, and the stage-name display.
 */
using UnityEngine;

public class ReadyGo_Callback : MonoBehaviour
{
	public void PlayGO_Callback()
	{
		SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_BATTLE_START );
	}

    public void PlayReady_Callback()
    {
        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_BATTLE_START_READY);
    }

    public void PlayMissionStageSE_Callback()
    {
        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_STAGENAME_HYOUJI );
    }
}
