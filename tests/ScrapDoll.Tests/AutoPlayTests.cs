/*
 * Runs the game to the title with the title input script. It checks the title movie player, that
 * auto play is off, and that game text follows the chosen language, including the English fallback
 * for a language with no text of its own.
 */
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>オートプレイ、ムービー、テキストの多言語化</summary>
	public class AutoPlayTests
	{
		/// <summary>
		/// The keyboard operation dialog is looked up as a UI part, and m_cTitle holds its title
		/// Text.
		/// </summary>
		static object KeyboardDialogTitle(GameRun game)
		{
			object cDialog = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eKEYBOARD_OPERATOR_DIALOG"));
			return cDialog.Get("m_cTitle");
		}

		static void OpenKeyboardDialog(GameRun game, bool bOpen)
		{
			// Two frames after opening or closing let the dialog settle before its title is read.
			game.Call("UIUtility", bOpen ? "Open" : "Close", game.Enum("UI.EUI_PARTS_ID", "eKEYBOARD_OPERATOR_DIALOG"));
			game.Run(2);
		}

		[Fact]
		public void TitleMoviePlaysAndStopsAutoPlayIsOffAndSwitchingTheLanguageChangesTheTexts()
		{
			using (var game = new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE))
			{
				// Allows up to 600 frames from boot to the title scene.
				Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 600), game.Log);
				game.Run(2);
				// The title's MoviePlayer is found by type, and it is idle until PlayMovie is
				// called.
				object cMovie = game.Call("UnityEngine.Object", "FindObjectOfType", game.Type("MoviePlayer"));
				Assert.False((bool)cMovie.CallOn("IsPlaying"));
				cMovie.CallOn("PlayMovie");
				Assert.True((bool)cMovie.CallOn("IsPlaying"));
				// The url on the VideoPlayer in m_cWindows_MoviePlayer must end in the opening
				// movie path. The renderer is enabled while playing and disabled again after
				// StopMovie.
				Assert.EndsWith("/movie/opening_movie.mp4", cMovie.Get("m_cWindows_MoviePlayer").Get("url").ToString());
				Assert.True((bool)cMovie.Get("m_cWindows_MovieRenderer").Get("enabled"));
				cMovie.CallOn("StopMovie");
				Assert.False((bool)cMovie.CallOn("IsPlaying"));
				Assert.False((bool)cMovie.Get("m_cWindows_MovieRenderer").Get("enabled"));

				// No AutoPlayManager instance exists at the title, yet the static calls still
				// answer: not auto playing, and type eSTOP.
				Assert.False((bool)game.GetStatic("AutoPlayManager", "IsInstance"));
				Assert.False((bool)game.Call("AutoPlayManager", "IsAutoPlaying"));
				Assert.Equal("eSTOP", game.Call("AutoPlayManager", "GetAutoPlayType").ToString());

				// Language calls wait until save data is present, for up to 900 frames.
				Assert.True(game.RunUntil(() => game.Call("GameParam", "GetSaveData") != null, 900), game.Log);
				OpenKeyboardDialog(game, true);
				Assert.Equal("キーボード操作", KeyboardDialogTitle(game).Get("text"));
				OpenKeyboardDialog(game, false);
				// The dialog is closed before the switch and opened again, so the English title is
				// read from a fresh open.
				game.Call("GameParam", "SetLanguage", game.Enum("UnityEngine.SystemLanguage", "English"));
				OpenKeyboardDialog(game, true);
				Assert.Equal("KEYBOARD CONTROLS", KeyboardDialogTitle(game).Get("text"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>言語ごとのテキスト(中国語は簡体字・繁体字の列)。対応していない言語(フランス語)は英語になる</summary>
		[Fact]
		public void GameTextFollowsTheLanguageAndUnsupportedOnesFallBackToEnglish()
		{
			using (var game = new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE))
			{
				Assert.True(game.RunUntil(() => game.Call("GameParam", "GetSaveData") != null, 900), game.Log);
				// Each pair is a language and the expected end dialog title. French has no text of
				// its own and gives the English one.
				foreach (string[] a in new string[][] { new[] { "Japanese", "ゲーム終了" }, new[] { "English", "Quit" }, new[] { "ChineseSimplified", "结束游戏" }, new[] { "ChineseTraditional", "結束遊戲" }, new[] { "French", "Quit" } })
				{
					game.Call("GameParam", "SetLanguage", game.Enum("UnityEngine.SystemLanguage", a[0]));
					Assert.Equal(a[1], game.Invoke("GameTextManager", "GetText", game.Enum("GameText.EGAMEID", "eHOME_TOP_END_DIALOG_TITLE")));
				}
			}
		}
	}
}
