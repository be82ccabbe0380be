/*
 * BattleGame wraps one GameRun for a battle. StartLocalBattle sets a local battle up by name and
 * waits until play begins. The input methods write frame-stamped Pad1 lines into the input script
 * and then advance frames, and the state properties read managers, characters and cubes by name.
 * BattleTests uses it to check the start show, pushing and breaking cubes, pause and time, sudden
 * death, the audience bomb and pooled junk. Inputs are scheduled from Game.Frame + 1, so each
 * helper must run frames after loading its lines for them to take effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>
	/// バトル 1 回分の操作: パッド 1 の入力と、バトル・チュートリアル・キャラクター・キューブの状態の読み取り
	/// </summary>
	sealed class BattleGame : IDisposable
	{
		/// <summary>
		/// The GameRun this battle drives, disposed together with it.
		/// </summary>
		public GameRun Game { get; }

		public BattleGame(GameRun game) { Game = game; }

		/// <summary>
		/// チュートリアルを終えたセーブでホームのトップメニューまで進め、ホームのバトル準備と同じ設定(ローカルバトル、1P と CPU、ステージ)で
		/// バトルシーンへ移る
		/// </summary>
		public static BattleGame StartLocalBattle(string strBattleMode, int nPlayers, int nLimitTime, string strStage = "eID_NORMAL_STAGE_00")
		{
			var game = new HomeGame().Game;
			game.Invoke("GameParam", "SetGameMode", game.Enum("GameDefine+EGAME_MODE", "eLOCAL_BATTLE"));
			game.Invoke("GameParam", "SetBattleMode", game.Enum("EBATTLE_MODE", strBattleMode));
			game.Invoke("GameParam", "GetBattleRuleParam", game.Enum("EBATTLE_MODE", strBattleMode)).Set("m_nLimiteTime", nLimitTime);
			// Player 0 is 1P (mode index 0, character 1), and the rest are CPUs (mode 1, character
			// 2). Each player is its own team, so with nPlayers 2 the teams are 0 and 1.
			for (int i = 0; i < nPlayers; i++)
			{
				object eNo = Enum.ToObject(game.Type("ECHARACTER_NO"), i);
				object cParam = game.Invoke("GameParam", "GetPlayerParam", eNo);
				cParam.Set("m_nModeIndex", i == 0 ? 0 : 1);
				cParam.Set("m_nCharacterID", i == 0 ? 1 : 2);
				cParam.Set("m_nTeamIndex", i);
				game.Invoke("PlayerManager", "JoinPlayer", eNo, Enum.ToObject(game.Type("GamepadInput.GamePad+Index"), i));
				game.Invoke("PlayerManager", "SetPlayerCharacter", eNo, Enum.ToObject(game.Type("Chara.EPLAYER_CHARACTER_ID"), i == 0 ? 1 : 2));
			}
			// All CPUs use eID_AI_POINT, whatever the battle mode.
			game.Invoke("StageManager", "SetStage", game.Enum("Stage.ESTAGE_ID", strStage), game.Enum("CharaAI.ECHARA_AI_ID", "eID_AI_POINT"), 0);
			game.Call("SceneHome", "ChangeBattleScene");
			var cBattle = new BattleGame(game);
			Assert.True(game.RunUntil(() => cBattle.BattleState == "eBATTLE_UPDATE", 900), game.Log);
			return cBattle;
		}

		// ---- 入力 ----
		/// <summary>ボタンを 1 フレーム押して離し、nWait フレーム回す</summary>
		public void Press(string strButton, int nWait = 8)
		{
			// At frame 100, A gives "101 Pad1.A down" and "102 Pad1.A up", a one-frame press,
			// followed by nWait frames of running.
			int nFrame = Game.Frame + 1;
			Game.Call("UnityEngine.Input", "LoadScriptText", nFrame + " Pad1." + strButton + " down\n" + (nFrame + 1) + " Pad1." + strButton + " up\n");
			Run(nWait);
		}

		/// <summary>ボタンを nFrames 押し続けてから離す</summary>
		public void Hold(string strButton, int nFrames)
		{
			int nFrame = Game.Frame + 1;
			// At frame 100 with nFrames 60, the button goes down at 101 and up at 160. Run(61)
			// reaches 161, so the up line has been processed.
			Game.Call("UnityEngine.Input", "LoadScriptText", nFrame + " Pad1." + strButton + " down\n" + (nFrame + nFrames) + " Pad1." + strButton + " up\n");
			Run(nFrames + 1);
		}

		/// <summary>左スティックを倒したままにする(0, 0 で戻す)</summary>
		public void Stick(float fX, float fY)
		{
			int nFrame = Game.Frame + 1;
			// Both axes are set on one frame with no later line, so the stick stays there until
			// Stick(0, 0).
			Game.Call("UnityEngine.Input", "LoadScriptText", nFrame + " Pad1.LeftStickX " + fX + "\n" + nFrame + " Pad1.LeftStickY " + fY + "\n");
			Run(1);
		}

		public void Run(int nFrames)
		{
			// Runs until Game.Frame reaches the target, allowing at most nFrames frames.
			int nEnd = Game.Frame + nFrames;
			Game.RunUntil(() => Game.Frame >= nEnd, nFrames);
		}

		public bool RunUntil(Func<bool> cCondition, int nMaxFrames) { return Game.RunUntil(cCondition, nMaxFrames); }

		// ---- 状態 ----
		static string Seq(object cUtilSequence) { return cUtilSequence.CallOn("GetSequence").ToString(); }

		/// <summary>BattleManager のシーケンス(BattleManager.ESEQ_STATE の名前)</summary>
		public string BattleState { get { return Instance("BattleManager") == null ? "" : Seq(Instance("BattleManager").Get("m_eState")); } }
		/// <summary>SceneBattle のシーケンス</summary>
		public string SceneState
		{
			get
			{
				// Gives an empty string unless the current scene object is a SceneBattle.
				object cScene = Game.Call("ScrapDollSceneManager", "GetCurrentSceneObject");
				return cScene != null && cScene.GetType().Name == "SceneBattle" ? Seq(cScene.Get("m_eState")) : "";
			}
		}
		public float RestTime { get { return (float)Game.Call("BattleManager", "GetCurrentRestTime"); } }
		public float TimeScale { get { return (float)Game.GetStatic("UnityEngine.Time", "timeScale"); } }

		/// <summary>チュートリアルの進行("全体のシーケンス/今のシーケンスの状態")</summary>
		public string Tutorial
		{
			get
			{
				// With no current sequence, only the overall sequence is given, without the
				// "/state" part.
				string str = Game.Call("TutorialManager", "GetCurrentSequence").ToString();
				object cSequence = Instance("TutorialManager").Get("m_cCurrentSequence");
				return cSequence == null ? str : str + "/" + Seq(cSequence.Get("m_eState"));
			}
		}

		object Instance(string strManager)
		{
			// Returns null when IsInstance is false. BattleState checks for that null, while the
			// other readers assume the manager exists.
			return (bool)Game.GetStatic(strManager, "IsInstance") ? Game.GetStatic(strManager, "Instance") : null;
		}

		public object Character(int nNo) { return Game.Call("PlayerManager", "GetCharacter", Enum.ToObject(Game.Type("ECHARACTER_NO"), nNo)); }

		/// <summary>キャラクターのマス(x, z)</summary>
		public int[] Address(int nNo)
		{
			// The address's y field holds the z tile, so { 2, 5 } means x 2, z 5.
			object cAddress = Character(nNo).Get("m_cAddress");
			return new[] { (int)cAddress.Get("x"), (int)cAddress.Get("y") };
		}

		/// <summary>盤面の通常キューブのマス("x,z")と、動いているか・落下中か</summary>
		public string[] Cubes
		{
			get
			{
				// Each cube becomes "x,z", with "F" added while m_bFallFlag is set, for example
				// "2,5F" for a falling cube at (2,5).
				var lst = (IEnumerable)Game.Invoke("TileManager", "GetNormalCubes");
				return lst.Cast<object>().Select(c =>
				{
					object cAddress = c.Get("m_cFieldAddress");
					return cAddress.Get("x") + "," + cAddress.Get("y") + ((bool)c.Get("m_bFallFlag") ? "F" : "");
				}).ToArray();
			}
		}

		public int AliveJunkCount { get { return ((IList)Instance("JunkManager").Get("m_lstAliveJunkList")).Count; } }

		/// <summary>開始演出でレフェリーが飛んで来ている(eREFEREE_FLY)か</summary>
		public bool RefereeFlying { get { return Seq(Instance("BattleManager").Get("m_cBattleStartController").Get("m_eSeqState")) == "eREFEREE_FLY"; } }
		/// <summary>レフェリーの位置("x,y,z")</summary>
		public string RefereePosition
		{
			get
			{
				object v = Instance("BattleManager").Get("m_cBattleStartController").Get("m_cCharaTrans").Get("localPosition");
				// One decimal in invariant culture, so the start reads "6.0,1.5,11.0" whatever the
				// machine's culture.
				return string.Join(",", new[] { "x", "y", "z" }.Select(c => ((float)v.Get(c)).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)));
			}
		}

		public void Dispose() { Game.Dispose(); }
	}

	/// <summary>バトル(開始演出、操作、キューブとガラクタ、時間、ポーズ、終了、サドンデス)</summary>
	public class BattleTests
	{
		[Fact]
		public void LocalBattleRunsFromReadyGoThroughPlayToFinish()
		{
			// A point battle with four players and a 6 second limit.
			using (var battle = BattleGame.StartLocalBattle("ePOINT", 4, 6))
			{
				// 開始演出が終わると 4 人がフィールドのスタート地点に立ち、時間が減り、空からキューブが降ってくる
				Assert.Equal(new[] { 2, 2 }, battle.Address(0));
				Assert.Equal(new[] { 9, 8 }, battle.Address(3));
				// The clock has not moved yet, so it still reads the full 6 seconds.
				Assert.Equal(6.0f, battle.RestTime);
				// レフェリーはスタート位置(6, 1.5, 11)から終わりの位置(-3, 3, 10)まで飛んで来る
				Assert.True(battle.RunUntil(() => battle.RefereeFlying, 60));
				var lstReferee = new List<string>();
				// Records one position per frame while flying. The first entry must be the start,
				// and some entry must equal the end.
				while (battle.RefereeFlying)
				{
					lstReferee.Add(battle.RefereePosition);
					battle.Run(1);
				}
				Assert.Equal("6.0,1.5,11.0", lstReferee.First());
				Assert.Contains("-3.0,3.0,10.0", lstReferee);
				// Allows up to 300 frames for any cube to carry the fall mark.
				Assert.True(battle.RunUntil(() => battle.Cubes.Any(c => c.EndsWith("F")), 300), string.Join(" ", battle.Cubes));
				Assert.InRange(battle.RestTime, 0.1f, 5.9f);

				// 時間切れでバトルが終わり、結果発表へ進む
				Assert.True(battle.RunUntil(() => battle.BattleState == "eRESULT", 300), battle.Game.Log);
				Assert.True(battle.RunUntil(() => battle.SceneState == "eUPDATE_RESULT", 30), battle.SceneState);
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		[Fact]
		public void PushesMoveTheCubeByTheirPowerAndTheFieldEdgeBreaksIt()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 120))
			{
				// (2,2) から上へ歩くと、(2,5) のキューブにぶつかって (2,4) で止まる
				battle.Stick(0f, 1f);
				battle.Run(30);
				battle.Stick(0f, 0f);
				battle.Run(10);
				Assert.Equal(new[] { 2, 4 }, battle.Address(0));
				Assert.Contains("2,5", battle.Cubes);

				// 押す(A)は 2 マス、小押し(B)は 1 マス動かす
				battle.Press("A", 40);
				Assert.Contains("2,7", battle.Cubes);
				battle.Stick(0f, 1f);
				battle.Run(20);
				battle.Stick(0f, 0f);
				battle.Run(10);
				Assert.Equal(new[] { 2, 6 }, battle.Address(0));
				battle.Press("B", 40);
				Assert.Contains("2,8", battle.Cubes);
				Assert.DoesNotContain("2,7", battle.Cubes);

				// 溜めて押すとフィールドの端まで飛んで壊れ、ガラクタが散らばる
				battle.Stick(0f, 1f);
				battle.Run(15);
				battle.Stick(0f, 0f);
				battle.Hold("A", 60);
				Assert.True(battle.RunUntil(() => !battle.Cubes.Any(c => c.StartsWith("2,")), 60), string.Join(" ", battle.Cubes));
				Assert.True(battle.AliveJunkCount > 0);
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		[Fact]
		public void PauseStopsTheTimeAndTheTimeUpOfASurvivalStartsSuddenDeath()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 10))
			{
				// 残り時間がフィーバーの時間(このステージは 45 秒)より短いので始まるとすぐフィーバー
				battle.Run(30);
				Assert.True((bool)battle.Game.Call("BattleManager", "IsFerverTime"));
				Assert.InRange(battle.RestTime, 8.5f, 9.5f);

				// スタートでポーズ: 時間が止まり、A で再開すると進む
				battle.Press("Start", 4);
				Assert.Equal("eBATTLE_PAUSE", battle.BattleState);
				float fPaused = battle.RestTime;
				battle.Run(60);
				Assert.Equal(fPaused, battle.RestTime);
				Assert.Equal(0f, battle.TimeScale);
				battle.Press("A", 4);
				Assert.Equal("eBATTLE_UPDATE", battle.BattleState);
				battle.Run(30);
				Assert.True(battle.RestTime < fPaused);

				// 半分で折り返し、0 で終わる。2 人ともライフが残っているのでサドンデスとしてやり直す
				Assert.True(battle.RunUntil(() => (bool)battle.Game.Call("BattleManager", "IsHalfTime"), 150));
				Assert.True(battle.RunUntil(() => battle.BattleState == "eRESULT", 200), battle.Game.Log);
				Assert.True(battle.RunUntil(() => (bool)battle.Game.Call("BattleManager", "IsSuddenDeath"), 30));
				Assert.True(battle.RunUntil(() => battle.BattleState == "eBATTLE_UPDATE", 300), battle.SceneState);
				Assert.Equal(1, (int)battle.Character(0).CallOn("GetPlayerHpStock"));
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		[Fact]
		public void SuddenDeathOfFourNarrowsTheWholeFieldEdgeAndEndsInTheResult()
		{
			// 選べる一番短い制限時間(1 分)のサバイバルを 1P と CPU 3 体で
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 4, 60))
			{
				// 時間切れで 4 人とも残っていればサドンデス
				Assert.True(battle.RunUntil(() => battle.BattleState == "eRESULT", 2000), battle.Game.Log);
				Assert.All(Enumerable.Range(0, 4), i => Assert.True((bool)battle.Character(i).Get("m_bIsAliveFlag")));
				Assert.True(battle.RunUntil(() => (bool)battle.Game.Call("BattleManager", "IsSuddenDeath"), 30));

				// 左右の端から 2 列ずつ(BATTLE_STAGE_NARROW_COUNT)金属ブロックで埋まり、最後の 1 人が決まって結果発表へ
				Assert.True(battle.RunUntil(() => battle.SceneState == "eUPDATE_RESULT", 4000), battle.Game.Log);
				// Columns 0, 1, 10 and 11 must be metal for every z from 0 to 10.
				foreach (int nX in new[] { 0, 1, 10, 11 })
				{
					Assert.All(Enumerable.Range(0, 11), nZ => Assert.True((bool)battle.Game.Call("TileManager", "ExistMetalCubeObject", nX, nZ), nX + "," + nZ));
				}
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		/// <summary>観客のボム(トップのキャラに投げる)は誰も押さず、落ちたマスに立っているキャラだけがスタンする</summary>
		[Fact]
		public void AudienceBombStunsOnlyTheDollStandingOnItsTile()
		{
			using (var battle = BattleGame.StartLocalBattle("ePOINT", 2, 60))
			{
				// The bomb is thrown at character 0. Character 0 must be stunned on its own tile
				// within 300 frames, while character 1, on another tile, is not.
				int[] aAddress = battle.Address(0);
				battle.Game.GetStatic("AudienceManager", "Instance").CallOn("TopCharacterThrow", battle.Character(0));
				Assert.True(battle.RunUntil(() => battle.Character(0).Get("m_eState").ToString() == "eSTUN", 300), string.Join(",", battle.Address(0)));
				Assert.Equal(aAddress, battle.Address(0));
				Assert.NotEqual(aAddress, battle.Address(1));
				Assert.NotEqual("eSTUN", battle.Character(1).Get("m_eState").ToString());
				Assert.Equal(0, battle.Game.ExceptionCount);
			}
		}

		/// <summary>プールのガラクタ(プレハブを Instantiate した複製)は、プレハブの速度カーブのキーをそのまま持つ</summary>
		[Fact]
		public void PooledJunkKeepsThePrefabsSpeedCurve()
		{
			using (var battle = BattleGame.StartLocalBattle("eSURVIVAL", 2, 60))
			{
				// The first junk is element 0 of the first array in m_dicJunkObjects.
				object cJunk = ((Array)((IDictionary)battle.Game.GetStatic("JunkManager", "Instance").Get("m_dicJunkObjects")).Values.Cast<object>().First()).GetValue(0);
				var aPools = (Array)battle.Game.GetStatic("ObjectPoolManager", "Instance").Get("m_aPools");
				// Its prefab is the pool's m_Self whose name plus "(Clone)" equals the junk's
				// name.
				object cPrefab = aPools.Cast<object>().Select(p => p.Get("m_Self")).First(go => (string)go.Get("name") + "(Clone)" == (string)cJunk.Get("name"));
				object cPrefabCurve = cPrefab.CallOn("GetComponent", battle.Game.Type("JunkObject")).Get("m_cSpeedCurve");
				// The prefab curve has 2 keys, and the junk's keys must equal them element by
				// element.
				Assert.Equal(2, (int)cPrefabCurve.Get("length"));
				Assert.Equal(cPrefabCurve.Get("keys"), cJunk.Get("m_cSpeedCurve").Get("keys"));
			}
		}
	}
}
