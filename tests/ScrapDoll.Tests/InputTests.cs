/*
 * Checks pad input repeat, vibration length and output, the title movie and which pad becomes
 * player one. Each test builds its own GameRun from a scripted input text ("frame key state"
 * lines, an optional "pads" count) and then either runs until a condition or steps single frames
 * through PlayerLoop.RunFrame to sample state after each frame. Motor reads the last vibration
 * sent for an XInputDotNetPure player index and Vibrating asks VibrationManager whether a pattern
 * is still active, so the vibration tests compare what is playing with what reached the pad.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>パッド入力と振動</summary>
	public class InputTests
	{
		/// <summary>タイトル(UI 入力)で nFrame の直前まで進める</summary>
		static void RunToTitle(GameRun game, int nFrame)
		{
			// Stops at frame nFrame - 1 so that the next single frame stepped is nFrame, where the
			// scripted input begins; gives up after 600 frames.
			Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE" && game.Frame >= nFrame - 1, 600), game.Log);
		}

		/// <summary>
		/// "+" is the reflection form of a nested type name, here the Index enum inside GamePad.
		/// </summary>
		static object Pad(GameRun game, string strIndex) { return game.Enum("GamepadInput.GamePad+Index", strIndex); }

		/// <summary>XInput の代役に最後に設定された振動(左モーター)</summary>
		static float Motor(GameRun game, string strPlayer)
		{
			object cValue = game.Call("XInputDotNetPure.GamePad", "LastVibration", game.Enum("XInputDotNetPure.PlayerIndex", strPlayer));
			// The value's Item1 is read as a field, and the summary above names it the left motor.
			return (float)cValue.GetType().GetField("Item1").GetValue(cValue);
		}

		static bool Vibrating(GameRun game, string strIndex)
		{
			// A pad counts as vibrating until its playing ID returns to eID_NULL.
			return game.Call("VibrationManager", "GetPlayVibrationID", Pad(game, strIndex)).ToString() != "eID_NULL";
		}

		/// <summary>スティックを倒している間の上入力の回数(最初のフレームと、その後 12 フレームごと)</summary>
		static int CountUp(GameRun game, int nFrames)
		{
			// Counts the frames, one RunFrame at a time, in which IsVerticalUp is true.
			int nCount = 0;
			for (int i = 0; i < nFrames; i++)
			{
				game.Call("UnityEngine.PlayerLoop", "RunFrame");
				if ((bool)game.Call("ScrapDollInputManager", "IsVerticalUp")) nCount++;
			}
			return nCount;
		}

		[Fact]
		public void StickHeldOnTitleRepeatsUpAndAtHomeAHitVibrationIsSentToThePadUntilItsPatternEnds()
		{
			// The stick is held up from frame 300 to 330, then the title is passed with the shared
			// A press.
			string strInput = "300 Pad1.LeftStickY 1\n330 Pad1.LeftStickY 0\n" + SystemsTestUtil.PRESS_A_ON_TITLE;
			using (var game = new GameRun(strInput, SystemsTestUtil.TutorialClearedSaveFolder()))
			{
				RunToTitle(game, 300);
				// Thirty held frames give up-inputs on the first frame and 12 and 24 frames later,
				// so 3.
				Assert.Equal(3, CountUp(game, 30));
				Assert.True(game.RunUntil(() => game.CurrentScene == "eHOME", 900), game.Log);

				// The vibration is sent to pad Min and read back on player One, so Min maps to
				// player One here.
				game.Call("VibrationManager", "EasyPlayVibration", game.Enum("InputVib.EVIBRATION_ID", "eID_HIT"), Pad(game, "Min"), true);
				var lstMotor = new List<float>();
				// The loop samples one motor value per frame until the pattern ends, capped at 100
				// frames.
				while (Vibrating(game, "Min") && lstMotor.Count < 100)
				{
					game.Call("UnityEngine.PlayerLoop", "RunFrame");
					lstMotor.Add(Motor(game, "One"));
				}
				Assert.True(lstMotor[0] > 0.7f, "first " + lstMotor[0]);
				Assert.True(lstMotor[lstMotor.Count - 2] < lstMotor[0]);
				// The last sample comes from the frame the pattern ended, so the motor must be
				// back at 0 there, below the start above 0.7.
				Assert.Equal(0f, lstMotor[lstMotor.Count - 1]);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>倒し続けたフレーム数と上入力の回数(1 回目のあと 12 フレームごとに繰り返す)</summary>
		[Theory]
		[InlineData(1, 1)]
		[InlineData(12, 1)]
		[InlineData(13, 2)]
		public void StickRepeatFollowsTheRepeatDelay(int nHold, int nExpected)
		{
			// DPadUp is held for nHold frames starting at frame 300.
			using (var game = new GameRun("300 Pad1.DPadUp down\n" + (300 + nHold) + " Pad1.DPadUp up\n"))
			{
				RunToTitle(game, 300);
				// Twenty extra frames catch any repeat after release; held 12 frames gives only
				// the first frame, held 13 adds the repeat on the thirteenth, so 2.
				Assert.Equal(nExpected, CountUp(game, nHold + 20));
			}
		}

		/// <summary>振動ファイルのサンプル数で長さが決まる(200 サンプル/秒を 10 サンプル 3 フレームで読む)</summary>
		[Fact]
		public void VibrationLastsAsLongAsItsFile()
		{
			using (var game = SystemsTestUtil.StartAtHome())
			{
				// At 10 samples per 3 frames, 9 frames covers 30 samples and 60 frames covers 200
				// samples, one second of the 200 per second file.
				foreach (object[] a in new object[][] { new object[] { "eID_HIT", 9 }, new object[] { "eID_BOSS_SHOUT", 60 } })
				{
					game.Call("VibrationManager", "EasyPlayVibration", game.Enum("InputVib.EVIBRATION_ID", (string)a[0]), Pad(game, "Min"), true);
					int nCount = 0;
					while (Vibrating(game, "Min") && nCount < 200)
					{
						game.Call("UnityEngine.PlayerLoop", "RunFrame");
						nCount++;
					}
					Assert.Equal((int)a[1], nCount);
					// When the pattern ends the motor value must be 0.
					Assert.Equal(0f, Motor(game, "One"));
				}
			}
		}

		/// <summary>タイトルの出口: 放っておくとムービーが流れ(終われば入力待ちに戻り、途中で押したボタンでは始まらない)、どのパッドのボタンでも始まってそのパッドがプレイヤー1になる</summary>
		[Fact]
		public void TitlePlaysTheMovieWhenLeftAloneAndAnyPadStartsTheGameAsPlayer1()
		{
			using (var game = new GameRun("pads 2\n"))
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 600), game.Log);
				object cMovie = game.Call("UnityEngine.Object", "FindObjectOfType", game.Type("MoviePlayer"));
				Func<bool> Playing = () => (bool)cMovie.CallOn("IsPlaying");
				// With no input the movie starts within 1000 frames and ends within 400 more, then
				// plays again.
				Assert.True(game.RunUntil(Playing, 1000) && game.RunUntil(() => !Playing(), 400));
				Assert.True(game.RunUntil(Playing, 1000));
				// Return is pressed during the movie; it stops the movie but stays on the title.
				game.Call("UnityEngine.Input", "LoadScriptText", (game.Frame + 1) + " Return down\n" + (game.Frame + 2) + " Return up\n");
				game.Run(30);
				Assert.False(Playing());
				Assert.Equal("eTITLE", game.CurrentScene);

				game.Call("UnityEngine.Input", "LoadScriptText", (game.Frame + 1) + " Pad2.A down\n" + (game.Frame + 2) + " Pad2.A up\n");
				Assert.True(game.RunUntil(() => game.CurrentScene == "eGAMESTART", 30), game.Log);
				// Pad2's A starts the game and becomes the operator at index Min, reported as Two.
				Assert.Equal("Two", game.Call("ScrapDollInputManager", "GetGamePadOperatorIdListIndex", Pad(game, "Min")).ToString());
			}
		}

		/// <summary>つながっていないパッド(2 台のときの 3 台目)は振動しない</summary>
		[Fact]
		public void OnlyAConnectedPadVibrates()
		{
			// Two pads are connected, so pad Three has no device.
			using (var game = SystemsTestUtil.StartAtHome("pads 2\n" + SystemsTestUtil.PRESS_A_ON_TITLE))
			{
				object eBreak = game.Enum("InputVib.EVIBRATION_ID", "eID_BREAK_ALL");
				game.Call("VibrationManager", "EasyPlayVibration", eBreak, Pad(game, "Two"), true);
				game.Call("VibrationManager", "EasyPlayVibration", eBreak, Pad(game, "Three"), true);
				// One frame lets both requests reach the pads.
				game.Call("UnityEngine.PlayerLoop", "RunFrame");
				Assert.True(Vibrating(game, "Two") && Motor(game, "Two") > 0f);
				Assert.False(Vibrating(game, "Three") || Motor(game, "Three") > 0f);
				// Min got no request in this test, so it stays idle.
				Assert.False(Vibrating(game, "Min"));
			}
		}
	}
}
