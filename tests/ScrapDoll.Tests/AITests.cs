/*
 * Starts local battles in which every doll is CPU controlled (or only 1P is human) and checks the
 * NPC behaviour trees. It covers full CPU survival and junk steal matches reaching their goals,
 * the A* path search around a cube, the priority search with its success rates, and the root
 * decorator while stunned. Game types, fields and methods are reached by name through the GameRun
 * helpers, so the compiler does not catch a renamed game member here. Each test ends by checking
 * that the game counted no exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>NPC の行動(ビヘイビアツリー、優先度の選択、デコレーター、A*)</summary>
	public class AITests
	{
		/// <summary>ホームのバトル準備と同じ設定で、全員 CPU(bHuman なら 1P だけ人)のローカルバトルを始める</summary>
		internal static BattleGame StartCpuBattle(string strMode, string strStage, string strAI, int nTeams, int nLimitTime, bool bHuman = false)
		{
			// Player params below follow BattleGame.StartLocalBattle, but there are always four
			// players and all use character 2. Mode index 0 goes to 1P only when bHuman is set,
			// and every other player gets 1.
			var game = new HomeGame().Game;
			game.Invoke("GameParam", "SetGameMode", game.Enum("GameDefine+EGAME_MODE", "eLOCAL_BATTLE"));
			game.Invoke("GameParam", "SetBattleMode", game.Enum("EBATTLE_MODE", strMode));
			game.Invoke("GameParam", "GetBattleRuleParam", game.Enum("EBATTLE_MODE", strMode)).Set("m_nLimiteTime", nLimitTime);
			for (int i = 0; i < 4; i++)
			{
				object eNo = Enum.ToObject(game.Type("ECHARACTER_NO"), i);
				object cParam = game.Invoke("GameParam", "GetPlayerParam", eNo);
				cParam.Set("m_nModeIndex", i == 0 && bHuman ? 0 : 1);
				cParam.Set("m_nCharacterID", 2);
				// Teams cycle by nTeams. With 2, players 0 and 2 are team 0 and players 1 and 3
				// are team 1. With 4, each doll is alone.
				cParam.Set("m_nTeamIndex", i % nTeams);
				game.Invoke("PlayerManager", "JoinPlayer", eNo, Enum.ToObject(game.Type("GamepadInput.GamePad+Index"), i));
				game.Invoke("PlayerManager", "SetPlayerCharacter", eNo, Enum.ToObject(game.Type("Chara.EPLAYER_CHARACTER_ID"), 2));
			}
			game.Invoke("StageManager", "SetStage", game.Enum("Stage.ESTAGE_ID", strStage), game.Enum("CharaAI.ECHARA_AI_ID", strAI), 0);
			game.Call("SceneHome", "ChangeBattleScene");
			var cBattle = new BattleGame(game);
			// Allows up to 900 frames to get through the start show. On time-out, the game log
			// becomes the failure message.
			Assert.True(game.RunUntil(() => cBattle.BattleState == "eBATTLE_UPDATE", 900), game.Log);
			return cBattle;
		}

		/// <summary>
		/// Param is the m_cParam of the character's m_cBT. Priority gives the name of its
		/// m_eCurrentPriority, such as eCUBE_PUSH.
		/// </summary>
		static object Param(BattleGame battle, int nNo) { return battle.Character(nNo).Get("m_cBT").Get("m_cParam"); }
		static string Priority(BattleGame battle, int nNo) { return Param(battle, nNo).Get("m_eCurrentPriority").ToString(); }

		[Fact]
		public void CpuOnlySurvivalIsPlayedByTheBehaviourTreesUntilTheResult()
		{
			// Four teams of one CPU each, with a 20 second limit.
			using (var battle = StartCpuBattle("eSURVIVAL", "eID_NORMAL_STAGE_00", "eID_AI_POINT", 4, 20))
			{
				// Start tiles are kept as "x,z" strings, and a doll counts as moved once its tile
				// string differs from its entry here.
				string[] aStart = Enumerable.Range(0, 4).Select(i => string.Join(",", battle.Address(i))).ToArray();
				var setPriorities = new HashSet<string>();
				bool[] aMoved = new bool[4];
				while (battle.BattleState == "eBATTLE_UPDATE")
				{
					// Samples every 5 frames. The inner BattleState test stops reading characters
					// in the same pass once the battle has moved on.
					battle.Run(5);
					for (int i = 0; i < 4 && battle.BattleState == "eBATTLE_UPDATE"; i++)
					{
						setPriorities.Add(Priority(battle, i));
						// |= keeps a doll marked as moved even if it later walks back to its start
						// tile.
						aMoved[i] |= string.Join(",", battle.Address(i)) != aStart[i];
					}
				}

				// 4 体とも自分で判断して歩き、キューブへ寄って押す。人がいなくても時間切れで結果発表へ進む
				Assert.All(aMoved, b => Assert.True(b));
				Assert.Contains("eCUBE_MOVE", setPriorities);
				Assert.Contains("eCUBE_PUSH", setPriorities);
				Assert.Equal("eRESULT", battle.BattleState);
				// After the result, the scene must reach eUPDATE_RESULT within 60 frames.
				Assert.True(battle.RunUntil(() => battle.SceneState == "eUPDATE_RESULT", 60), battle.SceneState);
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		[Fact]
		public void AStarGoesTheShortestWayAroundACubeAndFindsNoWayIntoOne()
		{
			using (var battle = StartCpuBattle("eSURVIVAL", "eID_NORMAL_STAGE_00", "eID_AI_POINT", 4, 60, true))
			{
				GameRun game = battle.Game;
				battle.Character(1).Get("m_cBT").CallOn("StopAI");
				Func<int, int, IList> Path = (x, z) =>
				{
					// Argument slots are, in order: the list the call fills, goal x and z, the
					// search state, and the start tile (2,2). Reflection writes the ref or out
					// value back into aArgs[0], which is what gets returned.
					var aArgs = new object[] { null, x, z, game.Enum("AstarManager+ESTATE", "eNORMAL"), Activator.CreateInstance(game.Type("FieldAddress"), 2, 2) };
					// GetlistGoalPos has more than one overload, and the one whose second
					// parameter is int is taken.
					game.Type("AI_Utility").GetMethods().First(m => m.Name == "GetlistGoalPos" && m.GetParameters()[1].ParameterType == typeof(int)).Invoke(null, aArgs);
					return (IList)aArgs[0];
				};

				// (2,2) から (2,7) へは (2,5) のキューブを 1 マス横へよけて 7 歩
				Assert.Contains("2,5", battle.Cubes);
				string[] aPath = Path(2, 7).Cast<object>().Select(v => v.Get("x") + "," + v.Get("y")).ToArray();
				// Eight tiles means the start plus 7 steps. The straight line from (2,2) to (2,7)
				// is 5 steps but crosses (2,5). Stepping one column aside and back adds 2, for
				// example (2,4),(1,4),(1,5),(1,6),(2,6).
				Assert.Equal(8, aPath.Length);
				Assert.Equal("2,2", aPath[0]);
				Assert.Equal("2,7", aPath[7]);
				Assert.DoesNotContain("2,5", aPath);
				// Each neighbouring pair must differ by exactly 1 in Manhattan distance, so the
				// path has no diagonal moves, jumps or repeated tiles.
				for (int i = 1; i < aPath.Length; i++)
				{
					int[] a = aPath[i - 1].Split(',').Select(int.Parse).ToArray(), b = aPath[i].Split(',').Select(int.Parse).ToArray();
					Assert.Equal(1, Math.Abs(a[0] - b[0]) + Math.Abs(a[1] - b[1]));
				}

				// キューブのあるマスへ行く道はない
				Assert.Empty(Path(2, 5));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void SearchTakesTheFirstPriorityThatSucceedsAndARateOfZeroSkipsIt()
		{
			using (var battle = StartCpuBattle("eSURVIVAL", "eID_NORMAL_STAGE_00", "eID_AI_POINT", 4, 60))
			{
				GameRun game = battle.Game;
				object cBT = battle.Character(1).Get("m_cBT");
				object cParam = Param(battle, 1);
				// Element 1 of m_aRootSearchs is the search service this test drives directly.
				object cSearch = ((Array)cBT.Get("m_aRootSearchs")).GetValue(1);
				// Each search starts from a stopped tree and priority eNOT_SET, so the choice
				// comes only from this one OnService call.
				Action Search = () =>
				{
					cBT.CallOn("StopAI");
					cParam.Set("m_eCurrentPriority", game.Enum("AI_Search.EPRIORITY", "eNOT_SET"));
					cSearch.CallOn("OnService");
				};

				// (9,5) のキューブの手前 (9,4) に立つと、押す(キューブ押し)が寄る(キューブ移動)より先に選ばれる
				battle.Character(1).Get("transform").Set("localPosition", Activator.CreateInstance(game.Type("UnityEngine.Vector3"), 9f, -0.5f, 4f));
				battle.Run(2);
				Assert.Equal(new[] { 9, 4 }, battle.Address(1));
				Assert.Contains("9,5", battle.Cubes);
				Search();
				// Pushing wins over walking to a cube, and choosing it sets the current state to
				// eATTACK.
				Assert.Equal("eCUBE_PUSH", Priority(battle, 1));
				Assert.Equal("eATTACK", cParam.Get("m_eCurrentState").ToString());

				// 押す方の成功率を 0 にすると、次に成り立つキューブ移動になり、そこまでの道ができる
				var aData = (Array)cSearch.Get("m_cBehabiorAI").Get("data");
				// GetPriorityIndex gives the eCUBE_PUSH row of the behaviour data. A success_rate
				// of 0 makes the next search pass that row by.
				aData.GetValue((int)cSearch.CallOn("GetPriorityIndex", game.Enum("AI_Search.EPRIORITY", "eCUBE_PUSH"))).Set("success_rate", 0);
				Search();
				Assert.Equal("eCUBE_MOVE", Priority(battle, 1));
				Assert.Equal("eMOVE", cParam.Get("m_eCurrentState").ToString());
				// A list longer than the start tile alone means an actual route to the cube was
				// built.
				Assert.True(((IList)cParam.Get("m_lstMoveToGoal")).Count > 1);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void RootDecoratorHoldsTheTreeWhileTheCharacterCannotMove()
		{
			using (var battle = StartCpuBattle("eSURVIVAL", "eID_NORMAL_STAGE_00", "eID_AI_POINT", 4, 60))
			{
				GameRun game = battle.Game;
				object cChara = battle.Character(1);
				object cRoot = cChara.Get("m_cBT").Get("m_cRoot");
				object cParam = Param(battle, 1);
				// With the tree stopped, only the manual Update calls below drive cRoot.
				cChara.Get("m_cBT").CallOn("StopAI");

				// スタン中(動けない)は、サービスが行動を選んでもルートのデコレーターが止めて何もしない状態に戻す
				cChara.Set("m_eState", game.Enum("ECHARA_ANIM_TYPE", "eSTUN"));
				cRoot.CallOn("Update");
				Assert.False((bool)cChara.CallOn("IsMove"));
				Assert.Equal("eNONE", cParam.Get("m_eCurrentState").ToString());

				// 動けるようになると同じ更新で行動が決まる
				cChara.Set("m_eState", game.Enum("ECHARA_ANIM_TYPE", "eIDLE"));
				// Back in eIDLE, the same single Update picks an action.
				cRoot.CallOn("Update");
				Assert.NotEqual("eNONE", cParam.Get("m_eCurrentState").ToString());
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void JunkStealCpusDeliverToTheirTerritoryAndStealFromTheOther()
		{
			// Two teams (players 0 and 2 against 1 and 3) on the junk steal stage and AI, with a
			// 40 second limit.
			using (var battle = StartCpuBattle("eJUNK_STEAL", "eID_JS_NORMAL_STAGE_00", "eID_AI_NORMAL_JS", 2, 40))
			{
				GameRun game = battle.Game;
				var setPriorities = new HashSet<string>();
				int[] aMax = new int[2];
				bool bStolen = false;
				// The loop ends at the first drop in a territory or when play stops.
				while (battle.BattleState == "eBATTLE_UPDATE" && !bStolen)
				{
					battle.Run(10);
					for (int i = 0; i < 4 && battle.BattleState == "eBATTLE_UPDATE"; i++) setPriorities.Add(Priority(battle, i));
					for (int t = 0; t < 2 && battle.BattleState == "eBATTLE_UPDATE"; t++)
					{
						// A steal shows as a territory's points falling below its best so far. For
						// example, 3, then 5, then 4 gives a max of 5, and 4 < 5 sets bStolen.
						int nPoint = (int)game.Call("TileManager", "GetTerritory", t).CallOn("GetPoint");
						bStolen |= nPoint < aMax[t];
						aMax[t] = Math.Max(aMax[t], nPoint);
					}
				}

				// 集めたガラクタを自分の陣地へ運び、相手の陣地に入って盗む(陣地のポイントが増えてから減る)
				Assert.Contains("eJS_ALLY_DELIVERY", setPriorities);
				Assert.Contains("eJS_ENEMY_STEAL_POINT", setPriorities);
				Assert.True(bStolen, string.Join(",", aMax));
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
