/*
 * A plain holder pairing a UI GameObject with a Text component, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANROLIA
{
    public class TimelineLoadNodeData
    {
        public GameObject m_cObj;
        public Text m_cText;
    }
}
