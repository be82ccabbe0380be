/*
 * Lists the three severity levels an info box can have.
 */
using UnityEngine;

namespace NaughtyAttributes
{
    public enum InfoBoxType
    {
        Normal,
        Warning,
        Error
    }
}
