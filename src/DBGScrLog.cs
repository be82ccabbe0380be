/*
 * Declares a static screen-log API with overloads that take a category, a severity (log, warning
 * or error), a colour, a lifetime and format arguments. Every method body here is empty, so calls
 * compile and return without drawing anything.
 */
using UnityEngine;
using UnityEngine.UI;

//=================================================
// デバック用のスクリーンログ表示
//=================================================
public class DBGScrLog : MonoBehaviour
{
	public const float DEFAULT_TIME		= 5;	//!< SetText用、デフォルト。
	/// <summary>
	/// A negative lifetime marks text that never expires, and it is the default fLife of the last
	/// Draw overload.
	/// </summary>
	public const float UNDELETE_TIME	= -1;	//!< 消えない時間。

	/// <summary>
	/// 文字情報。
	/// </summary>
	private class Info
	{
		public string 		m_strText = null;		//スクリーンに表示する文字。
		public ECATEGORY	m_eCategory;			//文字種類。
		public float 		m_fLifeMax;				//寿命(最大)。
		public float 		m_fLife;				//寿命。
		/// <summary>
		/// Colour channels here are stored as 0–255 integers, while the Draw overloads take float
		/// channels.
		/// </summary>
		public int 			m_nColorR = 255;		//色
		public int 			m_nColorG = 255;		//色
		public int 			m_nColorB = 255;		//色
		public ETYPE 		m_eLevel = ETYPE.eLOG;	//ログ。
	};
	
	//-------------------------------------------------
	public enum ECATEGORY
	{
		eUNDEFINE = 0,
		eSYSTEM,
		eGAME,

		//------
		eMIN = eUNDEFINE,
		/// <summary>
		/// eMAX is pinned at 16 rather than being one past eGAME (2), so a loop from eMIN to eMAX
		/// would cover 16 values.
		/// </summary>
		eMAX = 16,
	};

	//-------------------------------------------------
	public enum ETYPE
	{
		eMIN = 0,
		eERROR = eMIN,	//エラー。
		eWARNING,		//ワーニング。
		eLOG,			//ログ。
		/// <summary>
		/// eNONE comes after the three real levels, so eERROR, eWARNING and eLOG are 0 to 2 and
		/// eMAX is 4.
		/// </summary>
		eNONE,			//設定無効。
		
		//---
		eMAX,
	};

	//-------------------------------------------------
	/// <summary>
	/// OFにする 
	/// </summary>
	public static void Draw(string strText, params object[] cArgArray)
	{
	}

	//=================================================
	public static void Draw(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}
	/// <summary>
	/// This lifetime variant takes only a string; the category overload below also accepts format
	/// arguments.
	/// </summary>
	public static void DrawLifeSpan(string strText)
	{
	}

	//=================================================
	public static void DrawLifeSpan(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}
	public static void DrawWarningLifeSpan(string strText)
	{
	}

	//=================================================
	public static void DrawWarningLifeSpan(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}
	public static void DrawWarning(string strText, params object[] cArgArray)
	{
	}

	//=================================================
	public static void DrawWarning(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}
	/// <summary>
	/// Unlike DrawLifeSpan and DrawWarningLifeSpan, the category-less error variant also takes
	/// format arguments.
	/// </summary>
	public static void DrawErrorLifeSpan(string strText, params object[] cArgArray)
	{
	}

	//=================================================
	public static void DrawErrorLifeSpan(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}
	public static void DrawError(string strText, params object[] cArgArray)
	{
	}

	//=================================================
	public static void DrawError(DBGScrLog.ECATEGORY eCategory, string strText, params object[] cArgArray)
	{
	}

	//=================================================
	public static void Draw(DBGScrLog.ECATEGORY eCategory, float fr, float fg, float fb, float fLife, string strText, params object[] cArgArray)
	{
	}

    //=================================================
    //! @brief	出力処理。
    //=================================================
    public static void Draw(string strText, DBGScrLog.ECATEGORY eCategory = ECATEGORY.eUNDEFINE, ETYPE eLevel = ETYPE.eLOG, float fr = 1.0f, float fg = 1.0f, float fb = 1.0f, float fLife = UNDELETE_TIME)
    {
    }

}
