/*
 * Drives the home screen through a HomeGame harness by pressing buttons, then reads game state by
 * reflection (Get, Call, Enum) to check the shop, tutorial, mission, help, language, dialog, key
 * config, picture story and keyboard dialog screens. Each test owns a fresh HomeGame in a using
 * block, so no state carries over between tests. Top menu items are reached by counting Down or Up
 * presses from the current button, so the press sequences depend on the menu order: mission first,
 * then battle mode, rush mode, shop, tutorial, language, help and exit. IsSkinUnlocked,
 * HelpDescription and Text are shared readers that turn reflected save data or UI objects into
 * plain values for the asserts.
 */
using System;
using System.IO;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>ホームのショップ、チュートリアル・ミッション・ヘルプ・言語・キー設定・紙芝居・ダイアログ</summary>
	public class HomeMenuTests
	{
		/// <summary>ショップのキャラクター(スキン)の 1 つ目: SKIN_DOLL_01_05、1500 ポイント</summary>
		const int FIRST_SKIN_ID = 5;
		/// <summary>
		/// The shop test grants 2000 points, so a successful purchase leaves 2000 - 1500 = 500,
		/// checked both in memory and after reloading the save.
		/// </summary>
		const int FIRST_SKIN_POINT = 1500;

		/// <summary>
		/// Skin IDs start at one while the unlock array starts at zero, so skin 5 is element 4; an
		/// ID of 0 would index -1 and throw IndexOutOfRangeException.
		/// </summary>
		static bool IsSkinUnlocked(object cSaveData, int nSkinID) { return ((bool[])cSaveData.Get("m_aUnlockSkinList"))[nSkinID - 1]; }

		[Fact]
		public void ShopBuysASkinWithJunkPointsAndSavesIt()
		{
			using (var home = new HomeGame())
			{
				// Points are granted before entering the shop so that the first skin is affordable
				// (2000 ≥ 1500).
				home.Game.Call("GameParamUtil", "AddUserDataJunkPoint", 2000);
				// Three Downs from the mission button land on the fourth top item, the shop.
				home.Press("Down", "Down", "Down", "A");
				home.WaitHome("eSHOP");
				Assert.Equal("Obj_Content00", home.Selected);
				// 品物のアイコンはホームのアトラスから読んだスプライト
				object cContent = ((Array)home.Parts("eHOME_SHOP").Get("m_aCharacterContents")).GetValue(0);
				Assert.Equal("uitex_icon_home_chara_shop_01_05", cContent.Get("m_cCharacterIcon").Get("sprite").Get("name"));
				// Checks that the skin starts locked, otherwise the unlock check after buying
				// would prove nothing.
				Assert.False(IsSkinUnlocked(home.Game.Call("GameParam", "GetSaveData"), FIRST_SKIN_ID));

				// 購入ダイアログで「購入する」(1 つ目のボタン)
				home.Press("A");
				// The first A on the item opens the purchase dialog; the second A below picks its
				// first button.
				Assert.True(home.IsOpened("eID_DIALOG"));
				home.Press("A");
				Assert.Equal(2000 - FIRST_SKIN_POINT, home.JunkPoint);
				Assert.True(IsSkinUnlocked(home.Game.Call("GameParam", "GetSaveData"), FIRST_SKIN_ID));

				// 書かれたセーブを別のセーブ先から読み直しても同じ
				string strCopy = Path.Combine(Path.GetTempPath(), "scrapdoll-home-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(strCopy);
				File.Copy(Path.Combine(home.Game.SaveFolder, "PlayerPrefs.json"), Path.Combine(strCopy, "PlayerPrefs.json"));
				// Pointing persistentDataPath at the copy makes Load read the copied file instead
				// of the one just written, and Load returning true shows it was read.
				home.Game.SetStatic("UnityEngine.Application", "persistentDataPath", strCopy);
				Assert.True((bool)home.Game.Call("ScrapDollFileSystem", "Load"));
				// The folder is removed straight after Load; the following asserts check the
				// values Load put back into the game.
				Directory.Delete(strCopy, true);
				Assert.Equal(2000 - FIRST_SKIN_POINT, home.JunkPoint);
				Assert.True(IsSkinUnlocked(home.Game.Call("GameParam", "GetSaveData"), FIRST_SKIN_ID));

				// B leaves the shop and the test waits for the top menu before checking that no
				// exception was logged.
				home.Press("B");
				home.WaitHome("eHOME_TOP");
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void ShopRefusesAPurchaseWithoutEnoughPoints()
		{
			using (var home = new HomeGame())
			{
				// A fresh game holds zero junk points, so the first skin at 1500 cannot be bought.
				Assert.Equal(0, home.JunkPoint);
				home.Press("Down", "Down", "Down", "A");
				home.WaitHome("eSHOP");
				home.Press("A");
				Assert.True(home.IsOpened("eID_DIALOG"));
				string strTitle = (string)home.Parts("eID_DIALOG").Get("m_cTitleText").Get("text");
				// The title is compared with the text looked up from GameTextManager, not a
				// literal, so the check follows whatever language is active.
				Assert.Equal(home.Game.Call("GameTextManager", "GetText", home.Game.Enum("GameText.EGAMEID", "eID_DIALOG_SHOP_LACK_JUNK_TITLE")), strTitle);
				home.Press("A");
				// Closing the shortage dialog hands focus back to the shop, not to the top menu.
				Assert.Equal("eHOME_SHOP", home.FocusParts);
				Assert.Equal(0, home.JunkPoint);
				// Neither points nor the unlock list change on a refused purchase.
				Assert.False(IsSkinUnlocked(home.Game.Call("GameParam", "GetSaveData"), FIRST_SKIN_ID));
			}
		}

		[Fact]
		public void TutorialMissionHelpAndExitMenusOpenAndBackOut()
		{
			using (var home = new HomeGame())
			{
				// チュートリアル: 2 つ目を選ぶと選択が覚えられる
				home.Press("Down", "Down", "Down", "Down", "A");
				home.WaitHome("eTUTORIAL_MENU");
				Assert.Equal("Button_00", home.Selected);
				home.Press("Down");
				Assert.Equal("Button_01", home.Selected);
				// Only moving the cursor, without A, already stores index 1 in the global game
				// param.
				Assert.Equal(1, (int)home.Game.Call("GameParam", "GetGlobalGameParam").Get("m_nTutorialMenuSelectedIndex"));
				home.Press("B");
				home.WaitHome("eHOME_TOP");

				// ミッション: ノーマルを 1 度もクリアしていなければハードに切り替わらない
				home.Press("Up", "Up", "Up", "Up", "A");
				home.WaitHome("eMISSION");
				Assert.Equal("eMISSION", home.Game.Call("GameParam", "GetGameMode").ToString());
				home.Press("Right");
				// Right would switch to hard; with no normal clear in a fresh save the type stays
				// eID_NORMAL.
				Assert.Equal("eID_NORMAL", home.Game.Call("MissionManager", "GetCurrentMissionType").ToString());
				home.Press("B");
				home.WaitHome("eHOME_TOP");

				// ヘルプ: RB で次のタブ
				home.Press("Down", "Down", "Down", "Down", "Down", "Down", "A");
				home.WaitHome("eHELP_MENU");
				home.Press("RB");
				Assert.Equal(1, (int)home.Parts("eHOME_HELP_MENU").Get("m_nSelectedTabIndex"));
				home.Press("B");
				home.WaitHome("eHOME_TOP");

				// ゲーム終了: 確認ダイアログで「いいえ」を選ぶとメニューに戻る
				home.Press("Down", "A");
				Assert.True(home.IsOpened("eID_DIALOG"));
				// Down moves to the second button, "no", before deciding.
				home.Press("Down", "A");
				Assert.Equal("eHOME_TOP", home.FocusParts);
				// IsQuit stays false, showing no quit was requested after "no".
				Assert.False((bool)home.Game.GetStatic("UnityEngine.PlayerLoop", "IsQuit"));
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		/// <summary>ヘルプの説明欄に出ている説明のテキスト(表示中の説明は 1 つ)</summary>
		static string HelpDescription(HomeGame home)
		{
			// The description area's game object is the root searched for text components.
			object cContent = home.Parts("eHOME_HELP_MENU").Get("m_cDescriptionContentTrans").Get("gameObject");
			// Passing false leaves inactive children out, and Assert.Single fails the test unless
			// exactly one active UITextLocalize is shown.
			object cText = Assert.Single((Array)cContent.CallOn("GetComponentsInChildren", home.Game.Type("UITextLocalize"), false));
			return (string)cText.Get("text");
		}

		/// <summary>
		/// Resolves an EGAMEID name to its localized text in the current language.
		/// </summary>
		static string Text(HomeGame home, string strID) { return (string)home.Game.Call("GameTextManager", "GetText", home.Game.Enum("GameText.EGAMEID", strID)); }

		[Fact]
		public void HelpShowsTheTipsOfEachTabAndTheDescriptionOfTheSelectedTip()
		{
			using (var home = new HomeGame())
			{
				home.Press("Down", "Down", "Down", "Down", "Down", "Down", "A");
				home.WaitHome("eHELP_MENU");
				object cHelp = home.Parts("eHOME_HELP_MENU");
				Array aTabs = (Array)cHelp.Get("m_aTabList");
				// IsTipsActive(tab, tip) reads whether that tip's highlight component is enabled.
				Func<int, int, bool> IsTipsActive = (nTab, nTips) => (bool)((Array)aTabs.GetValue(nTab).Get("m_aTipsList")).GetValue(nTips).Get("m_cActive").Get("enabled");
				// はじめに: 1 つ目の項目が選ばれ、その説明が出ている
				Assert.Equal("はじめに", aTabs.GetValue(0).Get("m_cTabObject").Get("transform").CallOn("Find", "Text_Name").CallOn("GetComponent", home.Game.Type("UITextLocalize")).Get("text"));
				Assert.True((bool)aTabs.GetValue(0).Get("m_cActive").Get("activeSelf"));
				Assert.True(IsTipsActive(0, 0));
				// Guards against an empty text, so the next equality cannot pass with two empty
				// strings.
				Assert.NotEqual("", Text(home, "eHELP_MODE_01"));
				Assert.Equal(Text(home, "eHELP_MODE_01"), HelpDescription(home));

				// 十字ボタンの下で次の項目、A でその説明、スティックで説明をスクロールし、B で項目の選択に戻る
				home.Press("Down");
				Assert.True(IsTipsActive(0, 1));
				// Moving the highlight to the second tip leaves the first tip's description shown
				// until A is pressed.
				Assert.Equal(Text(home, "eHELP_MODE_01"), HelpDescription(home));
				home.Press("A");
				Assert.Equal(Text(home, "eHELP_MODE_02"), HelpDescription(home));
				// The scripted input pushes the left stick down from the next frame and releases
				// it nine frames later; Wait(11) covers both events, and the scroll moves the
				// content's anchored y above 0.
				home.Game.Call("UnityEngine.Input", "LoadScriptText", (home.Game.Frame + 1) + " Pad1.LeftStickY -1\n" + (home.Game.Frame + 10) + " Pad1.LeftStickY 0\n");
				home.Wait(11);
				Assert.True((float)cHelp.Get("m_cDescriptionContentTrans").Get("anchoredPosition").Get("y") > 0.0f);
				// B returns to the tip list and Down then lands on the third tip, so the earlier
				// selection was kept.
				home.Press("B", "Down");
				Assert.True(IsTipsActive(0, 2));

				// RB で遊び方、LB 2 回でクレジット(左端から回る)。タブの項目と 1 つ目の説明に替わる
				home.Press("RB");
				Assert.True((bool)aTabs.GetValue(1).Get("m_cActive").Get("activeSelf"));
				Assert.False((bool)aTabs.GetValue(0).Get("m_cTipsScrollRect").Get("gameObject").Get("activeSelf"));
				Assert.True(IsTipsActive(1, 0));
				Assert.Equal(Text(home, "eHELP_INPUT_01"), HelpDescription(home));
				// From tab 1 the first LB goes to tab 0 and the second wraps around; the test
				// expects it to land on index 2.
				home.Press("LB", "LB");
				Assert.True((bool)aTabs.GetValue(2).Get("m_cActive").Get("activeSelf"));
				Assert.Equal(Text(home, "eHELP_CONTACT_01"), HelpDescription(home));
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void LanguageSwitchChangesTheTextsAndIsSaved()
		{
			using (var home = new HomeGame())
			{
				// This ID's text is used to see the language switch, since it differs between
				// Japanese and English.
				object eTextID = home.Game.Enum("GameText.EGAMEID", "eHOME_TOP_SHOP_BUTTON_INFO");
				Assert.Equal("Japanese", home.Game.Call("GameParam", "GetLanguage").ToString());
				string strJapanese = (string)home.Game.Call("GameTextManager", "GetText", eTextID);

				// 日本語の次(英語)を選び、確認ダイアログの OK で切り替わる
				home.Press("Down", "Down", "Down", "Down", "Down", "A");
				home.WaitHome("eLANGAUGE_MENU");
				Assert.Equal("Button_00", home.Selected);
				// Down selects the entry after Japanese, English, and A opens the confirm dialog.
				home.Press("Down", "A");
				Assert.True(home.IsOpened("eID_DIALOG"));
				// The language is still Japanese while the dialog is open; only OK applies it.
				Assert.Equal("Japanese", home.Game.Call("GameParam", "GetLanguage").ToString());
				home.Press("A");
				home.WaitHome("eHOME_TOP");

				Assert.Equal("English", home.Game.Call("GameParam", "GetLanguage").ToString());
				string strEnglish = (string)home.Game.Call("GameTextManager", "GetText", eTextID);
				Assert.NotEqual(strJapanese, strEnglish);
				Assert.Equal("Spend points on dolls and stages.", strEnglish);
				// 保存されている: 読み直すと英語のまま
				home.Game.Call("GameParam", "SetLanguage", home.Game.Enum("UnityEngine.SystemLanguage", "Japanese"));
				Assert.True((bool)home.Game.Call("ScrapDollFileSystem", "Load"));
				Assert.Equal("English", home.Game.Call("GameParam", "GetLanguage").ToString());
			}
		}

		/// <summary>
		/// Each row gives a dialog type, the buttons pressed separated by spaces, and the push
		/// result expected; "Down A" picks the second button.
		/// </summary>
		[Theory]
		[InlineData("eDIALOG_YESNO", "A", "ePUSH_YES")]
		[InlineData("eDIALOG_YESNO", "Down A", "ePUSH_NO")]
		[InlineData("eDIALOG_YESNO", "B", "ePUSH_BACK")]
		[InlineData("eDIALOG_OK", "A", "ePUSH_OK")]
		public void DialogReportsThePushedButton(string strType, string strButtons, string strExpected)
		{
			using (var home = new HomeGame())
			{
				// The arguments are the dialog type, title, info text and a false flag, passed in
				// that order to OpenDialog.
				object[] aArgs = { home.Game.Enum("EDIALOGTYPE", strType), "Title", "Info", false };
				home.Game.Invoke("UIUtility", "OpenDialog", aArgs);
				// One frame lets the dialog open and take focus before it is checked.
				home.Wait(1);
				Assert.Equal("eID_DIALOG", home.FocusParts);
				Assert.Equal("Title", (string)home.Parts("eID_DIALOG").Get("m_cTitleText").Get("text"));
				// Before any press the result reads ePUSH_ERROR, so the later assert cannot pass
				// on a leftover value.
				Assert.Equal("ePUSH_ERROR", home.Game.Call("UIUtility", "GetPushDialogType").ToString());
				// Split(' ') turns "Down A" into two separate presses.
				home.Press(strButtons.Split(' '));
				Assert.Equal(strExpected, home.Game.Call("UIUtility", "GetPushDialogType").ToString());
				home.Wait(2);
				// Two frames after the press the dialog is closed for every result but ePUSH_BACK,
				// which the test expects to leave it open.
				Assert.Equal(strExpected != "ePUSH_BACK", (bool)home.Game.Call("UIUtility", "IsClosed", home.PartsID("eID_DIALOG")));
			}
		}

		[Fact]
		public void KeyConfigWaitsForAKeyOnlyOnTheItemDecidedOn()
		{
			using (var home = new HomeGame())
			{
				// キー設定(ホームのメニューからは開かれない): カーソルを移して決定した項目が入力待ちになり、押したキーが入る。
				// 同じキーだった項目(既定では 7 つ目が Z)は空になる
				home.Game.Call("UIUtility", "Open", home.PartsID("eHOME_KEYCONFIG_MENU"));
				home.Wait(2);
				Assert.Equal("eHOME_KEYCONFIG_MENU", home.FocusParts);
				Assert.Equal("Button_00", home.Selected);
				object cKeyConfig = home.Parts("eHOME_KEYCONFIG_MENU");
				Array aKeys = (Array)cKeyConfig.Get("m_aTempKeyCode");
				// By default the seventh slot (index 6) holds Z, so binding Z elsewhere must clear
				// it.
				Assert.Equal("Z", aKeys.GetValue(6).ToString());
				home.Press("Down");
				// Moving the cursor alone keeps the list mode; only deciding enters key input.
				Assert.Equal("KeyList", cKeyConfig.Get("m_eDispMode").ToString());
				home.Press("Return");
				Assert.Equal("KeyInputMode", cKeyConfig.Get("m_eDispMode").ToString());
				home.Press("Z");
				Assert.Equal("KeyList", cKeyConfig.Get("m_eDispMode").ToString());
				Assert.Equal("Z", aKeys.GetValue(1).ToString());
				// Z goes into slot 1 and the slot that already held Z becomes None, so Z ends up
				// bound once.
				Assert.Equal("None", aKeys.GetValue(6).ToString());
				// 12 個目の項目(キーの枠は 11)で押しても止まらず一覧に戻る
				for (int i = 0; i < 12 && home.Selected != "Button_11"; i++)
				{
					home.Press("Down");
				}
				Assert.Equal("Button_11", home.Selected);
				// X right after Return would be taken as the new key if input mode had started;
				// the mode staying KeyList shows it did not.
				home.Press("Return", "X");
				Assert.Equal("KeyList", cKeyConfig.Get("m_eDispMode").ToString());
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void PictureStoryAndKeyboardDialogWorkWhenOpened()
		{
			using (var home = new HomeGame())
			{
				// 紙芝居: 誤操作を防ぐ 2 秒のあとはスタートボタンで終わる
				home.Game.Call("UIUtility", "PlayStartMissionStory");
				home.Wait(2);
				Assert.True(home.IsOpened("ePICTURE_STORY_SHOW"));
				// A Start press within the first frames is ignored and the story keeps running.
				home.Press("Pad1.Start");
				Assert.False((bool)home.Game.Call("UIUtility", "IsMissionStoryEnd"));
				// After 60 more frames the same Start press ends the story.
				home.Wait(60);
				home.Press("Pad1.Start");
				Assert.True((bool)home.Game.Call("UIUtility", "IsMissionStoryEnd"));
				// The story screen is closed so it does not hold focus over the keyboard dialog
				// opened next.
				home.Game.Call("UIUtility", "Close", home.PartsID("ePICTURE_STORY_SHOW"));

				// キーボード操作ダイアログ: 開くと言語のテキストが入る
				home.Game.Call("UIUtility", "Open", home.PartsID("eKEYBOARD_OPERATOR_DIALOG"));
				home.Wait(2);
				Assert.True(home.IsOpened("eKEYBOARD_OPERATOR_DIALOG"));
				object cTitle = home.Parts("eKEYBOARD_OPERATOR_DIALOG").Get("m_cTitle");
				// The title must equal the localized text for this ID, so the dialog filled its
				// text on open.
				Assert.Equal(home.Game.Call("GameTextManager", "GetText", home.Game.Enum("GameText.EGAMEID", "eID_DIALOG_KEYBOARD_INFO_TITLE")), cTitle.Get("text"));
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}
	}
}
