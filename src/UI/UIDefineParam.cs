/*
 * Shared UI constants and a static screen table. Setup fills keys 0 to SCREEN_MAX-1 with empty
 * screen data, and ContainsScreen and GetScreenData then look screens up by their enum value cast
 * to int.
 */
using System.Collections.Generic;
/// <summary>
/// UIで使用するデータまとめ
/// </summary>
public class UIDefineParam
{
	/// 画面の状態
	public enum ESCREEN_STATUS
	{
		/// 最小
		eMIN = 1000,
		/// 画面切り替え中
		eCHANGE_SCREEN = eMIN,
		/// DMM受け付け
		eDMM_SCREEN,
		/// チュートリアル受け付け
		eTUTORIAL_SCREEN,
		/// API受付
		eAPI,
		/// 最大
		eMAX,
	}

	/// UIアニメで使用するハンドルの初期化
	public const int UIANIME_UNDEFINE_HANDLE = -1;
	/// <summary>
	/// As with the UI animation handle, -1 marks a handle that has not been assigned.
	/// </summary>
	public const int ENEMYSTATE_UNDEFINE_HANDLE = -1;
	public const int BUTTON_UNDEFINE_HANDLE = -1;
}
/// <summary>
/// 画面サイズ
/// </summary>
public static class UIScreenDefine {

    /// <summary>
    /// Reference resolution in pixels. These are static fields rather than constants, so they can
    /// be changed at run time.
    /// </summary>
    public static int s_ScreenWidth = 1920;
    public static int s_ScreenHeight = 1080;
}
namespace UI
{
	/// <summary>
	/// 一つの画面データ
	/// </summary>
	public struct UIScreenInfoData
	{
		public System.Collections.Generic.List<EUI_PARTS_ID> m_lstIncludeParts;
		public UIScreenInfoData(System.Collections.Generic.List<EUI_PARTS_ID> lstRef)
		{
			m_lstIncludeParts = lstRef;
		}
	}
	/// <summary>
	/// UIの情報をまとめておく
	/// </summary>
	public static class UIScreenRegisterDefine
	{
		public const int SCREEN_MAX = 25;
		/// <summary>
		/// The capacity is preset to SCREEN_MAX, the number of entries Setup adds.
		/// </summary>
		private static System.Collections.Generic.Dictionary<int, UIScreenInfoData> s_dicScreenTable = new System.Collections.Generic.Dictionary<int, UIScreenInfoData>(SCREEN_MAX);

		/// <summary>
		/// スクリーンに所属しているか
		/// </summary>
		public static bool ContainsScreen(EUI_SCREEN_ID eID)
		{
			int key = (int)eID;
			if (s_dicScreenTable.ContainsKey(key))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 情報の取得
		/// </summary>
		public static UIScreenInfoData GetScreenData(EUI_SCREEN_ID eID)
		{
			int key = (int)eID;
			if (s_dicScreenTable.ContainsKey(key))
			{
				return s_dicScreenTable[key];
			}
			// An unknown id gets a default struct whose part list is null, so callers must check
			// the list before iterating it.
			return new UIScreenInfoData();
		}

		/// <summary>
		/// UIの情報を構築する
		/// </summary>
		public static void Setup()
		{
			// Clearing first stops repeated Setup calls from throwing on duplicate keys. Each
			// entry added holds a null part list.
			s_dicScreenTable.Clear();

            UIScreenInfoData temp2;
            for (int i = 0; i < SCREEN_MAX; i++)
			{
				temp2 = new UIScreenInfoData();
				s_dicScreenTable.Add(i, temp2);
			}
		}
	}
}
