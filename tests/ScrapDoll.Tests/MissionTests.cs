/*
 * Drives the mission, achievement and character-skin code in a running game, calling its static
 * methods and reading or writing its fields by type and member name given as strings. The mission
 * tests share one save object from GameParam.GetSaveData. They change its counters and arrays
 * directly, call MissionManager methods, then check what the save and the mission list hold. Two
 * tests go through the home menus with HomeGame and into a battle. One of them starts a second
 * GameRun on the same save folder to check what is read back from disk.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>ミッション、アチーブメント、キャラクタースキン</summary>
	public class MissionTests
	{
		/// <summary>
		/// Returns the live save object. Tests fetch it once and keep reading and writing that same
		/// object between MissionManager calls.
		/// </summary>
		static object Save(GameRun game) { return game.Call("GameParam", "GetSaveData"); }
		/// <summary>
		/// The NORMAL mission type. As the tests below use them, its clear count is at index 1 of
		/// m_aMissionClearCount and its cleared-stage index is at index 1 of m_aClearMissionIndex.
		/// </summary>
		static object Normal(GameRun game) { return game.Enum("MissionManager+EMISSION_TYPE", "eID_NORMAL"); }
		/// <summary>
		/// Labels of the stages MissionManager offers now, in list order; for example A01, A02, A03
		/// for the first normal cycle.
		/// </summary>
		static string[] MissionLabels(GameRun game)
		{
			return ((IList)game.Call("MissionManager", "GetMissionList")).Cast<object>().Select(m => (string)m.Get("label")).ToArray();
		}

		[Fact]
		public void MissionFromTheTableStartsInBattleAndItsClearIsSaved()
		{
			using (var home = new HomeGame())
			{
				GameRun game = home.Game;
				object cSave = Save(game);

				// ホームでミッションを選ぶと、1 周目のノーマルの 3 ステージがミッション表から選ばれる
				home.Press("A");
				home.WaitHome("eMISSION");
				Assert.Equal(new[] { "MISSION_NORMAL_A01", "MISSION_NORMAL_A02", "MISSION_NORMAL_A03" }, MissionLabels(game));
				Assert.Equal(1, cSave.Get("m_nMissionStageCycleIndex"));

				// 決定してバトル準備、決定を続けるとバトルで最初のステージが始まる
				home.Press("A");
				home.WaitHome("eBATTLE_PREPARE");
				// Each A press moves through the prepare screens. The loop stops once the
				// battle-data flag is set and gives up after 20 presses, each followed by a wait
				// limited to 30. A stuck menu then fails the assertion below with the log.
				for (int i = 0; i < 20 && !(bool)cSave.Get("m_bExistsMissionBattleData"); i++)
				{
					home.Press("A");
					game.RunUntil(() => (bool)cSave.Get("m_bExistsMissionBattleData"), 30);
				}
				Assert.True((bool)cSave.Get("m_bExistsMissionBattleData"), game.Log);
				Assert.Equal("eBATTLE", game.CurrentScene);
				Assert.Equal("MISSION_NORMAL_A01", game.Call("MissionManager", "GetCurrentMissionInfo").Get("label"));
				// A newly started mission battle has three continues, the same starting count the
				// continue test checks.
				Assert.Equal(3, cSave.Get("m_nRemainContinueCount"));
				Assert.Equal(game.Enum("EBATTLE_MODE", "eSURVIVAL"), game.Call("GameParam", "GetBattleMode"));

				// 勝利の記録: 次のステージへ進み、セーブに残る
				game.Call("MissionManager", "ClearMission");
				Assert.True((bool)game.Call("MissionManager", "IsClearMission"));
				// A second game with no input script on the same save folder. Once it reaches
				// eTITLE, its loaded save should show the next stage index 1, stage 0 cleared for
				// the normal type, and the mission still in progress.
				using (var cRestart = new GameRun("", game.SaveFolder))
				{
					Assert.True(cRestart.RunUntil(() => cRestart.CurrentScene == "eTITLE", 900), cRestart.Log);
					object cLoaded = Save(cRestart);
					Assert.Equal(1, cLoaded.Get("m_nSelectMissionIndex"));
					Assert.Equal(0, ((int[])cLoaded.Get("m_aClearMissionIndex"))[1]);
					Assert.True((bool)cLoaded.Get("m_bClearMission"));
					Assert.True((bool)cLoaded.Get("m_bExistsMissionBattleData"));
					Assert.Equal(0, cRestart.ExceptionCount);
				}
			}
		}

		[Fact]
		public void ClearedMissionAddsItsRewardToTheSavedJunkPoints()
		{
			using (var home = new HomeGame())
			{
				GameRun game = home.Game;
				// Junk points before the battle. The final total adds both the battle's own junk
				// and the 100 mission reward to this.
				int nBefore = home.JunkPoint;

				// ホームからミッション NORMAL A01(報酬 100)のバトルへ。始まりのミッション説明を閉じる
				home.Press("A");
				home.WaitHome("eMISSION");
				home.Press("A");
				home.WaitHome("eBATTLE_PREPARE");
				var battle = new BattleGame(game);
				// Up to 40 A presses, each followed by 20 battle steps, until eBATTLE_UPDATE. The
				// presses close the mission description shown at the start.
				for (int i = 0; i < 40 && battle.BattleState != "eBATTLE_UPDATE"; i++)
				{
					home.Press("A");
					battle.Run(20);
				}
				Assert.Equal("eBATTLE_UPDATE", battle.BattleState);
				Assert.Equal(100, game.Call("MissionManager", "GetCurrentMissionInfo").Get("reward_point"));

				// 1P が敵(ライフ 1)を倒して勝つと、リザルトのボーナスを経て報酬がセーブのジャンクポイントに入る
				object cEnemy = ((Array)game.Call("EnemyManager", "GetCharacters")).Cast<object>().First(d => !(bool)d.Get("m_bNullCharacter")).Get("m_cCharacter");
				// With one stock left, DeathFunc defeats the enemy outright. The eNO_1 push index
				// credits the kill to 1P, which makes the mission count as cleared.
				cEnemy.Set("m_nHpStockCount", 1);
				cEnemy.Set("m_ePushCharacterIndex", game.Enum("ECHARACTER_NO", "eNO_1"));
				cEnemy.CallOn("DeathFunc");
				object cResult = game.GetStatic("BattleResultManager", "Instance");
				Assert.True(battle.RunUntil(() => cResult.Get("m_eSeqState").CallOn("GetSequence").ToString() == "eBONUS_RESULT", 900));
				Assert.True((bool)game.Call("MissionManager", "IsClearMission"));
				int nBattleJunk = (int)game.Call("GameParamUtil", "GetPlayerBattleJunkPoint");
				// Reloads the save from disk, so the sum is checked against what was written. For
				// example, 500 before plus 30 battle junk plus the 100 reward must read 630.
				game.Call("ScrapDollFileSystem", "Load");
				Assert.Equal(nBefore + nBattleJunk + 100, home.JunkPoint);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void CycleFollowsTheClearCount()
		{
			using (GameRun game = SystemsTestUtil.StartAtHome())
			{
				object cSave = Save(game);
				// The save's own array. The test writes clear counts into it and expects
				// SelectMissionType to read them.
				int[] aClearCount = (int[])cSave.Get("m_aMissionClearCount");

				// 1 回もクリアしていなければ 1 周目、1 回なら 2 周目
				aClearCount[1] = 0;
				game.Call("MissionManager", "SelectMissionType", Normal(game));
				Assert.Equal(new[] { "MISSION_NORMAL_A01", "MISSION_NORMAL_A02", "MISSION_NORMAL_A03" }, MissionLabels(game));

				// SelectMissionType keeps a nonzero cycle index, as the block after this shows. So
				// the index is reset to 0 before each case that needs a fresh choice.
				cSave.Set("m_nMissionStageCycleIndex", 0);
				aClearCount[1] = 1;
				game.Call("MissionManager", "SelectMissionType", Normal(game));
				Assert.Equal(new[] { "MISSION_NORMAL_B01", "MISSION_NORMAL_B02", "MISSION_NORMAL_B03" }, MissionLabels(game));

				// 遊んでいる途中の周回はクリア回数が変わっても保たれる
				aClearCount[1] = 0;
				game.Call("MissionManager", "SelectMissionType", Normal(game));
				Assert.Equal(2, cSave.Get("m_nMissionStageCycleIndex"));

				// 2 回以上はどちらかの周回
				cSave.Set("m_nMissionStageCycleIndex", 0);
				// Index 2 is the HARD type selected next. With five clears either cycle may be
				// picked, so 1 or 2 is accepted, and every label must match the cycle that was
				// picked.
				aClearCount[2] = 5;
				game.Call("MissionManager", "SelectMissionType", game.Enum("MissionManager+EMISSION_TYPE", "eID_HARD"));
				int nCycle = (int)cSave.Get("m_nMissionStageCycleIndex");
				Assert.InRange(nCycle, 1, 2);
				Assert.All(MissionLabels(game), s => Assert.StartsWith(nCycle == 1 ? "MISSION_HARD_A" : "MISSION_HARD_B", s));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void ContinuesRunOutAndTheLastClearCompletesTheMission()
		{
			using (GameRun game = SystemsTestUtil.StartAtHome())
			{
				object cSave = Save(game);
				// StartMission and FailureMission are called directly here, so the game mode is
				// set to eMISSION first.
				game.Call("GameParam", "SetGameMode", game.Enum("GameDefine+EGAME_MODE", "eMISSION"));
				game.Call("MissionManager", "SelectMissionType", Normal(game));

				// 負けてもコンティニューが残っていれば続きから。やり直すたびに 1 つ減る
				game.Call("MissionManager", "StartMission");
				Assert.Equal(3, cSave.Get("m_nRemainContinueCount"));
				// Three failures, each followed by StartMission, take the continues from 3 down to
				// 0, one per retry.
				int[] aExpected = { 2, 1, 0 };
				foreach (int nRemain in aExpected)
				{
					game.Call("MissionManager", "FailureMission");
					Assert.True((bool)cSave.Get("m_bExistsMissionBattleData"));
					game.Call("MissionManager", "StartMission");
					Assert.Equal(nRemain, cSave.Get("m_nRemainContinueCount"));
				}

				// 使い切って負けると最初から
				game.Call("MissionManager", "FailureMission");
				Assert.False((bool)cSave.Get("m_bExistsMissionBattleData"));
				Assert.Equal(0, cSave.Get("m_nMissionStageCycleIndex"));

				// 3 ステージ続けてクリアすると 1 回クリアしたことになり、進行は初期化、次は 2 周目
				game.Call("MissionManager", "SelectMissionType", Normal(game));
				// Each stage is started before it is cleared. Every StartMission restores 3
				// continues, and each ClearMission moves the stage index through 0, 1, 2.
				for (int nStage = 0; nStage < 3; nStage++)
				{
					Assert.Equal(nStage, cSave.Get("m_nSelectMissionIndex"));
					game.Call("MissionManager", "StartMission");
					Assert.Equal(3, cSave.Get("m_nRemainContinueCount"));
					game.Call("MissionManager", "ClearMission");
				}
				// After the third clear the normal clear count is 1 and progress is reset.
				// Selecting again then picks the second cycle, which starts at B01.
				Assert.Equal(1, game.Call("MissionManager", "GetClearCount", Normal(game)));
				Assert.False((bool)cSave.Get("m_bExistsMissionBattleData"));
				Assert.Equal(0, cSave.Get("m_nSelectMissionIndex"));
				game.Call("MissionManager", "SelectMissionType", Normal(game));
				Assert.Equal("MISSION_NORMAL_B01", game.Call("MissionManager", "GetCurrentMissionInfo").Get("label"));
				Assert.False((bool)game.Call("MissionManager", "IsAllCompleted"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void AchievementsUnlockOnceWhenEverythingOfAKindIsUnlocked()
		{
			using (GameRun game = SystemsTestUtil.StartAtHome())
			{
				object cManager = game.GetStatic("AchievementManager", "Instance");
				// Three live flags. Below, index 1 becomes the all-skins achievement and index 0
				// the all-cubes one, while index 2 stays off throughout.
				bool[] aUnlock = (bool[])cManager.Get("m_abUnlock");

				// 最初は 4 スキンと 2 ステージパックだけ
				game.Call("AchievementManager", "UnlockCheck", true);
				Assert.Equal(new[] { false, false, false }, aUnlock);

				// スキンを全部解放するとスキンのアチーブメントだけ解除(通知は 1 回)
				foreach (object eSkin in Enum.GetValues(game.Type("Chara.ECHARACTER_SKIN_ID")))
				{
					int nSkin = (int)eSkin;
					// Unlocks skin IDs 1 to 18 and skips 0. The skin table in the next test also
					// holds 18 entries.
					if (nSkin > 0 && nSkin <= 18) game.Call("GameParamUtil", "UnlockSkin", eSkin, true);
				}
				game.Call("AchievementManager", "UnlockCheck", true);
				// The second check finds the skin achievement already set and must not announce it
				// again, so the log should hold exactly one [Achievement] line.
				game.Call("AchievementManager", "UnlockCheck", true);
				Assert.Equal(new[] { false, true, false }, aUnlock);
				Assert.Single(game.Log.Split('\n'), l => l.Contains("[Achievement]"));
				Assert.Contains("eUNLOCK_ALL_SKIN", game.Log);

				// キューブは全部レベル 1 以上で解除
				int[] aCube = (int[])Save(game).Get("m_aUnlockCubeList");
				// Setting every cube to level 1 meets the cube rule, and the skin flag stays set.
				for (int i = 0; i < aCube.Length; i++) aCube[i] = 1;
				game.Call("AchievementManager", "UnlockCheck", false);
				Assert.Equal(new[] { true, true, false }, aUnlock);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void EverySkinLoadsItsMaterialsAndEachCharacterGetsItsOwnCopy()
		{
			using (GameRun game = SystemsTestUtil.StartAtHome())
			{
				Assert.True((bool)game.Call("CharacterSkinManager", "IsLoaded"));
				// Skin table keyed by skin number. Each of its 18 entries needs all character
				// materials loaded and exactly three block materials.
				IDictionary dicSkin = (IDictionary)game.GetStatic("CharacterSkinManager", "Instance").Get("m_dicCharaSkinTable");
				Assert.Equal(18, dicSkin.Count);
				foreach (object cSkin in dicSkin.Values)
				{
					Assert.All(((Array)cSkin.Get("m_aCharaSkinMaterials")).Cast<object>(), m => Assert.NotNull(m));
					Assert.Equal(3, ((Array)cSkin.Get("m_aMyBlockMaterials")).Length);
				}

				// プレイヤーは選んだスキン、敵と小ボスは決まったスキン
				object cParam = game.Call("GameParam", "GetPlayerParam", game.Enum("ECHARACTER_NO", "eNO_1"));
				// Skin number 3 on 1P gives eID_SKIN_DOLL_01_03. The enemy and the small boss get
				// fixed skins no matter what the player chose.
				cParam.Set("m_nSkinID", 3);
				Assert.Equal(game.Enum("Chara.ECHARACTER_SKIN_ID", "eID_SKIN_DOLL_01_03"), game.Call("CharacterSkinManager", "GetSkinID", game.Enum("ECHARACTER_NO", "eNO_1")));
				Assert.Equal(game.Enum("Chara.ECHARACTER_SKIN_ID", "eID_SKIN_DOLL_ENEMY_01"), game.Call("CharacterSkinManager", "GetSkinID", game.Enum("ECHARACTER_NO", "eENEMY_02")));
				Assert.Equal(game.Enum("Chara.ECHARACTER_SKIN_ID", "eID_SKIN_DOLL_02_09"), game.Call("CharacterSkinManager", "GetSkinID", game.Enum("ECHARACTER_NO", "eSMALL_BOSS")));

				// 貼るマテリアルは毎回の写し(スキンの元は変わらない)
				object eLevel = game.Enum("Chara_Status+ELEVEL", "eLEVEL_1");
				// Picks the GetCharacterSkinMaterial overload whose first parameter is
				// ECHARACTER_NO, then invokes it with a null target (static) for 1P at level 1.
				MethodInfo cGet = game.Type("CharacterSkinManager").GetMethods().First(m => m.Name == "GetCharacterSkinMaterial" && m.GetParameters()[0].ParameterType == game.Type("ECHARACTER_NO"));
				object cMaterialA = cGet.Invoke(null, new[] { game.Enum("ECHARACTER_NO", "eNO_1"), eLevel });
				object cMaterialB = cGet.Invoke(null, new[] { game.Enum("ECHARACTER_NO", "eNO_1"), eLevel });
				// First material of skin 3, the skin given to 1P above. Each returned material
				// must be a new object, distinct from the other call's result and from this one.
				object cOriginal = ((Array)dicSkin[3].Get("m_aCharaSkinMaterials")).GetValue(0);
				Assert.NotNull(cMaterialA);
				Assert.NotSame(cMaterialA, cMaterialB);
				Assert.NotSame(cOriginal, cMaterialA);
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
