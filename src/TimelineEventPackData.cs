/*
 * Holds serialized timeline event definitions; UpdateLoad copies this list into the manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimelineEventPackData : MonoBehaviour
{
    [SerializeField] public List<LANROLIA.TimelineGameSaveData> m_lstEventList = new List<LANROLIA.TimelineGameSaveData>();
}
