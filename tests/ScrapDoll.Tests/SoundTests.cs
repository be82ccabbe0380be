/*
 * Tests the sound manager by finding its BGM and SE play objects by reflection and reading each
 * one's AudioSource. Objects reads the manager's object list, and Playing narrows it to the source
 * that is both playing and tagged with a given ID. Every SE test must wait for ReadSE before it
 * calls PlaySE. The tests cover fade in and fade out, the volume setting, and what happens when
 * all 12 SE slots are busy.
 */
using System;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>サウンド(BGM・SE・音量)</summary>
	public class SoundTests
	{
		/// <summary>SoundManager の BGM / SE の再生オブジェクト(SoundObject)</summary>
		static object[] Objects(GameRun game, string strList)
		{
			object cSound = game.GetStatic("SoundManager", "Instance");
			// Returns an empty array while the manager instance or its list is still null, so
			// callers can poll before the sound system exists.
			Array aList = cSound == null ? null : (Array)cSound.Get(strList);
			return aList == null ? new object[0] : aList.Cast<object>().ToArray();
		}

		/// <summary>指定の BGM / SE を鳴らしている AudioSource</summary>
		static object Playing(GameRun game, string strList, int nID)
		{
			string strGetID = strList == "m_cBGMObject" ? "GetBGMID" : "GetSEID";
			// Objects carrying the ID but not playing are skipped, so this returns null until the
			// sound actually starts, and again after it stops.
			return Objects(game, strList).Where(o => (int)o.CallOn(strGetID) == nID).Select(o => o.Get("m_cAudioSource"))
				.FirstOrDefault(s => (bool)s.Get("isPlaying"));
		}

		static float Volume(object cSource) { return (float)cSource.Get("volume"); }

		/// <summary>まだ読み込んでいない SE をすべて読み込む(ゲーム開始時と同じ)</summary>
		static void ReadSE(GameRun game)
		{
			game.Call("SoundManager", "StartReadSE", true);
			// IsReadSE must report done within 120 or the test fails, because PlaySE on an SE that
			// has not been read is not what these tests check.
			Assert.True(game.RunUntil(() => (bool)game.Call("SoundManager", "IsReadSE"), 120));
		}

		static object SE(GameRun game, string strID) { return game.Enum("SoundLabel.ESEID", strID); }

		[Fact]
		public void TitleBgmFadesInTakesTheVolumeAndFadesOutThenALoopSePlaysUntilStopped()
		{
			using (var game = new GameRun())
			{
				// The title BGM has ID 1; the later volume checks depend on the AudioSource
				// captured here, so it is read only once it is playing.
				Assert.True(game.RunUntil(() => Playing(game, "m_cBGMObject", 1) != null, 600), game.Log);
				object cBgm = Playing(game, "m_cBGMObject", 1);
				Assert.Equal("eID_SND_BGM_TITLE", game.Call("SoundManager", "GetPlayBGMID").ToString());
				float fStart = Volume(cBgm);
				game.Run(5);
				// After 5 more runs the fade has raised the volume from its starting value but is
				// still below the 0.7 it reaches after 15 more.
				Assert.True(Volume(cBgm) > fStart && Volume(cBgm) < 0.7f, "fade in " + Volume(cBgm));
				game.Run(15);
				Assert.True(Volume(cBgm) >= 0.7f);

				game.Call("SoundManager", "SetVolumeBGM", 5);
				// A setting of 5 out of the maximum 10 gives the source 0.5 at once, without a
				// fade.
				Assert.Equal(0.5f, Volume(cBgm), 3);

				game.Call("SoundManager", "StopBGM", -1, 0.5f);
				// The play ID clears to eID_NULL right away, while the source below keeps playing
				// as it fades out over 0.5.
				Assert.Equal("eID_NULL", game.Call("SoundManager", "GetPlayBGMID").ToString());
				game.Run(6);
				Assert.True((bool)cBgm.Get("isPlaying") && Volume(cBgm) < 0.5f, "fade out " + Volume(cBgm));
				game.Run(12);
				Assert.False((bool)cBgm.Get("isPlaying"));
				// After the fade the source has stopped and its clip is released.
				Assert.Null(cBgm.Get("clip"));

				ReadSE(game);
				// PlaySE returns a handle, which CheckPlaySE and StopSE then use.
				int nHandle = (int)game.Invoke("SoundManager", "PlaySE", SE(game, "eID_CHARGE_PUSH"), 0f);
				game.Run(3);
				Assert.True((bool)game.Call("SoundManager", "CheckPlaySE", nHandle));
				Assert.Equal(0.7f, Volume(Playing(game, "m_cSEObject", 1)), 3);
				game.Call("SoundManager", "StopSE", nHandle);
				// One more frame lets the stop take effect before the checks below.
				game.Run(1);
				Assert.False((bool)game.Call("SoundManager", "CheckPlaySE", nHandle));
				Assert.Null(Playing(game, "m_cSEObject", 1));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>音量の設定値は最大値との比。AudioSource の音量は 0～1 に収まる</summary>
		[Theory]
		[InlineData(0, 0f, 0f)]
		[InlineData(10, 1f, 1f)]
		[InlineData(15, 1.5f, 1f)]
		public void SeVolumeIsTheRatioToTheMaximumAndTheSourceClampsIt(int nVolume, float fOption, float fSource)
		{
			using (var game = new GameRun())
			{
				// IsReadDB must be true before ReadSE, as it is in the slot test.
				Assert.True(game.RunUntil(() => (bool)game.Call("SoundManager", "IsReadDB"), 600));
				ReadSE(game);
				game.Call("SoundManager", "SetVolumeSE", nVolume);
				game.Invoke("SoundManager", "PlaySE", SE(game, "eID_CHARGE_PUSH"), 0f);
				game.Run(2);
				Assert.Equal(fOption, (float)game.Call("SoundManager", "GetOptionVolumeSE"), 3);
				// Worked case: 15 gives an option value of 15/10 = 1.5, but the AudioSource volume
				// stays at 1.
				Assert.Equal(fSource, Volume(Playing(game, "m_cSEObject", 1)), 3);
			}
		}

		/// <summary>
		/// SE の枠(12)が埋まっているとき、削除優先度の値が再生中のものより小さい SE は一番古いものと入れ替わり、
		/// 大きいもの(後回しでよいもの)は鳴らない
		/// </summary>
		[Theory]
		[InlineData("eID_SE_BATTLE_START", true)]
		[InlineData("eID_CHARGE_PUSH_FINISH", false)]
		public void WhenAllSeSlotsAreBusyPriorityDecidesWhetherANewSeTakesOne(string strSE, bool bPlays)
		{
			using (var game = new GameRun())
			{
				Assert.True(game.RunUntil(() => (bool)game.Call("SoundManager", "IsReadDB"), 600));
				ReadSE(game);
				// Twelve copies of ID 1 fill every slot, so the next PlaySE has to compete for
				// one.
				for (int i = 0; i < 12; i++)
				{
					game.Invoke("SoundManager", "PlaySE", SE(game, "eID_CHARGE_PUSH"), 0f);
				}
				game.Run(2);
				Func<int[]> fnIDs = () => Objects(game, "m_cSEObject").Select(o => (int)o.CallOn("GetSEID")).ToArray();
				Assert.All(fnIDs(), n => Assert.Equal(1, n));

				game.Invoke("SoundManager", "PlaySE", SE(game, strSE), 0f);
				game.Call("UnityEngine.PlayerLoop", "RunFrame");
				// Only one frame is run, so the result shows the decision made in that frame: the
				// new SE either replaced one ID-1 slot (leaving 11) or was dropped (leaving 12).
				Assert.Equal(bPlays, fnIDs().Contains((int)SE(game, strSE)));
				Assert.Equal(bPlays ? 11 : 12, fnIDs().Count(n => n == 1));
			}
		}
	}
}
