/*
 * Starts rush mode from the home menu and checks waves, enemy respawn, kill counts, the end when
 * 1P falls, the rush result screen and the five-entry ranking. StartRush returns a BattleGame
 * already in eBATTLE_UPDATE. The helpers kill enemies by setting a 1P push index and calling
 * DeathFunc, and read ScrapRushManager counters by method name. ClearWave builds on DefeatEnemy to
 * advance exactly one wave, which lets a test record each wave's settings in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>ラッシュモード(ウェーブ、敵の復活、終わり、リザルト、ランキング)</summary>
	public class RushTests
	{
		/// <summary>ホームのトップメニューからラッシュを選び、バトル準備で 1P が参加・準備完了・開始してラッシュを始める</summary>
		static BattleGame StartRush()
		{
			var home = new HomeGame();
			GameRun game = home.Game;
			home.Press("Down", "Down", "A");
			home.WaitHome("eBATTLE_PREPARE");
			home.Press("A", "A", "A");
			var battle = new BattleGame(game);
			// Fails with the game log if the rush does not reach eBATTLE_UPDATE within 900.
			Assert.True(battle.RunUntil(() => battle.BattleState == "eBATTLE_UPDATE", 900), game.Log);
			return battle;
		}

		/// <summary>
		/// Returns every rush enemy, alive or dead.
		/// </summary>
		static List<object> Enemies(GameRun game) { return ((IEnumerable)game.Call("EnemyManager", "GetRushCharacters")).Cast<object>().ToList(); }

		static int Rush(GameRun game, string strMethod) { return (int)game.Call("ScrapRushManager", strMethod); }

		/// <summary>生きている敵を 1 体、1P が倒したことにする</summary>
		static void DefeatEnemy(BattleGame battle)
		{
			// First throws if no enemy is alive, so callers that need more kills wait for respawn
			// first.
			object cEnemy = Enemies(battle.Game).First(e => !(bool)e.CallOn("IsDead"));
			cEnemy.Set("m_ePushCharacterIndex", battle.Game.Enum("ECHARACTER_NO", "eNO_1"));
			cEnemy.CallOn("DeathFunc");
			// Runs two steps so the counters are updated before the caller reads them.
			battle.Run(2);
		}

		static string ResultState(GameRun game)
		{
			object cSeq = game.GetStatic("BattleResultManager", "Instance").Get("m_eSeqState");
			return cSeq.CallOn("GetSequence") + "/" + cSeq.CallOn("GetStep");
		}

		[Fact]
		public void RushRunsWavesUntil1PFallsThenShowsAndRanksTheScore()
		{
			using (var battle = StartRush())
			{
				GameRun game = battle.Game;
				// 4 体の敵が右端から出てくる。1 つ目のウェーブは 5 体倒すとクリアで次のウェーブ(次のステージ)へ
				Assert.Equal(4, Enemies(game).Count(e => !(bool)e.CallOn("IsDead")));
				Assert.Equal(5, Rush(game, "GetGoalEnemyDestroyCount"));
				// Wave 0 needs 5 kills. After 4 kills the wave is still 0, with 4 counted.
				for (int i = 0; i < 4; i++) DefeatEnemy(battle);
				Assert.Equal(0, Rush(game, "GetCurrentWave"));
				Assert.Equal(4, Rush(game, "GetCurrentWaveEnemyDestroyCount"));
				// 倒れた敵は復活ボックスでまた落ちてくる
				Assert.True(battle.RunUntil(() => Enemies(game).Count(e => !(bool)e.CallOn("IsDead")) == 4, 300));
				DefeatEnemy(battle);
				// The fifth kill moves to wave 1, resets the wave count to 0 and switches the
				// stage to RUSH_STAGE_02.
				Assert.Equal(1, Rush(game, "GetCurrentWave"));
				Assert.Equal(0, Rush(game, "GetCurrentWaveEnemyDestroyCount"));
				Assert.Equal("eID_RUSH_STAGE_02", game.Call("StageManager", "GetCurrentStageID").ToString());

				// 1P が壊されると終わり、リザルトに到達ウェーブと倒した数と合計点が出て、ランキング 1 位として保存される
				battle.Character(0).CallOn("DeathFunc");
				Assert.True(battle.RunUntil(() => ResultState(game) == "eRESULT_LAST/3", 600), ResultState(game));
				object cUI = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eBATTLE_RESULT_RUSH"));
				object cData = cUI.Get("m_cResultData");
				Assert.Equal("1", cData.Get("m_cWave").Get("text"));
				Assert.Equal("5", cData.Get("m_cEnemyDestroyCount").Get("text"));
				int nSum = int.Parse((string)cData.Get("m_cSumPoint").Get("text"));
				// Sum for wave 1 and 5 kills: 1 x 100 + 5 x 10, plus 1P's enemy bonus, plus 5
				// times 1P's max combo. For example, a bonus of 20 and a combo of 3 give 100 + 50
				// + 20 + 15 = 185.
				Assert.Equal(100 + 5 * 10 + (int)game.Invoke("GameParam", "GetPlayerParam", game.Enum("ECHARACTER_NO", "eNO_1")).Get("m_nRushEnemyPoint") + 5 * (int)game.Invoke("GameParam", "GetPlayerParam", game.Enum("ECHARACTER_NO", "eNO_1")).Get("m_nRushMaxComboCount"), nSum);
				Assert.True((bool)game.Call("ScrapRushManager", "IsUpdateHighScore"));
				game.Call("ScrapDollFileSystem", "Load");
				object cSave = game.Call("GameParam", "GetSaveData");
				// The ranking started empty, so the one score takes the first of five slots and
				// the first wave score is 1.
				Assert.Equal(new[] { nSum, 0, 0, 0, 0 }, (int[])cSave.Get("m_aRushSumPointScoreList"));
				Assert.Equal(1, ((int[])cSave.Get("m_aRushWaveScoreList"))[0]);

				// 「いいえ」でホームへ戻る
				battle.Press("A", 20);
				// After A the rush dialog is at eSELECT_UI step 11. One press down and then A
				// chooses the second button.
				Assert.Equal("eSELECT_UI/11", ResultState(game));
				battle.Press("DPadDown", 10);
				battle.Press("A", 10);
				Assert.True(game.RunUntil(() => game.CurrentScene == "eHOME", 300), battle.SceneState);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>次のウェーブに進むまで敵を倒す(倒れた敵が全員落ちてきてから、また順に倒す)</summary>
		static void ClearWave(BattleGame battle)
		{
			int nWave = Rush(battle.Game, "GetCurrentWave");
			while (Rush(battle.Game, "GetCurrentWave") == nWave)
			{
				// Each round waits until every enemy is alive, then kills up to four, stopping as
				// soon as the wave number changes.
				Assert.True(battle.RunUntil(() => Enemies(battle.Game).All(e => !(bool)e.CallOn("IsDead")), 300));
				for (int i = 0; i < 4 && Rush(battle.Game, "GetCurrentWave") == nWave; i++) DefeatEnemy(battle);
			}
		}

		[Fact]
		public void TheStickWalks1PAgainAfterTheSpecial()
		{
			using (var battle = StartRush())
			{
				GameRun game = battle.Game;
				object cPlayer = battle.Character(0);
				Func<float> X = () => (float)cPlayer.Get("m_cSelfTransform").Get("localPosition").Get("x");
				// ゲージが満タンになると出る説明を A で閉じ、B で必殺(ブロックが降ってきて押し出される)
				cPlayer.Set("m_fHissatsuGauge", 1f);
				// A full gauge opens the special move's description. 20 more steps pass before A
				// closes it.
				Assert.True(battle.RunUntil(() => (bool)game.Call("ScrapRushManager", "IsOpenHissatsuDescriptionDialog"), 300));
				battle.Run(20);
				battle.Press("A", 30);
				Assert.False((bool)game.Call("ScrapRushManager", "IsOpenHissatsuDescriptionDialog"));
				battle.Press("B", 4);
				Assert.True((bool)cPlayer.CallOn("IsRushHissatsu"));
				Assert.True(battle.RunUntil(() => !(bool)cPlayer.CallOn("IsRushHissatsu"), 600));

				// 終わったあと(押されないよう敵は止めて)スティックを右へ 30 フレーム倒すと歩く
				game.Call("EnemyManager", "SetAllCharacterPause", true);
				float fX = X();
				battle.Stick(1f, 0f);
				battle.Run(30);
				battle.Stick(0f, 0f);
				// 30 steps with the stick full right must move 1P more than 2 units along x.
				Assert.True(X() - fX > 2f, fX + " -> " + X());
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void WavesFollowTheRowsAndTheLastRowRepeats()
		{
			using (var battle = StartRush())
			{
				GameRun game = battle.Game;
				// ウェーブごとに 次へ進む破壊数・敵の速さ・押す力(キューブ攻撃力)が上がり、最後のウェーブ以降は最後のものを繰り返す
				var lstWaves = new List<string>();
				for (int i = 0; i < 4; i++)
				{
					// Before each wave is cleared, records its goal kill count and the first
					// enemy's move speed and cube attack.
					object cEnemyInfo = Enemies(game).First().Get("m_cEnemyInfo");
					lstWaves.Add(Rush(game, "GetGoalEnemyDestroyCount") + ":" + cEnemyInfo.Get("move_speed") + "," + cEnemyInfo.Get("attack_cube"));
					ClearWave(battle);
				}
				// Waves 0 to 2 each raise all three values, and wave 3 repeats wave 2's row.
				Assert.Equal(new[] { "5:50,4", "8:60,9", "12:70,13", "12:70,13" }, lstWaves);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void EnemiesCrushedByFallingThingsCountForTheWaveButNotFor1P()
		{
			using (var battle = StartRush())
			{
				GameRun game = battle.Game;
				// 落ちてきたキューブや箱に潰された敵(NormalCube / ResponseBoxController と同じ呼び方)
				object cEnemy = Enemies(game).First();
				// Killed without a push index and counted through DestroyEnemyFallCube. The wave
				// count rises to 1 while 1P's count stays 0.
				cEnemy.CallOn("DeathFunc");
				game.Call("ScrapRushManager", "DestroyEnemyFallCube");
				battle.Run(2);
				Assert.Equal(1, Rush(game, "GetCurrentWaveEnemyDestroyCount"));
				Assert.Equal(0, Rush(game, "GetPlayerEnemyDestroyCount"));

				// A normal 1P kill raises both counts by one.
				DefeatEnemy(battle);
				Assert.Equal(2, Rush(game, "GetCurrentWaveEnemyDestroyCount"));
				Assert.Equal(1, Rush(game, "GetPlayerEnemyDestroyCount"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void RankingKeepsTheFiveBestScoresInOrder()
		{
			using (var battle = StartRush())
			{
				GameRun game = battle.Game;
				object cRush = game.GetStatic("ScrapRushManager", "Instance");
				object cSave = game.Call("GameParam", "GetSaveData");
				// Starts from a full ranking, so each insert pushes the lowest entry out. The wave
				// list moves in step with the score list.
				cSave.Set("m_aRushSumPointScoreList", new[] { 500, 400, 300, 200, 100 });
				cSave.Set("m_aRushWaveScoreList", new[] { 5, 4, 3, 2, 1 });

				// 合計点 = ウェーブ x 100 + 倒した数 x 10(コンボと敵ボーナスは 0)。250 は 3 位に入る
				Action<int, int> finish = (nWave, nDestroy) =>
				{
					cRush.Set("m_nCurrentWave", nWave);
					cRush.Set("m_nPlayerEnemyDestroyCount", nDestroy);
					// FinishRushBattle builds the sum from the two counters set just before it and
					// merges that sum into the saved lists.
					game.Call("ScrapRushManager", "FinishRushBattle");
				};
				finish(2, 5);
				// 2 x 100 + 5 x 10 = 250 lands between 300 and 200, and the old 100 drops out. 500
				// stays on top, so there is no high score.
				Assert.Equal(new[] { 500, 400, 250, 300, 200 }.OrderByDescending(n => n), (int[])cSave.Get("m_aRushSumPointScoreList"));
				Assert.False((bool)game.Call("ScrapRushManager", "IsUpdateHighScore"));
				// 610 は 1 位でハイスコア、50 は 5 位にも入らない
				finish(6, 1);
				Assert.True((bool)game.Call("ScrapRushManager", "IsUpdateHighScore"));
				finish(0, 5);
				Assert.Equal(new[] { 610, 500, 400, 300, 250 }, (int[])cSave.Get("m_aRushSumPointScoreList"));
				// Waves follow their scores: 6 for 610, then 5, 4 and 3, and 2 for the 250 entry.
				Assert.Equal(new[] { 6, 5, 4, 3, 2 }, (int[])cSave.Get("m_aRushWaveScoreList"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
