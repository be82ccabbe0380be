using System;
using System.Collections;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace ScrapDoll.Tests
{
	public class AITests
	{
		readonly ITestOutputHelper m_cOut;
		public AITests(ITestOutputHelper cOut) { m_cOut = cOut; }

		[Fact]
		public void Probe()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 4, 60))
			{
				{
					var bt = battle.Character(1).Get("m_cBT");
					var root = bt.Get("m_cRoot");
					m_cOut.WriteLine("root " + root + " dbg " + bt.Get("m_bDebugFlag") + " enabled " + bt.Get("enabled") + " chara " + battle.Character(1).GetType().Name + " bt.chara " + bt.Get("m_cNPC_Character"));
					var rs = (Array)bt.Get("m_aRootSearchs");
					m_cOut.WriteLine("cubes " + string.Join(" ", battle.Cubes));
					var sg = rs.GetValue(1);
					var a = battle.Address(1);
					object[] args = { a[0], a[1] };
					var mi = sg.GetType().GetMethod("IsCube");
					m_cOut.WriteLine("IsCube " + mi.Invoke(sg, args) + " " + args[0] + "," + args[1]);
					foreach (var r in rs) { if (r == null) continue; var l = (IList)r.Get("m_listPriorityList"); m_cOut.WriteLine(r.GetType().Name + " " + l.Count + " mode " + r.Get("m_nNPC_MODE")); }
				}
				for (int t = 0; t < 20; t++)
				{
					battle.Run(30);
					string s = battle.BattleState + " ";
					for (int i = 1; i < 4; i++)
					{
						var c = battle.Character(i);
						var bt = c.Get("m_cBT");
						var p = bt == null ? null : bt.Get("m_cParam");
						s += string.Join(",", battle.Address(i)) + "[" + (p == null ? "" : p.Get("m_eCurrentPriority") + "/" + p.Get("m_eCurrentState")) + " hp" + c.CallOn("GetPlayerHpStock") + "] ";
					}
					m_cOut.WriteLine(s);
				}
				string log = battle.Game.Log;
				int idx = log.IndexOf("Exception");
				m_cOut.WriteLine("EXC " + battle.Game.ExceptionCount + " " + (idx >= 0 ? log.Substring(idx, Math.Min(3000, log.Length - idx)) : ""));
			}
		}
	}
}
