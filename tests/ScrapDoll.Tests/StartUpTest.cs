/*
 * Starts a new game with A pressed on the title screen and checks that the "[Scene] load" log
 * entries appear in the expected order. It then checks that the tutorial is running and reaches
 * its move sequence.
 */
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>起動の流れ(セーブの無いときはチュートリアルのバトルへ)</summary>
	public class StartUpTest
	{
		[Fact]
		public void NewGameGoesFromMainThroughTitleAndGameStartIntoTheTutorialBattle()
		{
			using (var game = new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE))
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eBATTLE", 1200), game.Log);
				string strLog = game.Log;
				string[] aOrder = { "MainScene", "EntryScene", "SplashScene", "TitleScene", "GameStartScene", "BattleScene" };
				int nPrev = -1;
				foreach (string strScene in aOrder)
				{
					// A missing entry gives -1, which can never exceed nPrev, so a skipped scene
					// fails the test, and so does a scene logged out of order.
					int nAt = strLog.IndexOf("[Scene] load " + strScene);
					Assert.True(nAt > nPrev, strLog);
					nPrev = nAt;
				}
				Assert.True((bool)game.Call("TutorialManager", "IsPlaying"));
				Assert.True(game.RunUntil(() => game.Call("TutorialManager", "GetCurrentSequence").ToString() == "eUPDATE_MOVE", 300), game.Log);
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
