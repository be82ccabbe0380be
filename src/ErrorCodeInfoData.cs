/*
 * Defines one record per error: a label, the label's hash, a numeric code, and hash keys for the
 * dialog and full-screen messages. AppErrorSystem.Show passes those keys to
 * GameTextManager.GetText. Because ErrorCodeInfo.s_cData is indexed directly by the enum's integer
 * value, each entry's position must equal its id.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

//エラーコード情報
[System.Serializable]
public class ErrorCodeInfoData
{
	public int		id;
	public string	label;								//ハッシュ情報
	public long		label_hash;							//ハッシュ値
	public int		code;								//コード情報
	/// <summary>
	/// Lookup key passed to GameTextManager.GetText to get the dialog message text.
	/// </summary>
	public long		dialog_message;						//ダイアログ表示メッセージ検索用ハッシュ値
	public long		fullscreen_message;					//全画面表示メッセージ検索用ハッシュ値
}

//エラーコード情報
[System.Serializable]
public class ErrorCodeInfo
{
	/// <summary>
	/// Static table whose array index must match each entry's id; an enum value past the last entry
	/// throws when it is looked up.
	/// </summary>
	public static ErrorCodeInfoData[]		s_cData =
	{
		new ErrorCodeInfoData{ id = (int)ErrorSystem.EERROR_CODE_ID.eID_NULL				, label = "eID_NULL"            ,label_hash = 690171057 ,code = 0 ,dialog_message = -999 ,fullscreen_message = -999 },
		new ErrorCodeInfoData{ id = (int)ErrorSystem.EERROR_CODE_ID.eID_SAMPLE_01			, label = "eID_SAMPLE_01"       ,label_hash = 595538977 ,code = 100 ,dialog_message = 862667990 ,fullscreen_message = 1181696690 },
		new ErrorCodeInfoData{ id = (int)ErrorSystem.EERROR_CODE_ID.eID_SAMPLE_02			, label = "eID_SAMPLE_02"       ,label_hash = 663160018 ,code = 101 ,dialog_message = 930030711 ,fullscreen_message = 1249327714 },
		new ErrorCodeInfoData{ id = (int)ErrorSystem.EERROR_CODE_ID.eID_SAMPLE_03			, label = "eID_SAMPLE_03"       ,label_hash = 730788995 ,code = 102 ,dialog_message = 997393816 ,fullscreen_message = 1316946834 },
		new ErrorCodeInfoData{ id = (int)ErrorSystem.EERROR_CODE_ID.eID_SAMPLE_04			, label = "eID_SAMPLE_04"       ,label_hash = 798410036 ,code = 104 ,dialog_message = 1064756537 ,fullscreen_message = 1384577794 },
	};
}
