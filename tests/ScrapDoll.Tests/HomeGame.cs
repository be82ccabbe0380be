/*
 * Brings a GameRun to the home top menu and drives it with pad 1 button presses. The constructor
 * starts from the tutorial-cleared save folder and presses A on the title until the scene changes.
 * It then waits for the top menu to be both the home state and opened. Presses are written as a
 * frame-numbered input script, loaded through UnityEngine.Input, and frames are run until the
 * script has played out. HomeState, IsOpened, Parts and the other queries read the current home
 * and UI state by name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>
	/// チュートリアルを終えたセーブ(SystemsTestUtil が作る)で始め、ホームのトップメニューまで進めた 1 回分のゲームと、
	/// パッド 1 のボタンを順に押す入力
	/// </summary>
	public sealed class HomeGame : IDisposable
	{
		/// <summary>
		/// Maps short names to input names; Press passes unknown names through unchanged, while
		/// Hold requires a known name.
		/// </summary>
		static readonly Dictionary<string, string> s_dicButtons = new Dictionary<string, string>
		{
			{ "Up", "Pad1.DPadUp" }, { "Down", "Pad1.DPadDown" }, { "Left", "Pad1.DPadLeft" }, { "Right", "Pad1.DPadRight" },
			{ "A", "Pad1.A" }, { "B", "Pad1.B" }, { "Y", "Pad1.Y" }, { "LB", "Pad1.LeftShoulder" }, { "RB", "Pad1.RightShoulder" },
		};

		public GameRun Game { get; }

		public HomeGame()
		{
			Game = new GameRun("", SystemsTestUtil.TutorialClearedSaveFolder());
			PassTitle(Game);
			// トップメニューが開き、フェードと追加コンテンツ通知の確認を終えて選択を受け付けるまで
			Assert.True(Game.RunUntil(() => HomeState == "eHOME_TOP" && IsOpened("eHOME_TOP"), 600), Game.Log);
			// Two more frames pass after the menu opens, before the first input.
			Wait(2);
		}

		/// <summary>タイトルで A を押してゲームを始める(タイトルが受け付けるまで押し直す)</summary>
		static void PassTitle(GameRun game)
		{
			Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 600), game.Log);
			// At most 20 presses, each followed by up to 30 frames of waiting for the scene to
			// leave the title.
			for (int i = 0; i < 20 && game.CurrentScene == "eTITLE"; i++)
			{
				Press(game, "A");
				game.RunUntil(() => game.CurrentScene != "eTITLE", 30);
			}
		}

		/// <summary>ボタンを順に 1 フレームずつ押す(4 フレーム間隔)。押し終わるまで回す</summary>
		public void Press(params string[] aButtons) { Press(Game, aButtons); }

		static void Press(GameRun game, params string[] aButtons)
		{
			var cScript = new StringBuilder();
			// At frame 100 with A and B: A goes down at 101 and up at 102, then B at 105 and 106,
			// and nFrame ends at 109; RunUntil runs at most 2*4+1 = 9 frames, reaching frame 109.
			int nFrame = game.Frame + 1;
			foreach (string strButton in aButtons)
			{
				string strName = s_dicButtons.ContainsKey(strButton) ? s_dicButtons[strButton] : strButton;
				cScript.Append(nFrame).Append(' ').Append(strName).Append(" down\n");
				cScript.Append(nFrame + 1).Append(' ').Append(strName).Append(" up\n");
				nFrame += 4;
			}
			game.Call("UnityEngine.Input", "LoadScriptText", cScript.ToString());
			game.RunUntil(() => game.Frame >= nFrame, aButtons.Length * 4 + 1);
		}

		/// <summary>ボタンを押し続けて nFrames 後に離す</summary>
		public void Hold(string strButton, int nFrames)
		{
			string strName = s_dicButtons[strButton];
			int nFrame = Game.Frame + 1;
			// At frame 50, holding for 10 frames puts the button down at 51 and up at 61, and
			// Wait(11) runs to frame 61.
			Game.Call("UnityEngine.Input", "LoadScriptText", nFrame + " " + strName + " down\n" + (nFrame + nFrames) + " " + strName + " up\n");
			Wait(nFrames + 1);
		}

		public void Wait(int nFrames)
		{
			int nEnd = Game.Frame + nFrames;
			// nFrames is also the frame cap, so the wait never runs past nEnd.
			Game.RunUntil(() => Game.Frame >= nEnd, nFrames);
		}

		/// <summary>バトル準備で 1P が準備完了し、続けて CPU の 2P～4P も 1P が決める → チーム設定(全員決定) → ステージ選択 → 確認ダイアログで「はい」</summary>
		public void StartBattleFromPrepare()
		{
			Wait(2);
			Press("A", "A", "A", "A");
			// The team setting must open within 30 frames of the four presses.
			Assert.True(Game.RunUntil(() => IsOpened("eHOME_BATTLE_PREPARE_TEAM"), 30));
			Press("A");
			Wait(2);
			Press("A");
			WaitHome("eSTAGE_SELECT");
			Press("A");
			Assert.True(Game.RunUntil(() => IsOpened("eID_DIALOG"), 30));
			Press("A");
		}

		/// <summary>SceneHome の画面の状態(SceneHome.ESEQ_STATE の名前)</summary>
		public string HomeState
		{
			get
			{
				var aHomes = (Array)Game.Call("UnityEngine.Object", "FindObjectsOfType", Game.Type("SceneHome"));
				// Empty when no SceneHome exists, as outside the home scene.
				if (aHomes.Length == 0) return "";
				object cSeq = aHomes.GetValue(0).Get("m_eSeqState");
				// The sequence state object's GetSequence gives the state name.
				return cSeq.GetType().GetMethod("GetSequence").Invoke(cSeq, null).ToString();
			}
		}

		/// <summary>ホームの画面が切り替わり終わるまで回す</summary>
		public void WaitHome(string strState)
		{
			Assert.True(Game.RunUntil(() => HomeState == strState, 60), "home state " + HomeState + " != " + strState);
		}

		public object PartsID(string strName) { return Game.Enum("UI.EUI_PARTS_ID", strName); }
		public bool IsOpened(string strParts) { return (bool)Game.Call("UIUtility", "IsOpend", PartsID(strParts)); }
		public string FocusParts { get { return Game.Call("UIScreenManager", "GetFocusParts").ToString(); } }
		public object Parts(string strParts) { return Game.Call("UIScreenManager", "GetPartsUI", PartsID(strParts)); }

		/// <summary>選択中の UI オブジェクトの名前</summary>
		public string Selected
		{
			get
			{
				object cSelected = Game.Call("UIUtility", "GetSelectedGameObject");
				// Null when nothing is selected.
				return cSelected == null ? null : (string)cSelected.GetType().GetProperty("name").GetValue(cSelected);
			}
		}

		public int JunkPoint { get { return (int)Game.Call("GameParam", "GetSaveData").Get("m_nJunkPoint"); } }

		public void Dispose() { Game.Dispose(); }
	}
}
