/*
 * Loads the game text table and serves localized strings from it. ReadDB asks DatabaseManager for
 * a quick load and switches the sequence to reading; Update then polls each frame until the table
 * is loaded, caches its reference and row count in static fields, marks the sequence read and
 * disables the component. The static GetText overloads find a record by ID or label hash, pick the
 * string for GameParam.GetLanguage, and apply tag and newline conversion. Until loading finishes,
 * or when no record or language matches, they return an empty string. A hot reload of the same
 * table refreshes the cache.
 */
using SelroZa;
using UnityEngine;


public class GameTextManager : ManagerBase<GameTextManager>
{
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eGAME_TEXT;
	}

	private void Update()
	{
		// Only the reading state does any work; the other states idle.
		switch (s_eSequenceID)
		{
			case ESEQUENCE.eMIN:  break;
			case ESEQUENCE.eREADING:  Update_Reading(); break;
			case ESEQUENCE.eREADED:  break;
		}
	}

	#region パブリック
	public static bool		ReadDB()
	{
		// マスターテキスト.
		DatabaseManager.ReqQuickLoadDB(EDB_ID.eDB_GAMETEXT);

		s_eSequenceID = ESEQUENCE.eREADING;
		return true;
	}


	public static bool		IsReadDB()
	{
		// マスターテキスト.
		bool bFlag = DatabaseManager.IsLoaded(EDB_ID.eDB_GAMETEXT);

		if (!bFlag) { return false; }
		return true;
	}


	public static string	GetText(GameText.EGAMEID eTextID)
	{
		return GetText((int)eTextID);
	}


	public static string	GetText(int nTextID)
	{
		// 引数チェック.
		int i = 0;
		if (s_cGameText == null)
		{
			return s_strEmpty;
		}

		if (s_nGameTextNum <= 0)
		{
			return s_strEmpty;
		}

		// 対象テキストを検索
		for (i = 0; i < s_nGameTextNum; ++i)
		{
			// Linear search in table order, so the first row with this ID wins.
			if (nTextID == s_cGameText.data[i].id)
			{
				string strText = GetGameTextLanguage(GameParam.GetLanguage(), ref s_cGameText.data[i]);
				return GameTextUtil.ConvTextNewLine(strText);
			}
		}

		return s_strEmpty;
	}


	public static string	GetText(long nHash)
	{
		// 引数チェック.
		if (s_cGameText == null)
		{
			return s_strEmpty;
		}

		if (s_nGameTextNum <= 0)
		{
			return s_strEmpty;
		}

		// 対象テキストを検索
		GameTextData cTarget = DatabaseFile.GetDatabaseInfoForHash<GameTextData>(s_cGameText.data, nHash);
		// The hash lookup is delegated to DatabaseFile instead of a loop.
		if (cTarget != null)
		{
			string strText = GetGameTextLanguage(GameParam.GetLanguage(), ref cTarget);
			return GameTextUtil.ConvTextNewLine(strText);
		}

		return s_strEmpty;
	}
	#endregion


	#region プライベート
	private static string	GetGameTextLanguage(SystemLanguage eLanguage, ref GameTextData cData)
	{
		// Only four languages have text columns; any other language yields an empty string.
		switch (eLanguage)
		{
			case SystemLanguage.Japanese:			return GameTextUtil.ConvTextTag(cData.ja_gametext);
			case SystemLanguage.English:			return GameTextUtil.ConvTextTag(cData.en_gametext);
			case SystemLanguage.ChineseSimplified:	return GameTextUtil.ConvTextTag(cData.zhcn_gametext);
			case SystemLanguage.ChineseTraditional:	return GameTextUtil.ConvTextTag(cData.zhtw_gametext);
		}

		return s_strEmpty;
	}


  void Update_Reading()
  {
    bool bFlag = IsReadDB();

    if (bFlag == true)
    {
      m_cGameText = DatabaseManager.s_cGameText;
      m_nGameTextNum = DatabaseManager.s_cGameText.data.Length;

      s_cGameText = m_cGameText;
      s_nGameTextNum = m_nGameTextNum;

      s_eSequenceID = ESEQUENCE.eREADED;
      // Disabling the component stops Update, so polling ends once the table is cached.
      this.enabled = false;
    }
  }

  // ホットリロード.
  protected override void    NotifyHotReload(EDB_ID eID)
  {
    // Only a reload of the game text table refreshes the cache; other tables are ignored.
    if (eID == EDB_ID.eDB_GAMETEXT)
    {
      m_cGameText = DatabaseManager.s_cGameText;
      m_nGameTextNum = DatabaseManager.s_cGameText.data.Length;

      s_cGameText = m_cGameText;
      s_nGameTextNum = m_nGameTextNum;
    }
  }
  #endregion


  #region 変数
  public enum     ESEQUENCE
	{
		/// <summary>
		/// eSLEEP shares value 0 with eMIN, which is also the static field's default before ReadDB
		/// runs.
		/// </summary>
		eMIN = 0, eSLEEP = eMIN, eREADING,eREADED, eMAX,
	};

	private static string	s_strEmpty = string.Empty;
	private static ESEQUENCE	s_eSequenceID;

	private static SelroZa.GameTextMstd	s_cGameText;
	private static int							s_nGameTextNum;

	private SelroZa.GameTextMstd	m_cGameText;
	private int							m_nGameTextNum;
	#endregion
}
