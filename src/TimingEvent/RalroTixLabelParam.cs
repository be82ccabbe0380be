/*
 * Holds label entries that pair a code with display text, and lists of them. RalroTixLabelListData
 * merges two lists into a new one and looks up an entry by either field with a linear scan, while
 * LabelListDataPack groups one list with three string fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

namespace TimingEvent
{
	public class RalroTixLabelParam
	{
		public string	code;	// 変換前のラベル名.
		public string	draw;	// 表示テキスト.

		//-------------------------------------------------------------------------.
		// ラベルコードパラメーターを生成する.
		static public RalroTixLabelParam CreateParam( string strCode, string strDraw)
		{
			return( new RalroTixLabelParam() { code = strCode, draw = strDraw });
		}
		
		// ラベルコードパラメーターを生成する.
		static public RalroTixLabelParam CreateParam( RalroTixLabelParam cSrc)
		{
			// Copies the two string fields into a new object; a null cSrc throws.
			return( new RalroTixLabelParam() { code = cSrc.code, draw = cSrc.draw });
		}
	}

	public class RalroTixLabelListData
	{
		public List<RalroTixLabelParam>	label_list;

		// 引数リストをマージして返す.
		static public RalroTixLabelListData Marge( RalroTixLabelListData cListA, RalroTixLabelListData cListB)
		{
			// Either input may be null or hold a null list; the result is always a new object with
			// a new list of A's entries followed by B's.
			int		nCt = 0;
			if(cListA != null && cListA.label_list != null)
			{
				nCt += cListA.label_list.Count;
			}
			if(cListB != null && cListB.label_list != null)
			{
				nCt += cListB.label_list.Count;
			}
			
			RalroTixLabelListData	cNewList = new RalroTixLabelListData();
			// Capacity is set to the combined count so the adds below need no resizing.
			cNewList.label_list	= new List<RalroTixLabelParam>( nCt);
			
			if(cListA != null && cListA.label_list != null)
			{
				for(int i1=0 ; i1<cListA.label_list.Count ; ++i1)
				{
					// Entries are shared with the source lists, not copied, and duplicates are
					// kept.
					cNewList.label_list.Add( cListA.label_list[i1]);
				}
			}
			
			if(cListB != null && cListB.label_list != null)
			{
				for(int i1=0 ; i1<cListB.label_list.Count ; ++i1)
				{
					cNewList.label_list.Add( cListB.label_list[i1]);
				}
			}
			
			return( cNewList);
		}

		// ラベルリストデータを生成する.
		static public RalroTixLabelListData CreateData( List<RalroTixLabelParam> cLabelParamList)
		{
			return( new RalroTixLabelListData() { label_list = cLabelParamList });
		}
		
		/// <summary>
		/// Returns the first entry whose code equals strCode by ordinal comparison, skipping null
		/// entries, or null when none match.
		/// </summary>
		public RalroTixLabelParam SearchLabelParamFromCode( string strCode)
		{
			if(this.label_list == null)
			{
				return( null);
			}
			for(int i1=0 ; i1<this.label_list.Count ; ++i1)
			{
				if(label_list[i1] == null)
				{
					continue;
				}
				if(this.label_list[i1].code != strCode)
				{
					continue;
				}
				return( label_list[i1]);
			}
			return( null);
		}
		/// <summary>
		/// Same scan as SearchLabelParamFromCode, matching on the display text instead.
		/// </summary>
		public RalroTixLabelParam SearchLabelParamFromDraw( string strDraw)
		{
			if(this.label_list == null)
			{
				return( null);
			}
			for(int i1=0 ; i1<this.label_list.Count ; ++i1)
			{
				if(label_list[i1] == null)
				{
					continue;
				}
				if(this.label_list[i1].draw != strDraw)
				{
					continue;
				}
				return( label_list[i1]);
			}
			return( null);
		}
	}

	// ラベル参照pack.
	public class LabelListDataPack
	{
		public string			list_name;
		public string			list_type;
		public RalroTixLabelListData	list_data;
		public string			type_pg_name;
	}
}
