/*
 * Drives the tutorial through BattleGame, whose Tutorial string has the form "sequence/state".
 * Play reads the current state and sends the input it is waiting for. The tests loop over Play
 * until the battle starts, start with the keyboard as 1P, and check that the push tasks accept
 * only the push they teach.
 */
using System;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>チュートリアル(移動、押す、リスポーン、キューブ生成、レベルアップ、バトル)と、起動の流れの終わり(新しいゲームはチュートリアルへ)</summary>
	public class TutorialTests
	{
		/// <summary>今のシーケンスで待っているものに合わせて操作する(メッセージとダイアログは A、課題はその操作)</summary>
		static void Play(BattleGame battle)
		{
			string str = battle.Tutorial;
			// If there is no '/', IndexOf gives -1, so the substring is the whole string.
			string strState = str.Substring(str.IndexOf('/') + 1);
			if (strState.StartsWith("eMESSAGE") || strState.StartsWith("eTIPS")) { battle.Press("A", 10); return; }
			switch (str)
			{
				case "eUPDATE_MOVE/eUPDATE":
					battle.Stick(1f, 0f);
					// The stick is held right for at most 90 until the state changes, then
					// released so the next step does not start with movement.
					battle.RunUntil(() => battle.Tutorial != str, 90);
					battle.Stick(0f, 0f);
					return;
				case "eUPDATE_PUSH/eUPDATE_NORMAL": battle.Press("A", 30); return;
				case "eUPDATE_PUSH/eUPDATE_SMALL": battle.Press("B", 30); return;
				case "eUPDATE_PUSH/eUPDATE_MAX":
				case "eUPDATE_CREATE_BLOCK/eUPDATE_CRUSH":
				case "eUPDATE_LEVEL_UP/eUPDATE":
					// These tasks need A held rather than tapped; the wait lets the state move on
					// before Play is called again.
					battle.Hold("A", 60);
					battle.RunUntil(() => battle.Tutorial != str, 60);
					return;
				case "eUPDATE_CREATE_BLOCK/eUPDATE_CREATE": battle.Press("X", 10); return;
			}
			// Any other state is a transition, so it just runs a few frames.
			battle.Run(5);
		}

		[Fact]
		public void NewGamePlaysTheTutorialSequencesIntoTheTutorialBattle()
		{
			using (var battle = new BattleGame(new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE)))
			{
				GameRun game = battle.Game;
				Assert.True(game.RunUntil(() => game.CurrentScene == "eBATTLE", 600), game.Log);
				Assert.True(battle.RunUntil(() => battle.Tutorial == "eUPDATE_MOVE/eMESSAGE_START", 200), battle.Tutorial);

				string[] aSequences = { "eUPDATE_MOVE", "eUPDATE_PUSH", "eUPDATE_RESPONSE", "eUPDATE_CREATE_BLOCK", "eUPDATE_LEVEL_UP", "eUPDATE_BATTLE" };
				int nSequence = 0;
				// The 400-iteration cap keeps a stuck tutorial from hanging the test.
				for (int i = 0; i < 400 && battle.BattleState != "eBATTLE_UPDATE"; i++)
				{
					string strSequence = battle.Tutorial.Split('/')[0];
					// nSequence only rises, so it records the furthest sequence reached even if
					// the string later shows an earlier one.
					if (Array.IndexOf(aSequences, strSequence) > nSequence) nSequence = Array.IndexOf(aSequences, strSequence);
					Play(battle);
				}

				// 最後はバトルの説明のあと、CPU 3 体とのサバイバルが始まる
				Assert.Equal(aSequences.Length - 1, nSequence);
				Assert.Equal("eUPDATE_BATTLE/eEND_CUT", battle.Tutorial);
				Assert.Equal("eBATTLE_UPDATE", battle.BattleState);
				// Checks the position reported by Address(3) once the battle is running.
				Assert.Equal(new[] { 9, 8 }, battle.Address(3));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>キーボードのキーを nHold フレーム押して離し、nWait フレーム回す</summary>
		static void Key(GameRun game, string strKey, int nHold, int nWait)
		{
			// The next frame is the earliest one the script can still act on, so the press starts
			// there.
			int nFrame = game.Frame + 1;
			game.Call("UnityEngine.Input", "LoadScriptText", nFrame + " " + strKey + " down\n" + (nFrame + nHold) + " " + strKey + " up\n");
			// The run covers the hold and the wait, so the release has happened before the caller
			// goes on.
			game.Run(nHold + nWait);
		}

		/// <summary>パッドなしでタイトルの Return で始めるとキーボードが 1P になり、移動の説明はキーボードのダイアログ(各操作のキー)から始まって、右矢印を押している間 1P が右へ歩く</summary>
		[Fact]
		public void KeyboardPlayerWalksWithTheArrowKeysInTheMoveTutorial()
		{
			// "pads 0" starts with no pads, so Return on the title makes the keyboard 1P.
			using (var battle = new BattleGame(new GameRun("pads 0\n400 Return down\n402 Return up\n")))
			{
				GameRun game = battle.Game;
				Assert.True(game.RunUntil(() => game.CurrentScene == "eBATTLE", 600), game.Log);
				Assert.True(battle.RunUntil(() => battle.Tutorial == "eUPDATE_MOVE/eKEYBOARD_DIALOG", 200), battle.Tutorial);
				object cDialog = game.Call("UIScreenManager", "GetPartsUI", game.Enum("UI.EUI_PARTS_ID", "eKEYBOARD_OPERATOR_DIALOG"));
				Assert.Equal("押す：左クリック", cDialog.Get("m_cPush").Get("text"));
				Assert.Equal("ウィンドウを閉じる：ENTER", cDialog.Get("m_cClose").Get("text"));
				// Return is pressed up to 10 times, each followed by 20 frames, until the dialog
				// and messages give way to the move task.
				for (int i = 0; i < 10 && battle.Tutorial != "eUPDATE_MOVE/eUPDATE"; i++) Key(game, "Return", 1, 20);
				Assert.Equal(new[] { 2, 2 }, battle.Address(0));
				Key(game, "RightArrow", 20, 10);
				// 1P starts at 2,2; holding the right arrow for 20 frames must carry it at least
				// two cells to the right.
				Assert.True(battle.Address(0)[0] >= 4, string.Join(",", battle.Address(0)));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void PushTutorialMovesOnOnlyWithThePushItTeaches()
		{
			// ホームのチュートリアルメニューと同じく、押す説明だけを始める
			var game = new HomeGame().Game;
			using (var battle = new BattleGame(game))
			{
				// The false argument is passed through as given; only the push sequence is
				// started, so the state is checked from its first message.
				game.Call("SceneHome", "ChangeTutorialScene", game.Enum("TutorialManager+ESEQ_STATE", "eUPDATE_PUSH"), false);
				Assert.True(battle.RunUntil(() => battle.Tutorial == "eUPDATE_PUSH/eMESSAGE_NORMAL", 600), game.Log);
				for (int i = 0; i < 10 && battle.Tutorial == "eUPDATE_PUSH/eMESSAGE_NORMAL"; i++) battle.Press("A", 10);
				Assert.Equal("eUPDATE_PUSH/eUPDATE_NORMAL", battle.Tutorial);

				// 普通に押す課題では小押し(B)は効かず、押す(A)と (4,5) のキューブが 2 マス動いて次へ進む
				battle.Press("B", 30);
				// B has no effect here: the state stays the same and the only cube is still at
				// 4,5.
				Assert.Equal("eUPDATE_PUSH/eUPDATE_NORMAL", battle.Tutorial);
				Assert.Equal(new[] { "4,5" }, battle.Cubes);
				battle.Press("A", 30);
				Assert.Contains("6,5", battle.Cubes);
				Assert.NotEqual("eUPDATE_PUSH/eUPDATE_NORMAL", battle.Tutorial);

				// 小押しの課題では押す(A)は効かず、B で落ちてきたキューブが 1 マス動く
				for (int i = 0; i < 60 && battle.Tutorial != "eUPDATE_PUSH/eUPDATE_SMALL"; i++)
				{
					// Messages and tips are closed with A, and other states just run.
					if (battle.Tutorial.Contains("eMESSAGE") || battle.Tutorial.Contains("eTIPS")) battle.Press("A", 10);
					else battle.Run(10);
				}
				// A is pressed during the small-push task to show that it is ignored there.
				battle.Press("A", 30);
				Assert.Equal("eUPDATE_PUSH/eUPDATE_SMALL", battle.Tutorial);
				Assert.Contains("4,5", battle.Cubes);
				battle.Press("B", 30);
				Assert.Contains("5,5", battle.Cubes);
				Assert.NotEqual("eUPDATE_PUSH/eUPDATE_SMALL", battle.Tutorial);
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
