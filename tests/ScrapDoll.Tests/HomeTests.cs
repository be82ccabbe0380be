/*
 * Checks the home top menu, the keyboard help dialog, the battle mode and battle prepare screens,
 * the rule menu and rush mode. Most tests press buttons through HomeGame and read state by
 * reflection; the keyboard test instead starts a GameRun through SystemsTestUtil.StartAtHome with
 * a script of "frame key state" lines and a "pads" count. Top menu positions are counted in
 * presses from the mission button, and battle mode order is traced press by press, so changing
 * either order breaks the sequences. Each test ends, where it checks, with zero logged exceptions.
 */
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>ホームのトップメニューと画面の切り替え、バトルモードとバトル準備</summary>
	public class HomeTests
	{
		[Fact]
		public void TopMenuOpensAScreenAndBacksOut()
		{
			using (var home = new HomeGame())
			{
				// A fresh home starts in the eHOME scene with the top menu focused and the mission
				// button, the first item, selected.
				Assert.Equal("eHOME", home.Game.CurrentScene);
				Assert.Equal("eHOME_TOP", home.FocusParts);
				Assert.Equal("m_cMissionModeButton", home.Selected);

				// ヘルプは上から 7 番目
				home.Press("Down", "Down", "Down", "Down", "Down", "Down");
				Assert.Equal("m_cHelpButton", home.Selected);
				home.Press("A");
				home.WaitHome("eHELP_MENU");
				Assert.True(home.IsOpened("eHOME_HELP_MENU"));
				// Opening help closes the top menu rather than layering over it.
				Assert.False(home.IsOpened("eHOME_TOP"));

				home.Press("B");
				home.WaitHome("eHOME_TOP");
				Assert.True(home.IsOpened("eHOME_TOP"));
				Assert.Equal("eHOME_TOP", home.FocusParts);
				// Returning from help keeps the cursor on the help button instead of resetting it
				// to the first item.
				Assert.Equal("m_cHelpButton", home.Selected);
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		/// <summary>キーボードが 1P ならホームのトップで一度だけキーボード操作のダイアログが出て、決定で閉じる</summary>
		[Fact]
		public void KeyboardPlayerSeesTheKeyboardControlsOnHomeUntilDecide()
		{
			// With zero pads the keyboard is player one; the scripted Return is pressed at frame
			// 400 and released at 402.
			using (GameRun game = SystemsTestUtil.StartAtHome("pads 0\n400 Return down\n402 Return up\n"))
			{
				object cTop = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eHOME_TOP"));
				object cDialog = cTop.Get("m_cKeyboardDialog");
				// Waits up to 300 frames for the dialog to show, with the game log as the failure
				// message.
				Assert.True(game.RunUntil(() => (bool)cDialog.Get("activeSelf"), 300), game.Log);
				Assert.Equal("小さく押す：右クリック", cDialog.CallOn("GetComponent", game.Type("UIKeyboardDialog")).Get("m_cPetitPush").Get("text"));
				// Return goes down on the next frame and up on the one after, and Run(3) covers
				// both so the dialog has closed by the check.
				game.Call("UnityEngine.Input", "LoadScriptText", (game.Frame + 1) + " Return down\n" + (game.Frame + 2) + " Return up\n");
				game.Run(3);
				Assert.False((bool)cDialog.Get("activeSelf"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void BattleModeLeadsThroughBattlePrepareToTheBattleScene()
		{
			using (var home = new HomeGame())
			{
				// One Down reaches the second top item, battle mode, which sets the game mode to
				// local battle.
				home.Press("Down", "A");
				home.WaitHome("eBATTLE_MODE");
				Assert.Equal("eLOCAL_BATTLE", home.Game.Call("GameParam", "GetGameMode").ToString());
				home.Press("A");
				home.WaitHome("eBATTLE_PREPARE");
				Assert.True(home.IsOpened("eHOME_BATTLE_PREPARE"));

				// キャラクター情報: 下でスキンの行、右で次のスキン、左で戻す(他のプレイヤーと同じスキンでは準備完了できない)
				object cPlayer = home.Game.Call("GameParam", "GetPlayerParam", home.Game.Enum("ECHARACTER_NO", "eNO_1"));
				// The current skin is kept so the next steps can check a move and its undo.
				int nSkin = (int)cPlayer.Get("m_nSkinID");
				// Down moves to the skin row and Right picks the next skin, raising the ID by one.
				home.Press("Down", "Right");
				Assert.Equal(nSkin + 1, (int)cPlayer.Get("m_nSkinID"));
				// Left undoes the skin change and Up returns to the row above.
				home.Press("Left", "Up");
				Assert.Equal(nSkin, (int)cPlayer.Get("m_nSkinID"));

				// ルールとアイテム: Y で開き、制限時間を右で延ばし、RB でアイテムに切り替えて 1 つ目の出現を切り替える
				object cRule = home.Game.Call("GameParam", "GetBattleRuleParam", home.Game.Call("GameParam", "GetBattleMode"));
				int nTime = (int)cRule.Get("m_nLimiteTime");
				home.Press("Y");
				Assert.Equal("eHOME_BATTLE_PREPARE_MENU", home.FocusParts);
				home.Press("Right");
				// Right adds 60 to the limit time, e.g. 120 becomes 180.
				Assert.Equal(nTime + 60, (int)cRule.Get("m_nLimiteTime"));
				// The array is read once here and again after the press, so the test relies on the
				// toggle changing this same array.
				bool[] abAppear = (bool[])home.Game.Call("GameParam", "GetBattleItemParam").Get("m_abItemAppear");
				bool bAppear = abAppear[0];
				// RB switches to the item page, Down moves onto the first item and A toggles its
				// appearance.
				home.Press("RB", "Down", "A");
				Assert.Equal("Obj_Item00", home.Selected);
				Assert.NotEqual(bAppear, abAppear[0]);
				home.Press("B");
				Assert.Equal("eHOME_BATTLE_PREPARE", home.FocusParts);

				// 1P が準備完了し、続けて CPU の 2P～4P も 1P が決める → チーム設定(全員決定) → ステージ選択 → 確認ダイアログで「はい」→ バトル
				home.StartBattleFromPrepare();
				// The battle scene must load within 60 frames.
				Assert.True(home.Game.RunUntil(() => home.Game.CurrentScene == "eBATTLE", 60), home.Game.Log);
				// Four joined players: 1P plus the three CPU players decided in
				// StartBattleFromPrepare.
				Assert.Equal(4, (int)home.Game.Call("GameParam", "GetPlayerJoinCount"));
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void TutorialAndBattleModeMenusAndTheBattleShowTheTextsOfTheChosenItem()
		{
			using (var home = new HomeGame())
			{
				// チュートリアル: 1 つ目は通しで、2 つ目からは 1 つずつの練習(UIHomeTutorialMenu が始める順)
				string[] aTutorialInfos = { "はじめから通して練習します。", "移動のしかたを練習します。", "ブロックの押し方を練習します。",
					"復活のしかたを練習します。", "ブロックの作り方を練習します。", "レベルアップを練習します。", "実際に対戦してみます。" };
				home.Press("Down", "Down", "Down", "Down", "A");
				home.WaitHome("eTUTORIAL_MENU");
				object cInfo = home.Parts("eHOME_TUTORIAL_MENU").Get("m_cInfoText");
				// For index i the cursor must be on Button_ii in two digits, e.g. i = 3 gives
				// Button_03, and the info text must match that entry.
				for (int i = 0; i < aTutorialInfos.Length; i++)
				{
					Assert.Equal("Button_" + i.ToString("00"), home.Selected);
					Assert.Equal(aTutorialInfos[i], cInfo.Get("text"));
					home.Press("Down");
				}
				home.Press("B");
				home.WaitHome("eHOME_TOP");

				// バトルモード: 名前とヘルプは選んだモード(EBATTLE_MODE)のもの。サバイバルから左へ ポイント → ジャンク争奪戦 → サバイバル
				home.Press("Up", "Up", "Up", "A");
				home.WaitHome("eBATTLE_MODE");
				object cMode = home.Parts("eHOME_BATTLE_MODE_MENU");
				// The fourth row repeats survival because three Lefts cycle the modes back to the
				// start.
				string[][] aModes = {
					new string[] { "eSURVIVAL", "サバイバル", "最後まで生き残ったチームが勝つモードです。" },
					new string[] { "ePOINT", "ポイントマッチ", "ジャンクを集めてポイントを競うモードです。" },
					new string[] { "eJUNK_STEAL", "ジャンク争奪戦", "ジャンクを奪い合うモードです。\n対戦相手がいないとできません。" },
					new string[] { "eSURVIVAL", "サバイバル", "最後まで生き残ったチームが勝つモードです。" } };
				foreach (string[] aMode in aModes)
				{
					Assert.Equal(aMode[0], home.Game.Call("GameParam", "GetBattleMode").ToString());
					Assert.Equal(aMode[1], cMode.Get("m_cNameText").Get("text"));
					Assert.Equal(aMode[2], cMode.Get("m_cHelpText").Get("text"));
					home.Press("Left");
				}

				// サバイバルで始めたバトルの時間表示にもモード名が出る
				home.Press("Right", "A");
				home.WaitHome("eBATTLE_PREPARE");
				home.StartBattleFromPrepare();
				// Waits up to 900 frames for the time limit UI to open after the battle starts.
				Assert.True(home.Game.RunUntil(() => home.IsOpened("eID_TIME_LIMITE"), 900), home.Game.Log);
				Assert.Equal("eSURVIVAL", home.Game.Call("BattleManager", "GetBattleMode").ToString());
				Assert.Equal("サバイバル", home.Parts("eID_TIME_LIMITE").Get("m_cBattleMatchText").Get("text"));
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void TopMenuCursorStopsAtTheEndsAndBattleModeWraps()
		{
			using (var home = new HomeGame())
			{
				// トップメニューは端で止まる
				home.Press("Up");
				Assert.Equal("m_cMissionModeButton", home.Selected);
				// Nine Downs from the first item stop on exit, the eighth, since the cursor does
				// not wrap past the end.
				home.Press("Down", "Down", "Down", "Down", "Down", "Down", "Down", "Down", "Down");
				Assert.Equal("m_cExitButton", home.Selected);

				// バトルモードは左右で 3 つ(ポイント、サバイバル、ジャンクスチール)を回る
				home.Press("Up", "Up", "Up", "Up", "Up", "Up", "A");
				home.WaitHome("eBATTLE_MODE");
				Assert.Equal("eSURVIVAL", home.Game.Call("GameParam", "GetBattleMode").ToString());
				home.Press("Left");
				Assert.Equal("ePOINT", home.Game.Call("GameParam", "GetBattleMode").ToString());
				home.Press("Left");
				Assert.Equal("eJUNK_STEAL", home.Game.Call("GameParam", "GetBattleMode").ToString());
				// Right from junk steal goes back to point, the reverse of Left.
				home.Press("Right");
				Assert.Equal("ePOINT", home.Game.Call("GameParam", "GetBattleMode").ToString());
				home.Press("B");
				home.WaitHome("eHOME_TOP");
			}
		}

		[Fact]
		public void RuleMenuSetsLifeAndEditsTheDefaultJunkPointDigitByDigit()
		{
			using (var home = new HomeGame())
			{
				home.Press("Down", "A");
				home.WaitHome("eBATTLE_MODE");
				home.Press("A");
				home.WaitHome("eBATTLE_PREPARE");
				Assert.Equal("eSURVIVAL", home.Game.Call("GameParam", "GetBattleMode").ToString());
				object cRule = home.Game.Call("GameParam", "GetBattleRuleParam", home.Game.Call("GameParam", "GetBattleMode"));

				// 制限時間の下がライフ: 右で 1 つ増える
				home.Press("Y", "Down");
				Assert.Equal("Button_Life", home.Selected);
				int nLife = (int)cRule.Get("m_nPlayerLife");
				home.Press("Right");
				Assert.Equal(nLife + 1, (int)cRule.Get("m_nPlayerLife"));

				// 1P の初期ジャンクポイント: 決定で千の位から、上で 1 増やし、右で次の桁へ
				home.Press("Down", "A");
				Assert.Equal("Button_00", home.Selected);
				// Up adds one to the thousands digit, Right moves to the hundreds and two Ups add
				// two there: 1 × 1000 + 2 × 100 = 1200 from a value whose digits were zero.
				home.Press("Up", "Right", "Up", "Up");
				Assert.Equal(1200, ((int[])cRule.Get("m_anDefaultPoints"))[0]);

				// キャンセルは桁の編集を抜け、もう 1 度でメニューを閉じる
				home.Press("B");
				// The first B leaves digit editing and selects the point row, still inside the
				// rule menu.
				Assert.Equal("Obj_Point_00", home.Selected);
				Assert.Equal("eHOME_BATTLE_PREPARE_MENU", home.FocusParts);
				home.Press("B");
				Assert.Equal("eHOME_BATTLE_PREPARE", home.FocusParts);
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}

		[Fact]
		public void RushModePrepareTogglesTheRankingAndLongCancelGoesHome()
		{
			using (var home = new HomeGame())
			{
				// Two Downs pick the third top item, which goes straight to battle prepare in rush
				// mode.
				home.Press("Down", "Down", "A");
				home.WaitHome("eBATTLE_PREPARE");
				Assert.Equal("eRUSH_MODE", home.Game.Call("GameParam", "GetGameMode").ToString());
				object cScreen = home.Parts("eHOME_BATTLE_PREPARE");
				object cRanking = cScreen.Get("m_cRushModeRankingScreen");
				// IsOpend is called through plain reflection on the ranking screen object.
				bool IsRankingOpened() { return (bool)cRanking.GetType().GetMethod("IsOpend").Invoke(cRanking, null); }
				Assert.False(IsRankingOpened());
				home.Press("Y");
				// Y opens the ranking and a second Y closes it again.
				Assert.True(IsRankingOpened());
				home.Press("Y");
				Assert.False(IsRankingOpened());

				// 短いキャンセルでは戻らず、1 秒押し続けると戻る
				home.Press("B");
				// A short B press leaves the home state on battle prepare.
				Assert.Equal("eBATTLE_PREPARE", home.HomeState);
				// B held for 40 frames returns to the home top.
				home.Hold("B", 40);
				home.WaitHome("eHOME_TOP");
				Assert.Equal(0, home.Game.ExceptionCount);
			}
		}
	}
}
