/*
 * Plays one of two looping story BGM tracks chosen by an integer ID.
 */
using UnityEngine;

public class UIPictureStoryCallback : MonoBehaviour
{
    //=========================================================================
    //
    //=========================================================================
    void OnPlayBGM( int nID )
    {
        // ID 0 selects track 001 and ID 1 selects track 002; any other ID plays nothing.
        switch( nID )
        {
        case 0:
            SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_KAMISHIBAI_001, 0.0f, 0.0f, true );
            break;
        case 1:
            SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_KAMISHIBAI_002, 0.0f, 0.0f, true );
            break;
        }
    }
}
