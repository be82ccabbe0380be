/*
 * Enumerates six value kinds; MAX comes after them, so its value is 6.
 */
using UnityEngine;

using TimingEvent;

namespace TimingEvent
{
	/// <summary> 汎用定義 </summary>
	public enum VALUE_TYPE
	{
		FLOAT,
		VECRTOR3,
		VECRTOR3_MIN_MAX,
		LABEL,
		STRING,
		BORDER,

		MAX,
	}
}
