using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>ジョブ 1: 起動の流れ</summary>
	public class StartUpTest
	{
		[Fact]
		public void NewGameGoesFromMainThroughTitleToGameStart()
		{
			using (var game = new GameRun("400 Pad1.A down\n402 Pad1.A up\n"))
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eGAMESTART", 900), game.Log);
				string strLog = game.Log;
				int nEntry = strLog.IndexOf("[Scene] load EntryScene");
				int nSplash = strLog.IndexOf("[Scene] load SplashScene");
				int nTitle = strLog.IndexOf("[Scene] load TitleScene");
				Assert.True(0 <= nEntry && nEntry < nSplash && nSplash < nTitle, strLog);
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
