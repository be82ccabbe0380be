/*
 * Plays survival and point battles to their end through BattleGame. It checks the result scene,
 * each player's result row, saved junk, and where each choice in the closing dialog leads. Helpers
 * turn game state into short strings: "sequence/step" for the result manager, the home screen's
 * sequence, and "rank[*]:v1,v2,v3" for a result row. Survival tests share
 * FinishSurvivalByDefeating2P, which stops at eRESULT_LAST step 3. ChooseAfterResult must start
 * from that point, because it presses A there and expects the dialog to open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>バトルの結果(サバイバルの終わり、リザルトシーン、リザルト画面、終わったあとの行き先)</summary>
	public class ResultTests
	{
		/// <summary>BattleResultManager のシーケンス("状態/ステップ")。無ければ ""</summary>
		static string ResultState(GameRun game)
		{
			// Returns "" while no BattleResultManager exists, so wait conditions can poll before
			// the result scene loads.
			if (!(bool)game.GetStatic("BattleResultManager", "IsInstance")) return "";
			object cSeq = game.GetStatic("BattleResultManager", "Instance").Get("m_eSeqState");
			return cSeq.CallOn("GetSequence") + "/" + cSeq.CallOn("GetStep");
		}

		/// <summary>SceneHome の画面の状態</summary>
		static string HomeState(GameRun game)
		{
			var aHomes = (Array)game.Call("UnityEngine.Object", "FindObjectsOfType", game.Type("SceneHome"));
			// Uses the first SceneHome found, and "" while none is loaded, such as on the way back
			// from a battle.
			return aHomes.Length == 0 ? "" : aHomes.GetValue(0).Get("m_eSeqState").CallOn("GetSequence").ToString();
		}

		/// <summary>リザルト画面の 1 人分(順位と、サバイバル・ポイントの 3 つの値)</summary>
		static string ResultView(GameRun game, int nPlayer)
		{
			object cUI = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eBATTLE_RESULT"));
			object cData = ((Array)cUI.Get("m_aResultData")).GetValue(nPlayer);
			// The three values come from the survival or point columns, chosen by battle mode. For
			// example, a 1P survival win with one kill gives rank 1, the crown image enabled and
			// texts 1,0,0, so "1*:1,0,0".
			string strMode = game.Call("GameParam", "GetBattleMode").ToString() == "eSURVIVAL" ? "m_aSurvivalValue" : "m_aPointValue";
			bool bCrown = (bool)((Array)cData.Get("m_aRank")).GetValue(0).Get("enabled");
			return cData.Get("m_nRank") + (bCrown ? "*" : "") + ":" + string.Join(",", ((Array)cData.Get(strMode)).Cast<object>().Select(t => t.Get("text")));
		}

		/// <summary>サバイバルで 2P(CPU、ライフ 1)を 1P が倒したことにして、リザルトの決定待ちまで回す</summary>
		static BattleGame FinishSurvivalByDefeating2P()
		{
			// Survival with two players; the CPU is 2P at index 1.
			var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 60);
			object cCpu = battle.Character(1);
			// One stock left plus a 1P push index makes DeathFunc end the battle as a 1P win.
			cCpu.Set("m_nHpStockCount", 1);
			cCpu.Set("m_ePushCharacterIndex", battle.Game.Enum("ECHARACTER_NO", "eNO_1"));
			cCpu.CallOn("DeathFunc");
			Assert.True(battle.RunUntil(() => ResultState(battle.Game) == "eRESULT_LAST/3", 600), ResultState(battle.Game));
			return battle;
		}

		/// <summary>リザルトの決定で出る行き先ダイアログで、上から nButton 番目を選ぶ。そのボタンに出ていた文字を返す</summary>
		static string ChooseAfterResult(BattleGame battle, int nButton)
		{
			// A at the last result step opens the dialog and moves the sequence to eSELECT_UI step
			// 0.
			battle.Press("A", 20);
			Assert.Equal("eSELECT_UI/0", ResultState(battle.Game));
			Assert.True((bool)battle.Game.Call("UIUtility", "IsOpend", battle.Game.Enum("UI.EUI_PARTS_ID", "eID_DIALOG")));
			// Each DPadDown moves down one button, so nButton presses reach the button at that
			// index counted from 0.
			for (int i = 0; i < nButton; i++) battle.Press("DPadDown", 10);
			object cDialog = battle.Game.Call("UIScreenManager", "GetPartsUI", battle.Game.Enum("UI.EUI_PARTS_ID", "eID_DIALOG"));
			// The button text is read before the confirming A press and returned so callers can
			// compare it with the expected label.
			string strText = (string)((Array)cDialog.Get("m_cButtonDataList")).GetValue(nButton).Get("m_cButtonText").Get("text");
			battle.Press("A", 10);
			return strText;
		}

		[Fact]
		public void SurvivalEndsInTheResultScreensAndRestartsFromThem()
		{
			using (var battle = FinishSurvivalByDefeating2P())
			{
				GameRun game = battle.Game;
				// リザルトシーンを読み、1P が 1 位(王冠)で 1 体倒した、2P は 1 回壊された
				Assert.True((bool)game.Call("ScrapDollSceneManager", "IsLoadedScene", game.Enum("SceneDefine+ESCENE", "eBATTLE_RESULT")));
				Assert.Equal(game.Enum("GameDefine+ETEAM_TYPE", "eTEAM_A"), game.Call("BattleManager", "GetSurvivalVictoryTeamID"));
				Assert.Equal("1*:1,0,0", ResultView(game, 0));
				// 2P is ranked 4, with its one loss in the second column.
				Assert.Equal("4:0,1,0", ResultView(game, 1));

				// 「もう一度」でリザルトを閉じて同じバトルをやり直す
				ChooseAfterResult(battle, 0);
				// Button 0 restarts the same battle. The result scene is unloaded, the manager
				// returns to eNONE step 0, and 2P's stock is back to 3.
				Assert.True(battle.RunUntil(() => battle.BattleState == "eBATTLE_UPDATE", 600), battle.SceneState);
				Assert.False((bool)game.Call("ScrapDollSceneManager", "IsLoadedScene", game.Enum("SceneDefine+ESCENE", "eBATTLE_RESULT")));
				Assert.Equal("eNONE/0", ResultState(game));
				Assert.Equal(3, (int)battle.Character(1).CallOn("GetPlayerHpStock"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>行き先ダイアログの 2～4 番目のボタンは、その文字のとおりの画面へ戻る</summary>
		[Theory]
		[InlineData(1, "ステージを選び直す", "eSTAGE_SELECT")]
		[InlineData(2, "キャラを選び直す", "eBATTLE_PREPARE")]
		[InlineData(3, "ホームに戻る", "eHOME_TOP")]
		public void ResultChoiceLeadsWhereItsTextSays(int nButton, string strText, string strHomeState)
		{
			using (var battle = FinishSurvivalByDefeating2P())
			{
				GameRun game = battle.Game;
				// 2P はホームのバトル準備で選べるキャラクター(1P と同じ)に戻しておく
				game.Invoke("GameParam", "GetPlayerParam", game.Enum("ECHARACTER_NO", "eNO_2")).Set("m_nCharacterID", 1);
				Assert.Equal(strText, ChooseAfterResult(battle, nButton));
				// Two waits: first the scene change to eHOME, then the home sequence reaching the
				// screen named on the button.
				Assert.True(game.RunUntil(() => game.CurrentScene == "eHOME", 300), battle.SceneState);
				Assert.True(game.RunUntil(() => HomeState(game) == strHomeState, 300), HomeState(game));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void FourPlayerPointMatchWithCpusStaysOnTheFieldAndEndsInTheResultAndTheWayHome()
		{
			using (var battle = BattleGame.StartLocalBattle("ePOINT", 4, 120))
			{
				GameRun game = battle.Game;
				// キャラの立っているマス(位置を丸めた x, z)
				Func<int, int[]> Cell = i =>
				{
					object v = battle.Character(i).Get("m_cSelfTransform").Get("localPosition");
					return new[] { (int)Math.Round((float)v.Get("x")), (int)Math.Round((float)v.Get("z")) };
				};
				// 何もしない 1P は、1 位になって頭に王冠が付いても、スタート地点から動かない
				battle.Character(0).Get("m_cStatus").Set("m_nJunkPoint", 200);
				object cPos1P = battle.Character(0).Get("m_cSelfTransform").Get("localPosition");
				battle.Run(30);
				Assert.Equal(cPos1P, battle.Character(0).Get("m_cSelfTransform").Get("localPosition"));
				// 端の金属ブロック(11,5)のマスに入ってしまった CPU は、フィールドの中の隣のマスへ出される
				battle.Character(1).Get("m_cSelfTransform").Set("localPosition", Activator.CreateInstance(game.Type("UnityEngine.Vector3"), 11f, -0.5f, 5f));
				battle.Run(1);
				Assert.Equal(new[] { 11, 6 }, Cell(1));

				// 2 分の間、CPU 3 体はフィールド(x 0～11, z 0～10)の中にいる
				var lstOutside = new List<string>();
				// Steps one at a time until the battle leaves eBATTLE_UPDATE. Every CPU cell
				// outside x 0 to 11 or z 0 to 10 is recorded as "frame:index@x,z", so a failure
				// lists each escape.
				while (battle.BattleState == "eBATTLE_UPDATE")
				{
					battle.Run(1);
					for (int i = 1; i < 4; i++)
					{
						int[] aCell = Cell(i);
						if (aCell[0] < 0 || aCell[0] > 11 || aCell[1] < 0 || aCell[1] > 10) lstOutside.Add(game.Frame + ":" + i + "@" + string.Join(",", aCell));
					}
				}
				Assert.Empty(lstOutside);

				// 4 人分の結果発表(倒された頭のガラクタも落ちる)を終え、ホームのトップへ戻れる
				Assert.True(battle.RunUntil(() => ResultState(game) == "eRESULT_LAST/3", 900), ResultState(game));
				// Button 3 is the home choice, as in the theory cases above.
				ChooseAfterResult(battle, 3);
				Assert.True(game.RunUntil(() => HomeState(game) == "eHOME_TOP", 600), HomeState(game));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void JunkHeldAtTheEndOfAPointMatchGoesIntoTheBank()
		{
			using (var battle = BattleGame.StartLocalBattle("ePOINT", 2, 4))
			{
				GameRun game = battle.Game;
				// Saved junk before the match. The result screen's bank must start counting from
				// this value.
				int nBefore = (int)game.Call("GameParam", "GetSaveData").Get("m_nJunkPoint");
				// CPU を止め、1P が陣地から 150 のジャンクを持ち出したまま時間切れ
				game.Call("AIManager", "StopAI", true);
				// With the AI stopped, the 150 stolen junk stays in 1P's hands until time runs
				// out.
				battle.Character(0).Get("m_cStatus").CallOn("StealPoint", 150);

				// リザルトの金庫はバトル前の点から数え始め、持っていた分がセーブに入る
				object cUI = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eBATTLE_RESULT"));
				Assert.True(battle.RunUntil(() => (bool)game.Call("UIUtility", "IsOpend", game.Enum("UI.EUI_PARTS_ID", "eBATTLE_RESULT")), 900));
				Assert.Equal(nBefore, cUI.Get("m_nBankPoint"));
				Assert.True(battle.RunUntil(() => ResultState(game) == "eRESULT_LAST/3", 900), ResultState(game));
				// After the count-up the bank holds at least the old value plus 150. After a
				// reload from disk the save holds exactly that sum, for example 1000 before gives
				// 1150.
				Assert.True((int)cUI.Get("m_nBankPoint") >= nBefore + 150);
				game.Call("ScrapDollFileSystem", "Load");
				Assert.Equal(nBefore + 150, game.Call("GameParam", "GetSaveData").Get("m_nJunkPoint"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void PointMatchTieRanksBothFirst()
		{
			using (var battle = BattleGame.StartLocalBattle("ePOINT", 2, 4))
			{
				GameRun game = battle.Game;
				// Waits until less than 0.3 remains, so the equal points are set just before the
				// end.
				Assert.True(battle.RunUntil(() => battle.RestTime < 0.3f, 200));
				// CPU を止めてから同点にする(動いているとジャンクを拾って点が変わる)
				game.Call("AIManager", "StopAI", true);
				battle.Character(0).Get("m_cStatus").Set("m_nJunkPoint", 200);
				battle.Character(1).Get("m_cStatus").Set("m_nJunkPoint", 200);
				Assert.True(battle.RunUntil(() => ResultState(game) == "eRESULT_LAST/3", 900), ResultState(game));
				// Equal 200 points give both players rank 1 with the crown, and both rows read
				// 200,0,200.
				Assert.Equal("1*:200,0,200", ResultView(game, 0));
				Assert.Equal("1*:200,0,200", ResultView(game, 1));
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
