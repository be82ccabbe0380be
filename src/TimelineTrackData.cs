/*
 * For each list entry, a bool array of keyframe played flags.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キーフレームの実行管理用.
/// </summary>
public class TimelineTrackData
{
    public List<bool[]> m_lstKeyFramePlayed = new List<bool[]>();
}
