/*
 * Defines serializable timed events: an EventPack holds an array of EventParam, and each
 * EventParam has a timing, a type string and an array of key/value ParamValue entries. Values are
 * stored with the key's RalroTixHashCodeUtil hash and found by comparing hashes only, so keys that
 * differ only in letter case or among '.', '-' and '_' address the same entry. Arrays grow or
 * shrink by passing through RalroTixTemplateList, and the field is then replaced with the
 * resulting array.
 */
using System;

using System.Collections.Generic; 	// List使用時に必要
using UnityEngine.Video;


namespace TimingEvent
{
	// イベントパックデータ.
	[Serializable]
	public class EventPack
	{
		public float total_length; 
		public EventParam[] event_param_list;

		public void GetTotalEventList( ref RalroTixTemplateList<EventParam> rcGetList )
		{
		}

		public void DeleteEventParam( EventParam cEventParam )
		{
		}

		public void CreateEventParam(string strParamKey, float fTiming, ref EventParamCreateGetter rsCreateParamGetter)
		{
		}

		public void CreateEventParamClone(EventParam cSrcParam, float fTiming, ref EventParamCreateGetter rsCreateParamGetter)
		{
		}
		//-------------------------------------------------------------------------.
		// パラメーターを追加する.
		public int AddEventParam( EventParam cParam )
		{
			// The array is rebuilt with the item at the end, so the returned index is the new
			// length minus one.
			RalroTixTemplateList<EventParam>	a_cTmpList = new RalroTixTemplateList<EventParam> (this.event_param_list);
			
			a_cTmpList.Add(cParam);
			
			this.event_param_list = a_cTmpList.ToArray();
			return(this.event_param_list.Length-1);
		}
		
		// パラメーターを削除する.
		public void DelEventParam( int nParamAccess )
		{
			RalroTixTemplateList<EventParam>	a_cTmpList = new RalroTixTemplateList<EventParam> (this.event_param_list);
			
			a_cTmpList.RemoveAt(nParamAccess);
			
			this.event_param_list = a_cTmpList.ToArray();
		}
	}

	// イベントパラメーター.
	[Serializable]
	public class EventParam
	{
		public string event_type = string.Empty;  // イベント種類.
		public uint event_type_hash;
		public float event_timing;
		public ParamValue[] value_list;
		public ParamValueEditor editor_param;

		// 表示名を得る.
		public virtual string GetParamNameJP(){ return( string.Empty); }

		// パラメーターキーを得る.
		public virtual string GetParamKey(){ return( string.Empty); }
		
		// パラメーターキーHashCodeを得る.
		public virtual uint GetParamKeyHashCode(){ return( 0u); }

		// 種別コードを得る.
		public virtual uint GetParamTypeCode(){ return( 0u); }
		
		// 優先度を得る.
		public virtual uint GetParamPriority(){ return( 0u); }

		// 登録順を再生時間><優先順でソート.
		static public int SortFromTiming(EventParam cParamA, EventParam cParamB)
		{
			// Orders later timings first and, at equal timing, higher priority first; for example,
			// timings 2.0 and 1.0 sort as 2.0 then 1.0.
			if(cParamA.event_timing < cParamB.event_timing)
			{
				return 1;
			}else
			if(cParamA.event_timing > cParamB.event_timing)
			{
				return -1;
			}

			// 時間が同じならば優先順位で比較.
			uint	unPriorityA = cParamA.GetParamPriority ();
			// The base class returns 0, so plain EventParam instances tie here unless a subclass
			// overrides GetParamPriority.
			uint	unPriorityB = cParamB.GetParamPriority ();
			if(unPriorityA < unPriorityB)
			{
				return 1;
			}else
			if(unPriorityA > unPriorityB)
			{
				return -1;
			}
			return 0;
		}

		// イベントタイミングチェック.
		public bool ChkEventTimingNG(ref float fChkTimingBefore, ref float fChkTimingAfter)
		{
			// True when the timing is outside the half-open window [before, after): with before
			// 1.0 and after 2.0, a timing of 1.0 passes and 2.0 is rejected; the refs are only
			// read.
			if(this.event_timing >= fChkTimingAfter || this.event_timing < fChkTimingBefore)
			{
				return( true);
			}
			return( false);
		}

		// リストの件数を得る.
		public int GetValueCt()
		{
			if (this.value_list == null)
			{
				return(0);
			}
			return( this.value_list.Length);
		}

		// キー情報があるのか？.
		public bool ChkKey(string strKey)
		{
			// Hashes the key text and defers to the hash overload, so any key with the same hash
			// reports true.
			return(this.ChkKey( RalroTixHashCodeUtil.CreateHashCode(strKey)));
		}
		
		// キー情報があるのか？.
		public bool ChkKey(uint unKeyHash)
		{
			if(this.value_list == null)
			{
				return( false);
			}
			for(int i1=0 ; i1<this.value_list.Length ; ++i1)
			{
				// Only hashes are compared; the stored key text is not checked.
				if(this.value_list[i1].key_hash != unKeyHash)
				{
					continue;
				}
				return( true);
			}
			return( false);
		}

		//---------------------------------------------------------------------.
		// パラメーター参照.
		public ParamValue GetParamRefer(string strKey)
		{
			ParamValue	cParamValue = this.GetParamRefer(RalroTixHashCodeUtil.CreateHashCode(strKey));
			return(cParamValue); // 見つからなければnull.
		}

		// パラメーター参照.
		public ParamValue GetParamRefer(uint unKeyHash)
		{
			if(this.value_list == null)
			{
				return( null);
			}
			for(int i1=0 ; i1<this.value_list.Length ; ++i1)
			{
				if(this.value_list[i1].key_hash != unKeyHash)
				{
					continue;
				}
				return( this.value_list[i1]);
			}
			return( null);
		}
		//---------------------------------------------------------------------.
		// 値を取得する.
		public string GetValue(string strKey)
		{
			return(this.GetValue( RalroTixHashCodeUtil.CreateHashCode(strKey)));
		}
		// 値を取得する.
		public string GetValue(uint unKeyHash)
		{
			// A missing list or key gives an empty string, which looks the same as a stored empty
			// value; the strDefault overload lets callers tell them apart.
			if(this.value_list == null)
			{
				return( String.Empty);
			}
			for(int i1=0 ; i1<this.value_list.Length ; ++i1)
			{
				if(this.value_list[i1].key_hash != unKeyHash)
				{
					continue;
				}
				return( this.value_list[i1].value);
			}
			return( String.Empty);
		}

		// 値を取得する.
		public string GetValue(string strKey, string strDefault)
		{
			return(this.GetValue( RalroTixHashCodeUtil.CreateHashCode(strKey), strDefault));
		}
		// 値を取得する.
		public string GetValue(uint unKeyHash, string strDefault)
		{
			if(this.value_list == null)
			{
				return( strDefault);
			}
			for(int i1=0 ; i1<this.value_list.Length ; ++i1)
			{
				if(this.value_list[i1].key_hash != unKeyHash)
				{
					continue;
				}
				return( this.value_list[i1].value);
			}
			return( strDefault);
		}
		//---------------------------------------------------------------------.
		
		// 文字列を登録する.
		public void SetValue(string strKey, string strValue)
		{
			// 既にあるなら書き換える.
			uint	unKeyHash = RalroTixHashCodeUtil.CreateHashCode(strKey);
			// An existing entry with the same hash keeps its key text and value_type; only value
			// is replaced.
			if(this.value_list != null)
			{
				for(int i1=0 ; i1<this.value_list.Length ; ++i1)
				{
					if(this.value_list[i1].key_hash != unKeyHash)
					{
						continue;
					}
					this.value_list[i1].value = strValue;
					return;
				}
			}
			
			// 無いなら追加する.
			{
				// value_type is not set here; AddValue is the variant that records it.
				ParamValue	cParamValue	= new ParamValue();
				cParamValue.key			= strKey;
				cParamValue.key_hash	= unKeyHash;
				cParamValue.value		= strValue;
				{
					RalroTixTemplateList<ParamValue>	a_cTmpList = new RalroTixTemplateList<ParamValue> (this.value_list);
					a_cTmpList.Add(cParamValue);
					this.value_list = a_cTmpList.ToArray();
				}
			}
		}
		
		// 文字列を登録する.
		public void AddValue(string strKey, string strValue, VALUE_TYPE eType)
		{
			// 既にあるなら書き換える.
			uint	unKeyHash = RalroTixHashCodeUtil.CreateHashCode(strKey);
			// Same as SetValue, except that a new entry also records eType; an existing entry's
			// value_type is left as it was.
			if(this.value_list != null)
			{
				for(int i1=0 ; i1<this.value_list.Length ; ++i1)
				{
					if(this.value_list[i1].key_hash != unKeyHash)
					{
						continue;
					}
					this.value_list[i1].value = strValue;
					return;
				}
			}
			
			// 無いなら追加する.
			{
				ParamValue	cParamValue		= new ParamValue();
				cParamValue.key				= strKey;
				cParamValue.key_hash		= unKeyHash;
				cParamValue.value			= strValue;
				cParamValue.value_type		= (int)eType;
				{
					RalroTixTemplateList<ParamValue>	a_cTmpList = new RalroTixTemplateList<ParamValue> (this.value_list);
					a_cTmpList.Add(cParamValue);
					this.value_list = a_cTmpList.ToArray();
				}
			}
		}
		
		// Listの余裕領域を切り詰める.
		public void SetValueListTrim()
		{
			// Round-trips the array through RalroTixTemplateList.Trim and replaces the field with
			// the result.
			RalroTixTemplateList<ParamValue>	a_cTmpList = new RalroTixTemplateList<ParamValue> (this.value_list);
			a_cTmpList.Trim();
			this.value_list = a_cTmpList.ToArray();
		}
	}
}
