/*
 * Groups one BGM entry's id and audio clip with the actor track it belongs to and its sound info
 * record.
 */
using UnityEngine;

namespace LANROLIA
{
    /// <summary>
    /// サウンド格納クラス
    /// </summary>
    public class AudioBGMData
    {
        public int m_nBgmID;
        public AudioClip m_cAudioClip;

        public TrackActorData m_cTrackActor;
        public SelroZa.SoundBGMInfo m_cInfo;
    }
}
