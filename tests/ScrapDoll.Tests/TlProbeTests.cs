using System;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	public class TlProbeTests
	{
		[Fact]
		public void TlProbe4()
		{
			string strOut = "";
			using (var home = new HomeGame())
			{
				GameRun game = home.Game;
				try
				{
					object cSave = game.Call("GameParam", "GetSaveData");
					home.Press("A"); home.WaitHome("eMISSION");
					home.Press("A"); home.WaitHome("eBATTLE_PREPARE");
					game.Call("MissionManager", "ClearMission");
					game.Call("MissionManager", "ClearMission");
					for (int i = 0; i < 20 && game.CurrentScene != "eBATTLE"; i++) { home.Press("A"); game.RunUntil(() => game.CurrentScene == "eBATTLE", 30); }
					strOut += "battle frame=" + game.Frame + " exc=" + game.ExceptionCount + " idx=" + cSave.Get("m_nSelectMissionIndex") + "\n";
					var sb = game.Call("UnityEngine.Object", "FindObjectsOfType", game.Type("SceneBattle"));
					for (int i = 0; i < 60; i++)
					{
						game.Run(10);
						object seq = null; var a = (Array)game.Call("UnityEngine.Object", "FindObjectsOfType", game.Type("SceneBattle")); if (a.Length > 0) { var st = a.GetValue(0).Get("m_eState"); seq = st.GetType().GetMethod("GetSequence").Invoke(st, null); }
						strOut += "frame=" + game.Frame + " exc=" + game.ExceptionCount + " seq=" + seq + " tl=" + game.Call("TimelineEventManager", "IsPlaying") + " t=" + game.Call("TimelineEventManager", "GetPlayingTime") + " ts=" + game.GetStatic("UnityEngine.Time", "timeScale") + "\n";
					}
				}
				catch (Exception ex) { strOut += ex + "\n"; }
				strOut += game.Log;
			}
			System.IO.File.WriteAllText("/tmp/tl/probe4.txt", strOut);
		}
	}
}
