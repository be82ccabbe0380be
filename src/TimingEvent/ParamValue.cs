/*
 * Serializable key/value pair for an event parameter, keeping the key, its precomputed hash, a
 * string value and a type code.
 */
using System;

namespace TimingEvent
{
	// イベントパラメーターの値（キーと文字列値）.
	[Serializable]
	public class ParamValue
	{
		public string key = string.Empty;		// キー.
		public uint key_hash;					// キーのHashCode.
		public string value = string.Empty;		// 値（文字列）.
		public int value_type;					// 値の種類（VALUE_TYPE）.
	}

	// イベントパラメーターのエディター用情報.
	[Serializable]
	public class ParamValueEditor
	{
	}
}
