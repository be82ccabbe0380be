/*
 * Checks battle items: shops that sell to the player whose pushed cube crosses them, panels that
 * act on the character stepping on them, power-up and block change items, and the item draw when
 * cubes break. Each test starts a local battle through BattleGame.StartLocalBattle, optionally on
 * a given stage, and reads TileManager lists and the 1P status by reflection. Items and ShopLabels
 * turn those lists into sorted or ordered strings such as "ID@x,y" and "x,y:price" so asserts can
 * compare plain arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>バトルのアイテム(パネル、パワーアップ、ブロック変化)とバトル中のアイテムショップ</summary>
	public class ItemTests
	{
		static object Tile(GameRun game) { return game.GetStatic("TileManager", "Instance"); }

		/// <summary>フィールドのアイテム("ID@x,z")。strList は TileManager のリスト名</summary>
		static string[] Items(GameRun game, string strList)
		{
			// The list comes back through reflection as a non-generic IEnumerable, so Cast<object>
			// is needed before Select.
			return ((IEnumerable)Tile(game).Get(strList)).Cast<object>().Select(o =>
			{
				object a = o.Get("m_cFieldAddress");
				// The address's y field is written as the second coordinate, the depth on the
				// field.
				return o.CallOn("GetItemID") + "@" + a.Get("x") + "," + a.Get("y");
			}).ToArray();
		}

		static object Status(BattleGame battle) { return battle.Character(0).Get("m_cStatus"); }

		/// <summary>アイテムショップの UI に出ている(ショップの場所, 値段)</summary>
		static string[] ShopLabels(GameRun game)
		{
			object cUI = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eBATTLE_ITEM_SHOP"));
			// Entries with no shop are skipped, so closed shops drop out, and sorting makes the
			// order independent of the UI list.
			return ((Array)cUI.Get("m_aItemShopList")).Cast<object>().Where(d => d.Get("m_cShop") != null).Select(d =>
			{
				object a = d.Get("m_cShop").Get("m_cFieldAddress");
				return a.Get("x") + "," + a.Get("y") + ":" + d.Get("m_cPointText").Get("text");
			}).OrderBy(s => s).ToArray();
		}

		/// <summary>1P がキューブを押して、奥のショップの上を通す((2,2) から (2,4) へ歩いて押す)</summary>
		static void PushTheCubeOverTheShop(BattleGame battle)
		{
			// Walking up for 30 frames then standing still for 10 should leave 1P on (2,4), in
			// front of the cube.
			battle.Stick(0f, 1f);
			battle.Run(30);
			battle.Stick(0f, 0f);
			battle.Run(10);
			Assert.Equal(new[] { 2, 4 }, battle.Address(0));
			battle.Press("A", 40);
			// Holding A for 40 frames pushes the cube away from (2,5).
			Assert.DoesNotContain("2,5", battle.Cubes);
		}

		[Fact]
		public void ShopSellsItsItemForJunkPointsAndTheBuyerPicksItUp()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120, "eID_SHOP_STAGE_00"))
			{
				GameRun game = battle.Game;
				// ショップ 3 つがフィールドに立ち、UI にそれぞれの値段(このステージのサバイバルのショップは 80)が出る
				Assert.Equal(new[] { "2,7:80", "5,8:80", "9,3:80" }, ShopLabels(game));
				object cShop = game.Call("TileManager", "GetItemShop", 2, 7);
				object eItem = cShop.CallOn("GetCurrentItemID");
				Assert.NotEqual("eID_NULL", eItem.ToString());

				// 押したキューブがショップを通ると、押した 1P のジャンクポイントで買い、ショップの上に品物が出る
				Status(battle).Set("m_nJunkPoint", 300);
				PushTheCubeOverTheShop(battle);
				// Buying costs the shop's price: 300 - 80 = 220.
				Assert.Equal(220, (int)Status(battle).CallOn("GetAllJunkPoint"));
				Assert.Equal(new[] { eItem + "@2,7" }, Items(game, "m_lstItemStatusUpList"));
				// 売ったショップは値上がりして閉まり、UI から消える
				Assert.Equal("eID_NULL", cShop.CallOn("GetCurrentItemID").ToString());
				// The sold shop's price rises from 80 to 104, i.e. 80 × 1.3.
				Assert.Equal(104, (int)cShop.CallOn("GetCurrentPoint"));
				Assert.Equal(new[] { "5,8:80", "9,3:80" }, ShopLabels(game));

				// 1P がショップの上まで歩くと品物を拾う
				battle.Stick(0f, 1f);
				// Walking up until the item list is empty, up to 90 frames, shows 1P picked it up;
				// the message lists any items left.
				Assert.True(battle.RunUntil(() => Items(game, "m_lstItemStatusUpList").Length == 0, 90), string.Join(" ", Items(game, "m_lstItemStatusUpList")));
				battle.Stick(0f, 0f);
				Assert.Equal(new[] { 2, 7 }, battle.Address(0));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void ShopRefusesAPusherWithoutEnoughJunk()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120, "eID_SHOP_STAGE_00"))
			{
				GameRun game = battle.Game;
				object cShop = game.Call("TileManager", "GetItemShop", 2, 7);
				object eItem = cShop.CallOn("GetCurrentItemID");
				// One point short of the price of 80.
				Status(battle).Set("m_nJunkPoint", 79);
				PushTheCubeOverTheShop(battle);
				Assert.Equal(79, (int)Status(battle).CallOn("GetAllJunkPoint"));
				Assert.Empty(Items(game, "m_lstItemStatusUpList"));
				Assert.Equal(eItem, cShop.CallOn("GetCurrentItemID"));
				// A refused sale leaves the item and the price of 80 unchanged.
				Assert.Equal(80, (int)cShop.CallOn("GetCurrentPoint"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>
		/// パネルのステージで 1P が右隣(3,2)のパネルに乗ったときの 1P の状態("マス 気絶 減速 ジャンクポイント")。
		/// 矢印は奥へ 3 マス運び、爆弾は気絶させ、減速板は遅くし、ロストはジャンクの 7 割を落とさせ、テレポートは対になるパネル(8,8)へ送る
		/// </summary>
		[Theory]
		[InlineData("eID_ARROW_STAGE_00", "3,5 - - 300")]
		[InlineData("eID_BOMB_STAGE_00", "3,2 faint - 300")]
		[InlineData("eID_DECELERATION_STAGE_00", "3,2 - slow 300")]
		[InlineData("eID_LOST_STAGE_00", "3,2 - - 90")]
		[InlineData("eID_TELEPORT_STAGE_00", "8,8 - - 300")]
		public void PanelActsOnTheCharacterThatStepsOnIt(string strStage, string strExpected)
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120, strStage))
			{
				GameRun game = battle.Game;
				// 4 人のスタート地点の横にパネルが 4 枚並ぶ
				Assert.Equal(new[] { "3,2", "3,8", "8,2", "8,8" }, Items(game, "m_lstItemPanelList").Select(s => s.Split('@')[1]).OrderBy(s => s).ToArray());
				object cChara = battle.Character(0);
				Status(battle).Set("m_nJunkPoint", 300);
				// Builds "x,y faint|- slow|- points", the same format as the InlineData
				// expectations.
				Func<string> state = () => string.Join(",", battle.Address(0))
					+ ((bool)((Array)cChara.Get("m_cActions")).GetValue(0).CallOn("IsPlayAction") ? " faint" : " -")
					+ ((bool)game.Invoke("ItemManager", "IsInvokeDeceleration", cChara) ? " slow " : " - ")
					+ Status(battle).CallOn("GetAllJunkPoint");
				battle.Stick(1f, 0f);
				// Steps right until x leaves 2, up to 30 frames; the result is not asserted
				// because the state check below fails anyway if 1P never moved.
				battle.RunUntil(() => battle.Address(0)[0] != 2, 30);
				battle.Stick(0f, 0f);
				// Gives the panel up to 60 frames to act; on the lost stage 300 keeps 30%, leaving
				// 90.
				Assert.True(battle.RunUntil(() => state() == strExpected, 60), state());
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void PowerUpAndChangeBlockItemsTakeEffectWhenPickedUp()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120))
			{
				GameRun game = battle.Game;
				object cChara = battle.Character(0);
				object cStatus = Status(battle);
				// アイテムを 1P の足元に出すと、その場で拾って効果が出る
				var lstCases = new List<Tuple<string, Func<object>, object>>
				{
					Tuple.Create("eITEM_OIL", (Func<object>)(() => cStatus.Get("m_nCubePushPowerUp")), (object)1),
					Tuple.Create("eITEM_HAND_CLEANER", (Func<object>)(() => cStatus.Get("m_fJunkSuctionPowerUp")), (object)0.3f),
					Tuple.Create("eITEM_MOVE_SPEED", (Func<object>)(() => cStatus.Get("m_fMoveSpeedPowerUp")), (object)0.5f),
					Tuple.Create("eITEM_EVOLUTION", (Func<object>)(() => cChara.CallOn("GetCurrentLevel").ToString()), (object)"eLEVEL_3"),
					Tuple.Create("eITEM_LIFEUP", (Func<object>)(() => cChara.CallOn("GetPlayerHpStock")), (object)4),
					Tuple.Create("eITEM_CHANGEBLOCK_BOMB", (Func<object>)(() => cChara.Get("m_eCreateBlockID").ToString()), (object)"eID_SPECIAL_BOMB"),
					Tuple.Create("eITEM_CHANGEBLOCK_SLOW", (Func<object>)(() => cChara.Get("m_eCreateBlockID").ToString()), (object)"eID_SPECIAL_DEC"),
					Tuple.Create("eITEM_ULTIMATE", (Func<object>)(() => cChara.Get("m_bUltimateFlag")), (object)true),
				};
				foreach (var cCase in lstCases)
				{
					object cItem = game.Call("TileManager", "CreateItemStatusObject", game.Enum("EOBJECT_TYPE", cCase.Item1));
					// Creating the item on the character makes it picked up at once.
					cItem.CallOn("OnItemCreate", cChara);
					// Equals compares the boxed values, so the expected value must have the same
					// type as the stat, e.g. boxed int 1 or float 0.3f.
					Assert.True(battle.RunUntil(() => cCase.Item2().Equals(cCase.Item3), 10), cCase.Item1 + ": " + cCase.Item2());
					// Waits until the picked item leaves the list so the next case starts from an
					// empty list.
					Assert.True(battle.RunUntil(() => Items(game, "m_lstItemStatusUpList").Length == 0, 60), cCase.Item1);
				}
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void BreakingCubesDrawItemsFromTheCubesItemTable()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120))
			{
				GameRun game = battle.Game;
				// (2,5) のキューブの抽選表(cube の create_item_rates)で、壊れるたびに 4 分の 1 ほどアイテムが出る
				object cCube = game.Call("TileManager", "GetNormalCube", 2, 5);
				// A fixed seed makes the 40 draws repeat the same way on every run.
				game.Call("UnityEngine.Random", "InitState", 1);
				var lstCreated = new List<string>();
				for (int i = 0; i < 40; i++)
				{
					if ((bool)game.Call("ItemManager", "LotteryCreateItem", cCube)) lstCreated.AddRange(Items(game, "m_lstItemStatusUpList"));
					// The list is copied with ToList before Death_Mine, which can change the list
					// while it is walked, so each draw starts from no items.
					foreach (object o in ((IEnumerable)Tile(game).Get("m_lstItemStatusUpList")).Cast<object>().ToList()) o.CallOn("Death_Mine");
				}
				// At about one in four over 40 draws roughly 10 items are expected; 4 to 20 allows
				// for spread.
				Assert.InRange(lstCreated.Count, 4, 20);
				// 進化アイテムは抽選表に無い(敵のいるミッションも同じ表で、敵は進化アイテムを拾えない)
				Assert.DoesNotContain(lstCreated, s => s.StartsWith("eID_EVOLUTION"));
				// Every drawn item appears on the broken cube's own square, (2,5).
				Assert.All(lstCreated, s => Assert.EndsWith("@2,5", s));
				Assert.DoesNotContain(lstCreated, s => s.StartsWith("eID_NULL"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
