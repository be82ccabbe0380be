/*
 * Tests enemies, the boss, the referee and the audience by running real battles. Mission tests
 * start from HomeGame's top menu and set the game mode, the mission type and save fields so the
 * chosen normal stage opens. They then join one player, switch to the battle scene and wrap the
 * run in a BattleGame. Boss tests drive legs, cubes and the pilot by calling methods on the game
 * objects, and wait a bounded number of frames for each result. The referee and audience tests
 * start their battles through AITests.StartCpuBattle.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>敵とボス(EnemyManager、BossCharacter の脚とボスのタスク)、レフェリー、観客</summary>
	public class EnemyTests
	{
		/// <summary>ホームからミッション(ノーマル 1 周目の nIndex 番目のステージ)を 1P で始める。新規でないのでストーリーは出ない</summary>
		static BattleGame StartMission(int nIndex)
		{
			// Only the GameRun of the new HomeGame is kept; it carries on inside the returned
			// BattleGame.
			var game = new HomeGame().Game;
			game.Invoke("GameParam", "SetGameMode", game.Enum("GameDefine+EGAME_MODE", "eMISSION"));
			game.Call("MissionManager", "SelectMissionType", game.Enum("MissionManager+EMISSION_TYPE", "eID_NORMAL"));
			object cSave = game.Call("GameParam", "GetSaveData");
			// These flags make the save look like a returning one, so no story plays before the
			// battle.
			cSave.Set("m_nSelectMissionIndex", nIndex);
			cSave.Set("m_bExistsMissionBattleData", true);
			cSave.Set("m_bClearMission", true);
			object eNo = game.Enum("ECHARACTER_NO", "eNO_1");
			object cParam = game.Invoke("GameParam", "GetPlayerParam", eNo);
			// Player 1 gets mode 0, character 1 and team 0 before joining with pad index 0.
			cParam.Set("m_nModeIndex", 0);
			cParam.Set("m_nCharacterID", 1);
			cParam.Set("m_nTeamIndex", 0);
			game.Invoke("PlayerManager", "JoinPlayer", eNo, Enum.ToObject(game.Type("GamepadInput.GamePad+Index"), 0));
			game.Invoke("PlayerManager", "SetPlayerCharacter", eNo, Enum.ToObject(game.Type("Chara.EPLAYER_CHARACTER_ID"), 1));
			game.Call("SceneHome", "ChangeBattleScene");
			return new BattleGame(game);
		}

		/// <summary>ミッションのルール説明を閉じてバトルが始まるまで</summary>
		static void PassRuleDialog(BattleGame battle)
		{
			// Waits for the announce sequence that shows the rules, then presses A at most 30
			// times until the battle update sequence starts.
			Assert.True(battle.RunUntil(() => battle.BattleState == "eANNOUNCE_UPDATE", 1500), battle.Game.Log);
			for (int i = 0; i < 30 && battle.BattleState != "eBATTLE_UPDATE"; i++) battle.Press("A", 20);
			Assert.Equal("eBATTLE_UPDATE", battle.BattleState);
		}

		static object Boss(GameRun game) { return game.Call("EnemyManager", "GetBossCharcter"); }
		/// <summary>
		/// The boss state is the root state held in the parameters of the boss behavior tree.
		/// </summary>
		static string BossState(GameRun game) { return Boss(game).Get("m_cBT").Get("m_cParam").Get("m_eRootState").ToString(); }
		/// <summary>
		/// The leg index follows the order of m_aLegDatas, which the first boss test checks against
		/// fixed field addresses.
		/// </summary>
		static object Leg(GameRun game, int nLeg) { return ((Array)Boss(game).Get("m_aLegDatas")).GetValue(nLeg); }

		/// <summary>1P が押したのと同じに、(x, z) に作ったキューブを溜め押しで飛ばす</summary>
		static void PushCube(BattleGame battle, int nX, int nZ, string strDir)
		{
			GameRun game = battle.Game;
			// Places a new cube at (x, 0, z) in local coordinates and initializes it in the
			// default state, then marks 1P as its creator before pushing.
			object cCube = game.Call("TileManager", "GetNewCube");
			cCube.Get("transform").Set("localPosition", Activator.CreateInstance(game.Type("UnityEngine.Vector3"), (float)nX, 0f, (float)nZ));
			cCube.CallOn("Initialize");
			cCube.CallOn("SetState", game.Enum("NormalCube+ESTATE", "eDEFAULT"));
			object cPlayer = battle.Character(0);
			cCube.CallOn("OnCreateCube", cPlayer);
			cCube.CallOn("StartCubePush", cPlayer, game.Enum("EMOVE_DIRECTION", strDir), game.Enum("InputAction_Push+ECHARGE_MODE", "eCHARGE_FINISH"));
			object cMove = cCube.Get("m_cMoveAction");
			// Invokes the move action's _Test_PushCharaToObject with 12, the direction, 1P's
			// unique id and a FieldAddress built from the starting (x, z).
			cMove.GetType().GetMethod("_Test_PushCharaToObject").Invoke(cMove, new object[] { 12, game.Enum("EMOVE_DIRECTION", strDir), cPlayer.CallOn("GetUniqueID"), Activator.CreateInstance(game.Type("FieldAddress"), nX, nZ) });
		}

		[Fact]
		public void BossMissionOpensWithTheBossEventAndTheBossShootsTheStandingPlayer()
		{
			using (var battle = StartMission(2))
			{
				GameRun game = battle.Game;
				// ボス戦はボスロボとコックピットの 4 体、小ボス、投げ込む敵を作る登場演出から始まる
				Assert.True(battle.RunUntil(() => battle.SceneState == "eUPDATE_BOSS_EVENT", 900), game.Log);
				// The battle mode is eBOSS while the boss event is running.
				Assert.Equal(game.Enum("EBATTLE_MODE", "eBOSS"), game.Call("GameParam", "GetBattleMode"));
				// Enemy slots include placeholders flagged m_bNullCharacter; only the real enemies
				// are compared, in slot order.
				var aEnemies = ((Array)game.Call("EnemyManager", "GetCharacters")).Cast<object>().Where(e => !(bool)e.Get("m_bNullCharacter")).ToArray();
				Assert.Equal(new[] { "eENEMY_1", "eENEMY_2", "eENEMY_3", "eENEMY_4", "eSMALL_BOSS" }, aEnemies.Select(e => e.Get("m_eType").ToString()));
				PassRuleDialog(battle);

				// ボスは 6 本の脚と胴の当たりを持って奥に立ち、待ってから 1P の列の脚を開いてキューブを撃ち出す
				object cBoss = Boss(game);
				// HP stock starts at 6.
				Assert.Equal(6, (int)cBoss.Get("m_nHpStock"));
				// The first six addresses are on row 6 and are the legs used by index 0 to 5 in
				// the next test; the last two, (5,7) and (6,7), are on row 7.
				Assert.Equal(new[] { "2,6", "4,6", "3,6", "9,6", "8,6", "7,6", "5,7", "6,7" },
					((Array)cBoss.Get("m_aLegDatas")).Cast<object>().Select(l => l.Get("m_cAddress").Get("x") + "," + l.Get("m_cAddress").Get("y")));
				// Waits up to 300 frames for the cube shot state, then up to 120 frames for leg 0
				// at (2,6) to open.
				Assert.True(battle.RunUntil(() => BossState(game) == "eCUBE_SHOT", 300), BossState(game));
				Assert.True(battle.RunUntil(() => Leg(game, 0).CallOn("GetState").ToString() == "eOPENED", 120));

				// 撃たれた 1P は倒されてライフが減る
				Assert.True(battle.RunUntil(() => (int)battle.Character(0).CallOn("GetPlayerHpStock") == 2, 300), game.Log);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void BossIsStunnedWhenItsSixLegsBreakLosesHpToHitsAndFallsWithItsPilot()
		{
			using (var battle = StartMission(2))
			{
				GameRun game = battle.Game;
				PassRuleDialog(battle);
				object cBoss = Boss(game);

				// 開いた脚にキューブが当たると壊れる。閉じた脚には当たっても壊れない
				Assert.False((bool)Leg(game, 4).CallOn("CheckDestroy"));
				// Each leg is opened directly and checked once it is eOPENED; the break count
				// climbs 1, 2, … 6, and the boss must not be stunned before the sixth.
				for (int i = 0; i < 6; i++)
				{
					object cLeg = Leg(game, i);
					cLeg.CallOn("Open");
					Assert.True(battle.RunUntil(() => cLeg.CallOn("GetState").ToString() == "eOPENED", 60));
					Assert.True((bool)cLeg.CallOn("CheckDestroy"));
					Assert.Equal(i + 1, (int)cBoss.CallOn("GetLegBreakCount"));
					if (i < 5) Assert.NotEqual("eSTUN", BossState(game));
				}

				// 6 本とも壊れるとスタンし、操縦していた小ボスがコックピットから修理に降りてくる
				Assert.True(battle.RunUntil(() => BossState(game) == "eSTUN", 30), BossState(game));
				// The pilot is the small boss; a y address of 5 or less puts it below the leg row
				// 6.
				object cPilot = game.Call("EnemyManager", "GetSmallBossCharacter");
				Assert.True(battle.RunUntil(() => (int)cPilot.Get("m_cAddress").Get("y") <= 5, 120));

				// スタン中は胴に当たったキューブの数だけ HP が減る
				for (int nHit = 1; nHit <= 2; nHit++)
				{
					// (5,5) から上(ボスの胴)への通り道にキューブが無くなるまで待つ(手前に落ちたキューブは邪魔にならない)
					Assert.True(battle.RunUntil(() => !battle.Cubes.Any(c => c.StartsWith("5,") && int.Parse(c.Substring(2).TrimEnd('F')) >= 5), 60), string.Join(" ", battle.Cubes));
					// Pushing upward from (5,5) sends the cube along column 5 toward the body cell
					// at (5,7).
					PushCube(battle, 5, 5, "eTOP");
					// For nHit 1 the expected HP is 5; for nHit 2 it is 4.
					Assert.True(battle.RunUntil(() => (int)cBoss.Get("m_nHpStock") == 6 - nHit, 30), cBoss.Get("m_nHpStock").ToString());
				}

				// 降りている小ボスにキューブを当てると、敵がいなくなって 1P の勝ち
				object cAddress = cPilot.Get("m_cAddress");
				// The cube starts one row below the pilot and is pushed upward into it.
				PushCube(battle, (int)cAddress.Get("x"), (int)cAddress.Get("y") - 1, "eTOP");
				Assert.True(battle.RunUntil(() => battle.BattleState == "eRESULT", 300), battle.BattleState);
				Assert.Equal(0, (int)cPilot.CallOn("GetPlayerHpStock"));
				// 1P must still have a life left when the result shows.
				Assert.True((int)battle.Character(0).CallOn("GetPlayerHpStock") > 0);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void EnemiesMoveAgainWhenTheFeverAnnouncementEnds()
		{
			using (var battle = StartMission(0))
			{
				// 残り時間がフィーバーの時間になると全員止まり、表示が終われば敵も動ける
				PassRuleDialog(battle);
				GameRun game = battle.Game;
				// Setting the current time to 19 is expected to start fever within 30 frames.
				game.GetStatic("BattleManager", "Instance").Set("m_fCurrentTime", 19f);
				Assert.True(battle.RunUntil(() => (bool)game.Call("BattleManager", "IsFerverTime"), 30));
				// Time scale back at 1 is taken as the end of the fever announcement.
				Assert.True(battle.RunUntil(() => battle.TimeScale == 1f, 300));
				var aEnemies = ((Array)game.Call("EnemyManager", "GetCharacters")).Cast<object>().Where(e => !(bool)e.Get("m_bNullCharacter")).ToArray();
				Assert.NotEmpty(aEnemies);
				// No enemy's input behavior may still be in eEND once the announcement is over.
				Assert.All(aEnemies, e => Assert.NotEqual("eEND", e.Get("m_cCharacter").Get("m_cInputBehabior").CallOn("GetState").ToString()));
			}
		}

		[Theory]
		[InlineData(0, 1, 1)]
		[InlineData(0, 2, 2)]
		[InlineData(0, 4, 3)]
		[InlineData(2, 1, 4)]
		public void EnemyCountFollowsTheMissionTable(int nMission, int nPlayers, int nEnemies)
		{
			// Only the enemy table is checked; no battle starts.
			using (var home = new HomeGame())
			{
				GameRun game = home.Game;
				game.Call("MissionManager", "SelectMissionType", game.Enum("MissionManager+EMISSION_TYPE", "eID_NORMAL"));
				// IsCreateEnemy is asked for enemy numbers 1 to 4. For mission 0, 1 player gives 1
				// enemy, 2 players give 2 and 4 players give 3; mission 2 gives 4 with one player.
				game.Call("MissionManager", "SelectMission", nMission);
				for (int i = 0; i < nPlayers; i++)
				{
					// Player i joins with pad index i.
					game.Invoke("PlayerManager", "JoinPlayer", Enum.ToObject(game.Type("ECHARACTER_NO"), i), Enum.ToObject(game.Type("GamepadInput.GamePad+Index"), i));
				}

				// 表の最少数まではいつも、最大数までは 1P 以外の参加人数だけ増える(ボス戦はコックピットの 4 体)
				Assert.Equal(nEnemies, Enumerable.Range(1, 4).Count(n => (bool)game.Call("MissionManager", "IsCreateEnemy", n)));
			}
		}

		[Fact]
		public void RefereeFliesInAtTheStartAndCommentsOnTheJunkSteal()
		{
			using (var battle = AITests.StartCpuBattle("eJUNK_STEAL", "eID_JS_NORMAL_STAGE_00", "eID_AI_NORMAL_JS", 2, 60))
			{
				GameRun game = battle.Game;
				// 開始演出ではレフェリーが飛んで来て着地し、試合が始まると場外へ下がる
				object cReferee = battle.Game.GetStatic("BattleManager", "Instance").Get("m_cBattleStartController").Get("m_cRefereeChara");
				// A y position below -1000 means the referee has left the field after the start.
				Assert.True(battle.RunUntil(() => (float)cReferee.Get("transform").Get("localPosition").Get("y") < -1000f, 300));

				// 呼び出されたレフェリーは相手陣地へのあおりをコメントする
				cReferee.CallOn("Initialze");
				battle.Run(2);
				// Picks the non-generic one-parameter FindObjectOfType(Type) by reflection,
				// because other overloads share the name.
				object cComment = game.Type("UnityEngine.Object").GetMethods().First(m => m.Name == "FindObjectOfType" && !m.IsGenericMethod && m.GetParameters().Length == 1).Invoke(null, new object[] { game.Type("UIRefereeComment") });
				string strCheering = (string)game.Call("GameTextManager", "GetText", game.Enum("GameText.EGAMEID", "eTUTORIAL_BATTLE_JS_CHEERING"));
				// The left comment must show the cheering text from GameTextManager, with its view
				// flag set.
				Assert.Equal(strCheering, cComment.Get("m_cLeftComment").Get("m_cMessageText").Get("text"));
				Assert.True((bool)cComment.Get("m_cLeftComment").Get("m_vViewFlag"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void AudienceCheersAndSwitchesToTheFeverAudience()
		{
			using (var battle = AITests.StartCpuBattle("ePOINT", "eID_NORMAL_STAGE_00", "eID_AI_POINT", 4, 48))
			{
				GameRun game = battle.Game;
				object cManager = game.GetStatic("AudienceManager", "Instance");
				// States reads every audience member's state at each call, so it sees changes
				// between frames.
				Func<string[]> States = () => ((Array)cManager.Get("m_aAudience")).Cast<object>().Select(a => a.Get("m_cAudience").Get("m_eState").ToString()).ToArray();

				// ステージの通常の観客で始まり、上位のキャラに合わせて客席が沸く
				Assert.Equal("AUDIENCE_NORMAL", cManager.Get("m_cInfo").Get("label"));
				// Any seat reaching eJUMP counts as the crowd cheering.
				Assert.True(battle.RunUntil(() => States().Contains("eJUMP"), 600), string.Join(",", States()));

				// フィーバーになるとフィーバーの観客に変わる
				Assert.True(battle.RunUntil(() => (bool)game.Call("BattleManager", "IsFerverTime"), 900));
				Assert.Equal("AUDIENCE_FEVER", cManager.Get("m_cInfo").Get("label"));
				Assert.Equal(8, States().Length);
				// If this fails, the message is the log from the first "Exception" on; when there
				// is none, IndexOf returns -1, Math.Max gives 0 and the whole log is shown.
				Assert.True(game.ExceptionCount == 0, game.Log.Substring(Math.Max(0, game.Log.IndexOf("Exception"))));
			}
		}
	}
}
