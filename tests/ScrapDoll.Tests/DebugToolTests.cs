/*
 * Tests the game's debug features, each test on its own GameRun. The features covered are the
 * debug console's text and visibility, sphere and wire-cube gizmos that show for one frame and are
 * capped per frame, the log file written by LogSender, the AI info panel during a battle, and hot
 * reload of the value-define master. Each test reaches the title or a battle by running frames,
 * then calls static game methods by name and reads fields back through the Get helpers. Most tests
 * end by checking that the player loop counted no exception. Tests that change the process-wide
 * current directory restore it in a finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>デバッグ機能(コンソール、ギズモ、ログの保存)</summary>
	public class DebugToolTests
	{
		/// <summary>
		/// Creates a run with no scripted input and runs up to 600 frames until the scene manager
		/// reports the title; if it fails, the assertion message is the captured console log.
		/// </summary>
		static GameRun StartAtTitle()
		{
			var game = new GameRun();
			Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 600), game.Log);
			return game;
		}

		/// <summary>
		/// Turns a console name such as "eCHARA" into the nested ECONSOLEDATA enum value that the
		/// DebugMenuConsole methods take.
		/// </summary>
		static object Console(GameRun game, string strID) { return game.Enum("DebugMenuConsole+ECONSOLEDATA", strID); }

		static string ConsoleText(GameRun game)
		{
			// Reads the shared console text component through the static s_cThis instance, so the
			// result shows whatever the last draw or write left there.
			return game.GetStatic("DebugMenuConsole", "s_cThis").Get("m_cConsoleText").Get("text").ToString();
		}

		/// <summary>
		/// Alpha is fixed at 1, which is why the expected console markup ends in FF: red (1,0,0)
		/// gives #FF0000FF.
		/// </summary>
		static object Color(GameRun game, float r, float g, float b) { return Activator.CreateInstance(game.Type("UnityEngine.Color"), r, g, b, 1f); }

		static object Vector(GameRun game, float x, float y, float z) { return Activator.CreateInstance(game.Type("UnityEngine.Vector3"), x, y, z); }

		/// <summary>ギズモのうち、いま表示しているもの(表示しないものは遠くに置かれる)</summary>
		static object[] ShownGizmos(GameRun game)
		{
			// Hidden gizmos are parked at GlobalParam.s_vDisablePos3, so a gizmo counts as shown
			// only when its transform position differs from that value.
			object vHidden = game.GetStatic("GlobalParam", "s_vDisablePos3");
			return ((IList)game.GetStatic("DebugGizmos", "s_lstGizmosList")).Cast<object>().Where(g => !g.Get("m_cTrans").Get("position").Equals(vHidden)).ToArray();
		}

		[Fact]
		public void ConsoleShowsWrittenLinesGizmosAppearForAFrameAndLogsAreSaved()
		{
			string strOldDir = Directory.GetCurrentDirectory();
			using (var game = StartAtTitle())
			{
				// Writes go to the work console, while drawing is set per console, so both calls
				// are needed before the written line is visible.
				game.Call("DebugMenuConsole", "SetWorkConsole", Console(game, "eCHARA"));
				game.Call("DebugMenuConsole", "DrawConsole", Console(game, "eCHARA"), true);
				game.Call("DebugMenuConsole", "ConsoleWriteNewLine", "HP 3", Color(game, 1f, 0f, 0f));
				Assert.True((bool)game.Call("DebugMenuConsole", "IsDrawConsole"));
				// ConsoleWriteNewLine wraps the text in a color tag and appends a newline.
				Assert.Equal("<color=#FF0000FF>HP 3</color>\n", ConsoleText(game));
				game.Call("DebugMenuConsole", "ConsoleTextClear");
				Assert.Equal("", ConsoleText(game));
				game.Call("DebugMenuConsole", "DrawConsole", Console(game, "eCHARA"), false);
				Assert.False((bool)game.Call("DebugMenuConsole", "IsDrawConsole"));

				// Draws a sphere at (1,2,3) with radius 0.5 and the name "Target"; the assertions
				// below check its name and a local scale of (1,1,1).
				game.Call("DebugGizmos", "DrawSphere", Vector(game, 1f, 2f, 3f), 0.5f, Color(game, 0f, 1f, 0f), 0.3f, "Target");
				object[] aShown = ShownGizmos(game);
				Assert.Single(aShown);
				Assert.Equal("Target", aShown[0].Get("m_cTrans").Get("name"));
				Assert.Equal(Vector(game, 1f, 1f, 1f), aShown[0].Get("m_cTrans").Get("localScale"));
				// After one frame the sphere is back at the hidden position, so nothing is shown.
				game.Run(1);
				Assert.Empty(ShownGizmos(game));

				game.Call("UnityEngine.Debug", "Log", "saved line");
				// The test expects SaveLog to write into the current directory, so it switches
				// into a folder under the run's save folder, which GameRun.Dispose deletes.
				string strDir = Path.Combine(game.SaveFolder, "logs");
				Directory.CreateDirectory(strDir);
				try
				{
					Directory.SetCurrentDirectory(strDir);
					game.Call("LogSender", "SaveLog");
				}
				finally
				{
					Directory.SetCurrentDirectory(strOldDir);
				}
				string[] aFiles = Directory.GetFiles(strDir).Where(f => f.EndsWith(".txt")).ToArray();
				Assert.Single(aFiles);
				// The saved file puts the log type in brackets before each message.
				Assert.Contains("【Log】 saved line", File.ReadAllText(aFiles[0]));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>バトル中に AI 情報を表示すると、NPC ごとの欄に今の行動の優先度が出る</summary>
		[Fact]
		public void AiInfoShowsEachNpcsCurrentPriorityInBattle()
		{
			using (var game = new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE))
			{
				// The run starts with the scripted input from SystemsTestUtil.PRESS_A_ON_TITLE and
				// waits up to 900 frames for AIManager to exist and hold at least one NPC behavior
				// tree.
				Assert.True(game.RunUntil(() => (bool)game.GetStatic("AIManager", "IsInstance") && ((IList)game.Call("AIManager", "GetNPC_BTs")).Count > 0, 900), game.Log);
				game.Call("UIUtility", "ViewAIInfo", true);
				// Two frames let the AI info panel fill its rows after it is switched on.
				game.Run(2);
				object cNpc = ((IList)game.Call("AIManager", "GetNPC_BTs"))[0];
				object cInfo = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eID_DEBUG_AI_INFO"));
				string strText = ((Array)cInfo.Get("m_aDatas")).GetValue(0).Get("m_cText").Get("text").ToString();
				// The first row of the panel belongs to the first NPC, and its text ends with the
				// name of that NPC's current priority.
				Assert.EndsWith(cNpc.Get("m_cParam").Get("m_eCurrentPriority").ToString(), strText);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>表示していないコンソールに書いたものは残り、そのコンソールを表示したときに出る</summary>
		[Fact]
		public void TextWrittenToAHiddenConsoleShowsWhenItIsDrawn()
		{
			using (var game = StartAtTitle())
			{
				// Drawing eMIN leaves eCHARA hidden while it receives the write.
				game.Call("DebugMenuConsole", "DrawConsole", Console(game, "eMIN"), true);
				game.Call("DebugMenuConsole", "SetWorkConsole", Console(game, "eCHARA"));
				game.Call("DebugMenuConsole", "ConsoleWrite", "AI", Color(game, 1f, 1f, 1f));
				// ConsoleWrite adds no newline, unlike ConsoleWriteNewLine, so the text appears
				// without a trailing "\n" once eCHARA is drawn.
				Assert.Equal("", ConsoleText(game));
				game.Call("DebugMenuConsole", "DrawConsole", Console(game, "eCHARA"), true);
				Assert.Equal("<color=#FFFFFFFF>AI</color>", ConsoleText(game));
			}
		}

		/// <summary>同じ種類のギズモは 1 フレームに 50 個まで。表示を切ると描かない</summary>
		[Theory]
		[InlineData(true, 60, 50)]
		[InlineData(false, 10, 0)]
		public void GizmosAreLimitedPerFrameAndCanBeTurnedOff(bool bVisualize, int nDraw, int nShown)
		{
			using (var game = StartAtTitle())
			{
				// s_bVisualize is set directly on the static field; when it is false, draw calls
				// leave every gizmo hidden.
				game.Type("DebugGizmos").GetField("s_bVisualize").SetValue(null, bVisualize);
				for (int i = 0; i < nDraw; i++)
				{
					// Every cube is named "Cube", so all of them count toward one kind's per-frame
					// limit: 60 requests show 50.
					game.Call("DebugGizmos", "DrawCubeWire", Vector(game, i, 0f, 0f), Vector(game, 1f, 1f, 1f), game.GetStatic("UnityEngine.Quaternion", "identity"), Color(game, 1f, 1f, 1f), 0.3f, "Cube");
				}
				// Counted in the same frame as the draws, before any frame runs and hides them
				// again.
				Assert.Equal(nShown, ShownGizmos(game).Length);
			}
		}

		/// <summary>ホットリロードのフォルダに値定義を書き直すと、マスターを読み直して各マネージャーに通知する</summary>
		[Fact]
		public void HotReloadRereadsValueDefineWhenItsFileIsWritten()
		{
			string strOldDir = Directory.GetCurrentDirectory();
			// A unique temp folder per run keeps runs from sharing one hot reload folder.
			string strWork = Path.Combine(Path.GetTempPath(), "scrapdoll-hot-" + Guid.NewGuid().ToString("N"));
			string strHot = Path.Combine(strWork, "Database", "_hot_reload");
			// The current directory is set to a/b, two levels below the work root, while the hot
			// reload folder is Database/_hot_reload directly under the root.
			Directory.CreateDirectory(Path.Combine(strWork, "a", "b"));
			Directory.CreateDirectory(strHot);
			// An empty file exists before the game starts, so the later write changes an existing
			// file.
			File.WriteAllBytes(Path.Combine(strHot, "value_define.bytes"), new byte[0]);
			Directory.SetCurrentDirectory(Path.Combine(strWork, "a", "b"));
			try
			{
				using (var game = StartAtTitle())
				{
					object eVolume = game.Enum("ValueDefine.EVALUE_DEFINE_ID", "VOLUME_BGM");
					// The initial BGM volume read from the loaded master is 7.
					Assert.Equal(7, game.Call("ValueDefineManager", "GetInitValue_Int", eVolume));
					object cMaster = game.GetStatic("DatabaseManager", "s_cValueDefine");
					((Array)cMaster.Get("data")).GetValue((int)eVolume).Set("int_init", 3);
					byte[] aBytes = (byte[])game.Type("UtilMsgPack").GetMethod("Serialize").MakeGenericMethod(cMaster.GetType()).Invoke(null, new[] { cMaster });
					((Array)cMaster.Get("data")).GetValue((int)eVolume).Set("int_init", 7);
					File.WriteAllBytes(Path.Combine(strHot, "value_define.bytes"), aBytes);
					// Each polled frame sleeps 5 ms to give the file change time to be noticed,
					// for at most 200 frames.
					Assert.True(game.RunUntil(() => { System.Threading.Thread.Sleep(5); return (int)game.Call("ValueDefineManager", "GetInitValue_Int", eVolume) == 3; }, 200), game.Log);
					Assert.Equal(0, game.ExceptionCount);
				}
			}
			finally
			{
				Directory.SetCurrentDirectory(strOldDir);
				// The recursive delete removes the work folder together with the hot reload file.
				Directory.Delete(strWork, true);
			}
		}
	}
}
