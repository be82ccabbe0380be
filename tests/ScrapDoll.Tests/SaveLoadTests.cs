/*
 * Runs the game against temporary save folders. It checks how the save is written and read back,
 * handled when missing, empty or corrupt, clamped, and padded with defaults. A folder holds
 * PlayerPrefs.json, a JSON object whose SAVE_KEY entry holds the save as a string. FolderWithSave
 * builds such a file by hand, and one test copies a game-written file into a new folder for a
 * second run. Several tests change the in-memory save and then call Load, so the assertions read
 * what was on disk.
 */
using System;
using System.IO;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>セーブとロード、ゲームパラメーター</summary>
	public class SaveLoadTests
	{
		/// <summary>
		/// Input script that presses A at 400 and releases it at 402.
		/// </summary>
		const string PRESS_A_ON_TITLE = "400 Pad1.A down\n402 Pad1.A up\n";
		const string SAVE_KEY = "GALNOLIN_SCRAP_RUSH_GALNOLIN_SCRAP_RUSH_DATA";

		static object SaveData(GameRun game) { return game.Call("GameParam", "GetSaveData"); }

		static string NewFolder()
		{
			// A GUID in "N" format is 32 hex digits without hyphens, so each call gets a new
			// folder.
			string str = Path.Combine(Path.GetTempPath(), "scrapdoll-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(str);
			return str;
		}

		/// <summary>セーブ先に PlayerPrefs を置く(セーブデータの値だけ)</summary>
		static string FolderWithSave(string strJsonValue)
		{
			string str = NewFolder();
			// The value is serialized as a JSON string, which escapes any quotes in it. For
			// example, "{}" is stored as the string value "{}" under SAVE_KEY.
			File.WriteAllText(Path.Combine(str, "PlayerPrefs.json"), "{\"" + SAVE_KEY + "\":" + System.Text.Json.JsonSerializer.Serialize(strJsonValue) + "}");
			return str;
		}

		[Fact]
		public void NewGameSaveChangedAndSavedIsLoadedByTheNextRunWhichSkipsTheTutorial()
		{
			string strSecond = NewFolder();
			using (var game = new GameRun(PRESS_A_ON_TITLE))
			{
				string strPrefs = Path.Combine(game.SaveFolder, "PlayerPrefs.json");
				// Waits for both the in-memory save and the file on disk before changing anything.
				Assert.True(game.RunUntil(() => SaveData(game) != null && File.Exists(strPrefs), 900), game.Log);
				Assert.True((bool)game.Call("GameParam", "IsNewGame") == false);
				game.Call("GameParam", "SetSystemFlag", game.Enum("GameDefine+ESYSTEM_FLAG_ID", "eTUTORIAL_CLEAR"), 1);
				game.Call("GameParamUtil", "AddUserDataJunkPoint", 1234);
				Assert.Equal(0, game.ExceptionCount);
				// The copy is made inside the using block and takes the prefs as saved by the two
				// calls above.
				File.Copy(strPrefs, Path.Combine(strSecond, "PlayerPrefs.json"));
			}
			using (var game = new GameRun(PRESS_A_ON_TITLE, strSecond))
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eSPLASH", 600), game.Log);
				// By eSPLASH the junk points already come from the copied save.
				Assert.Equal(1234, (int)SaveData(game).Get("m_nJunkPoint"));
				Assert.True(game.RunUntil(() => game.CurrentScene == "eHOME", 900), game.Log);
				// Reaching home without loading the battle scene shows the tutorial flag was read
				// back.
				Assert.DoesNotContain("[Scene] load BattleScene", game.Log);
			}
		}

		/// <summary>セーブが無い・空("{}")なら新しいゲーム(ロードしない)</summary>
		[Theory]
		[InlineData(null)]
		[InlineData("{}")]
		public void MissingOrEmptySaveStartsANewGame(string strValue)
		{
			// null starts the game with no folder. "{}" gives a folder whose save value is an
			// empty JSON object. Both must count as having no save.
			using (var game = new GameRun("", strValue == null ? null : FolderWithSave(strValue)))
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eSPLASH", 600), game.Log);
				Assert.False((bool)game.Call("ScrapDollFileSystem", "ExistSaveData"));
				Assert.False((bool)game.Call("ScrapDollFileSystem", "Load"));
				Assert.True((bool)game.Call("GameParam", "IsNewGame"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>壊れたセーブ(MessagePack として読めないバイト列)はロードで例外になり、エントリーから先に進まない</summary>
		[Fact]
		public void CorruptSaveThrowsOnLoadAndTheGameStaysInEntry()
		{
			using (var game = new GameRun("", FolderWithSave("\"AAEC\"")))
			{
				// After 400 steps the game is still at eENTRY, the serialization error is in the
				// log, and the new-game state remains.
				game.Run(400);
				Assert.Equal("eENTRY", game.CurrentScene);
				Assert.Contains("MessagePackSerializationException", game.Log);
				Assert.True((bool)game.Call("GameParam", "IsNewGame"));
			}
		}

		/// <summary>ゴミポイントの加減算は USER_JUNK_POINT の最小(0)・最大(999999)に収まり、そのたびにセーブされる</summary>
		[Fact]
		public void UserJunkPointIsClampedAndSaved()
		{
			using (var game = new GameRun(PRESS_A_ON_TITLE))
			{
				Assert.True(game.RunUntil(() => SaveData(game) != null, 900), game.Log);
				// Each case is {start, change, expected}: 500 + 300 = 800, 500 - 900 stops at 0,
				// and 999000 + 5000 stops at 999999. A negative change goes through
				// UsedUserDataJunkPoint with its absolute value.
				foreach (int[] a in new int[][] { new int[] { 500, 300, 800 }, new int[] { 500, -900, 0 }, new int[] { 999000, 5000, 999999 } })
				{
					SaveData(game).Set("m_nJunkPoint", a[0]);
					if (a[1] >= 0) game.Call("GameParamUtil", "AddUserDataJunkPoint", a[1]);
					else game.Call("GameParamUtil", "UsedUserDataJunkPoint", -a[1]);
					Assert.Equal(a[2], (int)SaveData(game).Get("m_nJunkPoint"));

					// Writing -1 and then loading shows that the add or use call had already saved
					// the clamped value.
					SaveData(game).Set("m_nJunkPoint", -1);
					Assert.True((bool)game.Call("ScrapDollFileSystem", "Load"));
					Assert.Equal(a[2], (int)SaveData(game).Get("m_nJunkPoint"));
				}
			}
		}

		/// <summary>古いセーブの短い配列は SetDefaultParam で今の長さに伸び、足した分は既定値になる</summary>
		[Fact]
		public void OldSaveArraysAreExtendedWithDefaults()
		{
			using (var game = new GameRun(PRESS_A_ON_TITLE))
			{
				Assert.True(game.RunUntil(() => SaveData(game) != null, 900), game.Log);
				object cSave = SaveData(game);
				cSave.Set("m_aClearMissionIndex", new int[] { 4 });
				cSave.Set("m_aShopContentsUnlockFlags", null);
				// SetDefaultParam pads the one-entry array to three with -1, and replaces the null
				// flags with an array of 26.
				game.Call("GameParam", "SetDefaultParam");
				Assert.Equal(new int[] { 4, -1, -1 }, (int[])cSave.Get("m_aClearMissionIndex"));
				Assert.Equal(26, ((bool[])cSave.Get("m_aShopContentsUnlockFlags")).Length);
			}
		}
	}
}
