/*
 * Empty MonoBehaviour with no fields or behavior; attaching it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuBoolDialog : MonoBehaviour
{

}
