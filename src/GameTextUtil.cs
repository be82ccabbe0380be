//!	@breif		ゲームテキスト用ユーティリティ.
public static class GameTextUtil
{
	//!	ゲーム内に表示固定されているテキストについては、
	//!	特殊な置き換えを行いたい場合に設定(漢字からローマ字とか)
	public const string	TAG_USERNAME	= "<user_name>";
	public const string	TAG_AGITENAME	= "<agite_name>";
	public const string	TAG_NICKNAME	= "<nick_name>";
	public const string	TAG_GAMEMONEY	= "<game_money>";
	public const string	TAG_PAIDPOINT	= "<paid_point>";


	//!	@brief	初期化.
	public static void	Init()
	{
	}



	//!	@brief	文字列の変換を行う.
	public static string	ConvText(string strSrc)
	{
		string		strDest = null;

		// Newlines are fixed before tags are converted.
		strDest = ConvTextNewLine(strSrc);
		strDest = ConvTextTag(strDest);

		return strDest;
	}



	//!	@brief	改行コードを置き換える.
	public static string	ConvTextNewLine(string strSrc)
	{
		// Two passes: an LF CR LF run becomes a single LF, then a backslash followed by n, stored
		// as two characters, becomes a real newline.
		string		strDest = null;

		//	間違った改行コードを修正.
		strDest = strSrc.Replace("\n\r\n", "\n");
		
		//	"\n"をdatabaseに登録している場合は修正.
		strDest = strDest.Replace("\\n", "\n");

		return strDest;
	}



	//!	@brief	テキストの変換を行う.
	public static string	ConvTextTag(string strSrc)
	{
		string		strDest = null;

		// No tag is replaced here, so the text comes back unchanged.
		strDest = strSrc;

		return strDest;
	}



	//!	@brief	テキストの変換を行う.
	public static string	ConvTextTag(GameText.EGAMEID eTextID)
	{
		string	strDest = null;
		string	strSrc = null;

		// GetText has already converted tags and newlines, so the tag pass runs a second time on
		// its result.
		strSrc = GameTextManager.GetText(eTextID);
		strDest = ConvTextTag(strSrc);

		return strDest;
	}



	//!	@brief	テキストの変換を行う.
	private static string	ConvTextTag(string strTarget, string strTag, string strConv)
	{
		string	strDest = strTarget;

		// Replace changes every occurrence; the Contains check only skips it when the tag is
		// absent.
		if (strTarget.Contains(strTag))
		{
			strDest = strTarget.Replace(strTag, strConv);
		}
		return strDest;
	}
}
