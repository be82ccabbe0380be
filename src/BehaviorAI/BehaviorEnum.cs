/*
 * Declares a behavior AI ID enum whose only member is 96.
 */
using UnityEngine;
namespace BehaviorAI
{
	public enum EABE_BEHAVIOR_AI_ID
    {
        eID_MAX = 96,
    }
}
