using System.Collections.Generic;
using UnityEngine;

namespace LANROLIA
{
    /// <summary>
    /// 追加トラック種
    /// </summary>
    [System.Serializable]
    public class TimelineTrackSaveCommonData
    {
        /// <summary>識別ID</summary>
        public int m_nTrackId = 0;
        /// <summary>サブのコマンドの種類インデックス</summary>
        public int m_nSubCommandIndex = 0;
        /// <summary>コマンドの種類</summary>
        public int m_nCommandType = 0;
        /// <summary>参照しているUI挙動の種類</summary>
        public int m_nUIBehaviourType = 0;
        /// <summary>参照しているEffectの種類</summary>
        public int m_nEffectId = 0;
        /// <summary>参照しているBGMの種類</summary>
        public int m_nSoundBgmId = 0;
        /// <summary>参照しているLightの種類</summary>
        public int m_nLightId = 0;
        /// <summary>参照しているSoundSEの種類</summary>
        public int m_nSoundSeId = 0;
        /// <summary>objectの種類</summary>
        public int m_nObjectType = 0;
    }

    /// <summary>
    /// タイムラインゲームのトラックの保存データ
    /// </summary>
    [System.Serializable]
    public class TimelineTrackSaveData : TimelineTrackSaveCommonData
    {
        /// <summary>トラックに対して行われる処理のリスト</summary>
        public List<TimelineTrackBehaviourSaveData> m_lstBehaviourList = new List<TimelineTrackBehaviourSaveData>();
    }

    /// <summary>
    /// タイムラインゲームの保存データ
    /// </summary>
    [System.Serializable]
    public class TimelineGameSaveData : ScriptableObject
    {
        /// <summary>再生時間</summary>
        public float m_fPlayableTime = 0f;

        /// <summary>ファイル名</summary>
        public string m_strFilename = System.String.Empty;

        /// <summary>トラックの保存データのリスト</summary>
        public List<TimelineTrackSaveData> m_lstTrackList = new List<TimelineTrackSaveData>();
    }
}
