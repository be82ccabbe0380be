using System;
using System.Collections;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace ScrapDoll.Tests
{
	class HomeGameSel
	{
		GameRun Game;
		public HomeGameSel(GameRun g) { Game = g; }
		public string Selected
		{
			get
			{
				object cSelected = Game.Call("UIUtility", "GetSelectedGameObject");
				return cSelected == null ? null : (string)cSelected.GetType().GetProperty("name").GetValue(cSelected);
			}
		}
	}
	public class ResultTests
	{
		readonly ITestOutputHelper m_cOut;
		public ResultTests(ITestOutputHelper cOut) { m_cOut = cOut; }

		[Fact]
		public void Probe()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 60))
			{
				battle.Game.Invoke("GameParam", "GetBattleRuleParam", battle.Game.Enum("EBATTLE_MODE", "eSURVIVAL"));
				battle.Run(30);
				m_cOut.WriteLine("hp " + battle.Character(1).CallOn("GetPlayerHpStock"));
				battle.Character(1).Set("m_nHpStockCount", 1);
				battle.Character(1).CallOn("DeathFunc");
				Func<string> st = () => { object r = (bool)battle.Game.GetStatic("BattleResultManager", "IsInstance") ? battle.Game.GetStatic("BattleResultManager", "Instance") : null; if (r == null) return battle.Game.Frame + " scene " + battle.Game.CurrentScene + " exc " + battle.Game.ExceptionCount; return battle.Game.Frame + " " + battle.BattleState + " " + battle.SceneState + " " + r.Get("m_eSeqState").CallOn("GetSequence") + "/" + r.Get("m_eSeqState").CallOn("GetStep") + " scene " + battle.Game.CurrentScene + " sel " + new HomeGameSel(battle.Game).Selected; };
				battle.RunUntil(() => st().Contains("eRESULT_LAST/3"), 600);
				m_cOut.WriteLine(st());
				battle.Press("A", 20);
				m_cOut.WriteLine(st());
				battle.Press("DPadDown", 10);
				battle.Press("DPadDown", 10);
				m_cOut.WriteLine(st());
				battle.Press("A", 10);
				for (int i = 0; i < 20; i++)
				{
					battle.Run(30);
					m_cOut.WriteLine(st());
				}
				m_cOut.WriteLine("exceptions " + battle.Game.ExceptionCount);
				System.IO.File.WriteAllText("/tmp/h9/probe.log", battle.Game.Log);
			}
		}
	}
}
