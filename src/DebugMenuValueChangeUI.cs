/*
 * Empty MonoBehaviour with no fields or behavior; attaching it does nothing.
 */
using UnityEngine;

public class DebugMenuValueChangeUI : MonoBehaviour
{

}
