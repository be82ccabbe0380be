/*
 * Names the nine colours a progress bar can be drawn in.
 */
using UnityEngine;

namespace NaughtyAttributes
{
    public enum ProgressBarColor
    {
        Red,
        Pink,
        Orange,
        Yellow,
        Green,
        Blue,
        Indigo,
        Violet,
        White,
    }
}
