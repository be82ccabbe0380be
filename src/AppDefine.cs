/*
 * Holds app-wide constants: a table pairing Unity SystemLanguage values with locale codes, plus
 * application IDs and display names for the full and demo builds in Japanese and English.
 * Everything is static and read-only, so other code reads it directly with no setup.
 */
using UnityEngine;

// アプリケーション定義クラス.
public static class AppDefine {
	// ローカライズ対応端末言語テーブル.
	public struct LanguageData {
		public LanguageData( SystemLanguage eLanguage, string strCode ) {
			this.m_eLanguage	= eLanguage;
			// Only the code's hash is kept, not the string, so a match has to be tested by
			// comparing against GetHashCode of another code string.
			this.m_nCode		= strCode.GetHashCode();
		}

		public SystemLanguage	m_eLanguage;
		public int				m_nCode;
	};
	/// <summary>
	/// A language can appear more than once with different codes. For example, English maps to both
	/// "en-US" and "en-GB". A search by SystemLanguage alone that stops at its first match would
	/// therefore always get the earlier entry.
	/// </summary>
	public static readonly LanguageData[] LANGUAGE_TABLE = {
		new LanguageData( SystemLanguage.Japanese,			"ja" ),// 日本語.
		new LanguageData( SystemLanguage.English,			"en-US" ),// 英語(US).
		new LanguageData( SystemLanguage.French,			"fr" ),// フランス語.
		new LanguageData( SystemLanguage.German,			"de" ),// ドイツ語.
		new LanguageData( SystemLanguage.Italian,			"it" ),// イタリア語.
		new LanguageData( SystemLanguage.Spanish,			"es" ),// スペイン語.
		new LanguageData( SystemLanguage.Chinese,			"zh-CN" ),// 中国語(簡体).
		new LanguageData( SystemLanguage.Korean,			"ko" ),// 韓国語.
		new LanguageData( SystemLanguage.Dutch,				"nl" ),// オランダ語.
		new LanguageData( SystemLanguage.Portuguese,		"pt" ),// ポルトガル語(ブラジル)
		new LanguageData( SystemLanguage.Russian,			"ru" ),// ロシア語.
		new LanguageData( SystemLanguage.Chinese,			"zh-TW" ),// 中国語(正体)
		new LanguageData( SystemLanguage.English,			"en-GB" ),// 英語(UK).
		new LanguageData( SystemLanguage.French,			"fr-CA" ),// フランス語カナダ.
		new LanguageData( SystemLanguage.Spanish,			"es-419" ),// スペイン語(アメリカ大陸/カタロニア)
		new LanguageData( SystemLanguage.ChineseSimplified,	"zh-Hans" ),// 中国語(簡体、繁体文字).
		new LanguageData( SystemLanguage.ChineseTraditional,	"zh-Hant" ),// 中国語(正体、簡体制)
	};

	// 完凸抜きアプリケーションID.
	public const ulong	DEMO_APPLICATION_ID	= 0UL;
	// アプリケーションID.
	public const ulong	APPLICATION_ID		= 0UL;
	// 完凸抜きアプリケーションID.
	public const string	DEMO_APPLICATION_ID_STRING	= "0x0000000000000000";
	// アプリケーションID.
	public const string	APPLICATION_ID_STRING		= "0x0000000000000000";
	// アプリケーション名(日本語).
	public const string	APPLICATION_NAME_JA			= "スクラップ ラッシュ!!";
	public const string	DEMO_APPLICATION_NAME_JA		= "スクラップ ラッシュ!! 体験版";
	public const string	PUBLISHER_NAME_JA			= "株式会社サンプル/Example Corp.";
	// アプリケーション名(英語).
	public const string	APPLICATION_NAME_EN			= "SCRAP RUSH!!";
	public const string	DEMO_APPLICATION_NAME_EN		= "SCRAP RUSH!!  Demo Ver.";
	public const string	PUBLISHER_NAME_EN			= "株式会社サンプル/Example Corp.";
}
