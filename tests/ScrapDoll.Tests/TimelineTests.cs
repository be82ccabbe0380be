/*
 * Tests timeline events played by TimelineEventManager and the timeline editor scene, all through
 * GameRun reflection. Event tests start the boss events from a real mission flow, from a local
 * battle, or by a direct PlayEvent call. They check time scale, camera, actor positions, and sound
 * and effect actors while the event plays and after it ends. Editor tests load the editor scene
 * over the title, add keys through AddKey, read them back with Keys, and save and reload an event.
 * One test drives a single event actor's interpolation with hand-built curves.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>タイムラインイベントとタイムラインエディター</summary>
	public class TimelineTests
	{
		const string EDITOR_SCENE = "TimelineEditorScene";

		/// <summary>タイトルまで進めてエディターのシーンを加算読み込みする</summary>
		static GameRun OpenEditor()
		{
			var game = new GameRun();
			// The scene is loaded in Additive mode, which keeps the title loaded. The (string,
			// LoadSceneMode) overload is picked explicitly because LoadScene has other overloads.
			Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 900), game.Log);
			Type tMode = game.Type("UnityEngine.SceneManagement.LoadSceneMode");
			game.Type("UnityEngine.SceneManagement.SceneManager").GetMethod("LoadScene", new[] { typeof(string), tMode })
				.Invoke(null, new[] { EDITOR_SCENE, game.Enum("UnityEngine.SceneManagement.LoadSceneMode", "Additive") });
			game.Run(2);
			return game;
		}

		/// <summary>
		/// Calls a static getter of TimelineEditorManager by name and returns the editor part it
		/// yields.
		/// </summary>
		static object Editor(GameRun game, string strGetter) { return game.Call("LANROLIA.TimelineEditorManager", strGetter); }

		/// <summary>コマンドメニューでコマンドとサブコマンドを選び、選んでいる時間にキーを打つ</summary>
		static void AddKey(GameRun game, int nCommand, int nSubCommand, float fTime)
		{
			// The add button uses whatever command and time are currently selected, so the
			// command, the sub command and the time are set before AddKey.
			object cCommandMenu = Editor(game, "GetCommandMenu");
			cCommandMenu.CallOn("OnTopCommandClick", nCommand);
			cCommandMenu.CallOn("OnSubCommandClick", nSubCommand);
			Editor(game, "GetTimeAxis").CallOn("SetPlayingTime", fTime);
			Editor(game, "GetPlayableMenu").CallOn("AddKey");
		}

		static void Click(object cButton)
		{
			// Invokes the button's onClick event directly, as a click would, without going through
			// input.
			object cEvent = cButton.GetType().GetProperty("onClick").GetValue(cButton);
			cEvent.GetType().GetMethod("Invoke").Invoke(cEvent, null);
		}

		static object Vector(GameRun game, float x, float y, float z) { return Activator.CreateInstance(game.Type("UnityEngine.Vector3"), x, y, z); }
		/// <summary>
		/// Reads one component, such as "y", from a boxed Vector3 by field name.
		/// </summary>
		static float Axis(object vValue, string strAxis) { return (float)vValue.GetType().GetField(strAxis).GetValue(vValue); }
		static object Prop(object o, string strName) { return o.GetType().GetProperty(strName).GetValue(o); }
		static void SetProp(object o, string strName, object cValue) { o.GetType().GetProperty(strName).SetValue(o, cValue); }

		/// <summary>トラックごとのキー: "アクター名/挙動名" → キー(時間順)</summary>
		static object[] Keys(GameRun game, int nActor, int nBehaviour)
		{
			// nActor indexes the editor's actor tracks and nBehaviour a behaviour track inside
			// that actor. The key data comes back in the key table's order.
			IList lstActor = (IList)Editor(game, "GetTrackAxis").CallOn("GetActorTrackList");
			object cBehaviour = ((IList)lstActor[nActor].Get("m_lstBehaviourTrackList"))[nBehaviour];
			return ((IList)cBehaviour.Get("m_lstKeyObjTable")).Cast<object>().Select(k => k.CallOn("GetKeyData")).ToArray();
		}

		// コマンドメニューの並び(TimelineDefine.COMMAND_LIST)
		const int COMMAND_CAMERA = 2, COMMAND_EFFECT = 3, COMMAND_OTHER_ACTOR = 7, COMMAND_TRANSFORM = 10, COMMAND_OTHER = 12;

		/// <summary>イベントのアクター表(TimelineEventManager に登録されたもの)から種類とトラックで探す</summary>
		static object EventActor(GameRun game, string strCommand, Func<object, bool> cMatch)
		{
			// The table is keyed by the command enum's int value. The first actor accepted by
			// cMatch is returned, or null if none is.
			IDictionary dicActor = (IDictionary)game.GetStatic("TimelineEventManager", "s_dicEventActorTable");
			int nCommand = (int)game.Enum("LANROLIA.ECOMMAND_TYPE", strCommand);
			return ((IList)dicActor[nCommand]).Cast<object>().FirstOrDefault(cMatch);
		}

		/// <summary>SceneBattle のシーケンス名</summary>
		static string BattleScene(GameRun game)
		{
			Array aScene = (Array)game.Call("UnityEngine.Object", "FindObjectsOfType", game.Type("SceneBattle"));
			// Returns an empty string when no SceneBattle exists, so the check can be polled
			// before the battle scene is built.
			return aScene.Length == 0 ? "" : aScene.GetValue(0).Get("m_eState").CallOn("GetSequence").ToString();
		}

		[Fact]
		public void BossMissionStartEventPlaysThroughAndTheBossBattleBegins()
		{
			using (var home = new HomeGame())
			{
				GameRun game = home.Game;

				// ミッションのノーマルで 2 ステージをクリアした状態からバトルへ(3 ステージ目はボス戦)
				home.Press("A");
				home.WaitHome("eMISSION");
				home.Press("A");
				home.WaitHome("eBATTLE_PREPARE");
				// Two clears before starting put the mission at its third stage, the boss battle.
				game.Call("MissionManager", "ClearMission");
				game.Call("MissionManager", "ClearMission");
				// Presses A up to 20 times and waits up to 30 frames after each press. If eBATTLE
				// is never reached, the following asserts fail.
				for (int i = 0; i < 20 && game.CurrentScene != "eBATTLE"; i++)
				{
					home.Press("A");
					game.RunUntil(() => game.CurrentScene == "eBATTLE", 30);
				}
				Assert.True(game.RunUntil(() => (bool)game.Call("TimelineEventManager", "IsPlaying"), 600), game.Log);
				// The event is expected during SceneBattle's eUPDATE_BOSS_EVENT sequence.
				Assert.Equal("eUPDATE_BOSS_EVENT", BattleScene(game));
				object cCamera = game.Call("CameraManager", "GetBattleCamera").Get("transform");
				// Saved so that the camera's z can be compared after the event restores it.
				object vCameraBefore = cCamera.Get("localPosition");

				// ボスロボ(トラック 4)が 2 秒かけて降り、着地でスローモーションと着地の SE
				object cBoss = game.Call("EnemyManager", "GetBossCharcter").Get("transform");
				// 30 frames into the 2 s descent, the boss is still between 6 and 9 high, and the
				// camera's z has already moved.
				game.Run(30);
				Assert.InRange(Axis(cBoss.Get("localPosition"), "y"), 6f, 9f);
				Assert.NotEqual(Axis(vCameraBefore, "z"), Axis(cCamera.Get("localPosition"), "z"));
				// A time scale below 1 marks the landing. Two frames later the boss is at y = 0,
				// and the SE actor with id 62 holds a handle other than -1.
				Assert.True(game.RunUntil(() => (float)game.GetStatic("UnityEngine.Time", "timeScale") < 1f, 60));
				game.Run(2);
				Assert.Equal(0f, Axis(cBoss.Get("localPosition"), "y"), 3);
				Assert.NotEqual(-1, EventActor(game, "eSE", a => (int)a.Get("m_nSoundEffectId") == 62).Get("m_nHandle"));

				// 終わるとカメラと時間は元に戻り、ボスを戦いの位置に置いてバトルが始まる
				Assert.True(game.RunUntil(() => !(bool)game.Call("TimelineEventManager", "IsPlaying"), 300));
				// After the event, the time scale is exactly 1 and the camera's z matches the
				// saved value to 3 decimals. The battle then reaches eUPDATE_BATTLE with the boss
				// at z = 7.5.
				Assert.Equal(1f, game.GetStatic("UnityEngine.Time", "timeScale"));
				Assert.Equal(Axis(vCameraBefore, "z"), Axis(cCamera.Get("localPosition"), "z"), 3);
				Assert.True(game.RunUntil(() => BattleScene(game) == "eUPDATE_BATTLE", 120), BattleScene(game));
				Assert.Equal(7.5f, Axis(cBoss.Get("localPosition"), "z"), 3);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void BossVictoryEventPlaysThroughInABattleAndHandsTheSceneBack()
		{
			using (BattleGame battle = BattleGame.StartLocalBattle("ePOINT", 2, 120))
			{
				GameRun game = battle.Game;

				// BattleResultManager のボス勝利と同じく、プレイヤーをトラック 1 から割り当てて、戻さない指定で再生する
				object[] aChara = ((Array)game.Call("PlayerManager", "GetCharacters")).Cast<object>()
					.Where(d => !(bool)d.Get("m_bNullCharacter")).Select(d => d.Get("m_cCharacter")).ToArray();
				// The original parents are kept to check that the event puts each character back
				// under its own parent.
				object[] aParent = aChara.Select(c => c.Get("transform").Get("parent")).ToArray();
				for (int i = 0; i < aChara.Length; i++)
				{
					// Character i takes track 1 + i, so the first player is on track 1.
					aChara[i].CallOn("GetTimelineActor").CallOn("PlayableActor", 1 + i);
				}
				// PlayEvent is found as its three-parameter overload, and false is the no-restore
				// option named above.
				MethodInfo cPlay = game.Type("TimelineEventManager").GetMethods().First(m => m.Name == "PlayEvent" && m.GetParameters().Length == 3);
				cPlay.Invoke(null, new object[] { Vector(game, 0f, 0f, 0f), "lanrolia_mission_boss_victory", false });
				Assert.True(game.RunUntil(() => (bool)game.Call("TimelineEventManager", "IsPlaying"), 5));

				// 始めはスローモーション、プレイヤーは並び、カメラはキーの間を動き、BGM・SE・エフェクトが鳴る
				battle.Run(15);
				object cCamera = game.Call("CameraManager", "GetBattleCamera").Get("transform");
				// 15 frames in, the scale is between 0.5 and 0.8, the camera's z lies between its
				// keys, and the two players stand at x = 3.5 and x = 5.0.
				Assert.InRange((float)game.GetStatic("UnityEngine.Time", "timeScale"), 0.5f, 0.8f);
				Assert.InRange(Axis(cCamera.Get("localPosition"), "z"), -3.9f, -3.1f);
				Assert.Equal(3.5f, Axis(aChara[0].Get("transform").Get("position"), "x"), 3);
				Assert.Equal(5.0f, Axis(aChara[1].Get("transform").Get("position"), "x"), 3);
				Assert.Equal("eID_SND_BGM_LP_RESULT_START", game.Call("SoundManager", "GetPlayBGMID").ToString());
				Assert.NotEqual(-1, EventActor(game, "eSE", a => (int)a.Get("m_nSoundEffectId") == 64).Get("m_nHandle"));
				// The effect actor with id 166 must be one assigned to the event.
				Assert.NotNull(EventActor(game, "eEFFECT", a => (bool)a.CallOn("IsPlayableActor") && (int)a.Get("m_nEffectId") == 166));

				// 終われば時間は戻り、キャラクターは元の親に戻ってイベントから外れ、紙芝居(クリア)が始まっている
				Assert.True(game.RunUntil(() => !(bool)game.Call("TimelineEventManager", "IsPlaying"), 300));
				Assert.Equal(1f, game.GetStatic("UnityEngine.Time", "timeScale"));
				// The camera's z ends at 0, not at a value saved before the event.
				Assert.Equal(0f, Axis(cCamera.Get("localPosition"), "z"), 3);
				for (int i = 0; i < aChara.Length; i++)
				{
					Assert.Same(aParent[i], aChara[i].Get("transform").Get("parent"));
					Assert.False((bool)aChara[i].CallOn("GetTimelineActor").CallOn("IsPlayableActor"));
				}
				// IsMissionStoryEnd false means the clear story is still running after the event
				// handed the scene back.
				Assert.False((bool)game.Call("UIUtility", "IsMissionStoryEnd"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void EditorKeysACameraPlaysItAndSavesAndLoadsTheEvent()
		{
			using (GameRun game = OpenEditor())
			{
				// Saving writes both files, and finally deletes them even when an assert fails.
				string strSaved = Path.Combine(AppContext.BaseDirectory, "Resources", "Assets", "ImportAssets", "LANROLIAEditor", "EventData", "test_editor_event.asset");
				string strGame = Path.Combine(AppContext.BaseDirectory, "Resources", "Assets", "Resources", "event_data", "test_editor_event.asset");
				try
				{
					// カメラアクターを置き、0 秒と 1 秒に座標のキー(置いた位置)、時間アクターに 0.5 秒で半分の速さのキー
					object cCamera = Prop(game.Call("LANROLIA.TimelineControlCamera", "GetInstance"), "transform");
					// The camera actor comes first, then position keys at 0 s and 1 s. The camera
					// is moved to (0, 6, -3) between them, so the 1 s key holds y = 6. The other
					// actor then gets time keys at 0.5 s and 1 s.
					AddKey(game, COMMAND_CAMERA, 0, 0f);
					AddKey(game, COMMAND_TRANSFORM, 0, 0f);
					SetProp(cCamera, "localPosition", Vector(game, 0f, 6f, -3f));
					AddKey(game, COMMAND_TRANSFORM, 0, 1f);
					AddKey(game, COMMAND_OTHER_ACTOR, 0, 0f);
					AddKey(game, COMMAND_OTHER, 0, 0.5f);
					AddKey(game, COMMAND_OTHER, 0, 1f);
					// The second actor's first track is the time track. Its first key, at 0.5 s,
					// gets time scale 0.5 written straight into its field.
					object cSlow = Keys(game, 1, 0)[0];
					cSlow.GetType().GetField("m_fTimeScale").SetValue(cSlow, 0.5f);

					// 再生: カメラは 0 秒の位置から動き出し、0.5 秒を過ぎると時間がゆっくりになり、終われば元の速さ
					object cPlayableMenu = Editor(game, "GetPlayableMenu");
					Click(cPlayableMenu.Get("m_cPlayButton"));
					Assert.True((bool)game.Call("LANROLIA.TimelinePlayableMenu", "IsPlaying"));
					// After 9 frames, y must lie between 1.5 and 2.1, so the camera has left its 0
					// s position but is still short of 6.
					game.Run(9);
					float fY = Axis(Prop(cCamera, "localPosition"), "y");
					Assert.InRange(fY, 1.5f, 2.1f);
					Assert.True(game.RunUntil(() => (float)game.GetStatic("UnityEngine.Time", "timeScale") < 1f, 30));
					Assert.True(game.RunUntil(() => !(bool)game.Call("LANROLIA.TimelinePlayableMenu", "IsPlaying"), 300));
					// At the end, the camera rests at the last key's y = 6 and the time scale is
					// back to 1.
					Assert.Equal(6f, Axis(Prop(cCamera, "localPosition"), "y"), 3);
					Assert.Equal(1f, game.GetStatic("UnityEngine.Time", "timeScale"));

					// 名前をつけて保存(エディター用とゲーム用)、ロード一覧から選んで読み直す
					object cMenu = Editor(game, "GetMenu");
					// Save As takes the name from the input field. The game file must contain that
					// name as the m_strFilename entry.
					SetProp(cMenu.Get("m_cSaveAsNameInput"), "text", "test_editor_event");
					Click(cMenu.Get("m_cSaveAsDecideButton"));
					Assert.True(File.Exists(strGame));
					Assert.Contains("\"m_strFilename\":\"test_editor_event\"", File.ReadAllText(strGame));
					Click(cMenu.Get("m_cLoadButton"));
					// The load list's node whose object name starts with the saved file name is
					// clicked through its Button, found via GetComponent closed over Button.
					object cNode = ((IList)cMenu.Get("m_lstLoadNodeList")).Cast<object>()
						.Select(n => n.Get("m_cObj")).First(o => o.ToString().StartsWith("test_editor_event.asset"));
					MethodInfo cGetButton = cNode.GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(game.Type("UnityEngine.UI.Button"));
					Click(cGetButton.Invoke(cNode, null));

					// The round trip must keep 2 actor tracks, position keys at 0 s and 1 s with y
					// = 6 on the second key, and time scales of 0.5 and 1.
					Assert.Equal("test_editor_event", game.GetStatic("LANROLIA.TimelineEditorManager", "s_strLoadFilename"));
					Assert.Equal(2, ((IList)Editor(game, "GetTrackAxis").CallOn("GetActorTrackList")).Count);
					object[] aPos = Keys(game, 0, 0);
					Assert.Equal(new[] { 0f, 1f }, aPos.Select(k => (float)k.Get("m_fTime")));
					Assert.Equal(6f, Axis(aPos[1].Get("m_vValue"), "y"));
					Assert.Equal(new[] { 0.5f, 1f }, Keys(game, 1, 0).Select(k => (float)k.Get("m_fTimeScale")));
					Assert.Equal(0, game.ExceptionCount);
				}
				finally
				{
					File.Delete(strSaved);
					File.Delete(strGame);
				}
			}
		}

		[Fact]
		public void EditorKeysStayInTimeOrderAndAKeyAtTheSameTimeIsReplaced()
		{
			using (GameRun game = OpenEditor())
			{
				object cCamera = Prop(game.Call("LANROLIA.TimelineControlCamera", "GetInstance"), "transform");
				// Keys go in at 2, 0.5, 1.234 and again 0.5 s, with camera x at 0, 1, 2 and 3. The
				// 2 s key keeps x = 0, 1.234 s is stored as 1.23 s, and the second 0.5 s key
				// replaces the first. In time order that gives times 0.5, 1.23, 2 and x values 3,
				// 2, 0.
				AddKey(game, COMMAND_CAMERA, 0, 0f);
				AddKey(game, COMMAND_TRANSFORM, 0, 2f);
				SetProp(cCamera, "localPosition", Vector(game, 1f, 0f, 0f));
				AddKey(game, COMMAND_TRANSFORM, 0, 0.5f);
				SetProp(cCamera, "localPosition", Vector(game, 2f, 0f, 0f));
				AddKey(game, COMMAND_TRANSFORM, 0, 1.234f);
				SetProp(cCamera, "localPosition", Vector(game, 3f, 0f, 0f));
				AddKey(game, COMMAND_TRANSFORM, 0, 0.5f);

				// 時間は 0.01 秒単位、並びは時間順、同じ時間は後から打った値
				object[] aKeys = Keys(game, 0, 0);
				Assert.Equal(new[] { 0.5f, 1.23f, 2f }, aKeys.Select(k => (float)k.Get("m_fTime")));
				Assert.Equal(new[] { 3f, 2f, 0f }, aKeys.Select(k => Axis(k.Get("m_vValue"), "x")));

				// エフェクトのコマンドはプレハブのファイルがなくても選べる
				AddKey(game, COMMAND_EFFECT, 0, 0f);

				// イベントの制御はイベントの種類で登録したものが取れる
				Assert.NotNull(game.Call("LANROLIA.TimelineControlEvent", "GetInstance"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void EventActorsMoveBetweenKeysAlongTheCurve()
		{
			using (var game = new GameRun())
			{
				Assert.True(game.RunUntil(() => game.CurrentScene == "eTITLE", 900), game.Log);
				// The GameObject and its TimelineEventObjectActor are made by reflection. One
				// frame runs before the actor is put on track 1 and started.
				object cObject = Activator.CreateInstance(game.Type("UnityEngine.GameObject"), "EventObject");
				MethodInfo cAdd = cObject.GetType().GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(game.Type("TimelineEventObjectActor"));
				object cActor = cAdd.Invoke(cObject, null);
				game.Run(1);
				cActor.CallOn("PlayableActor", 1);
				cActor.CallOn("PlayTimeline");
				object cTrans = Prop(cActor, "transform");

				// 直線のカーブ: 1 秒のうち 0.5 秒で半分
				Type tCurve = game.Type("UnityEngine.AnimationCurve");
				MethodInfo cLinear = tCurve.GetMethod("Linear");
				// SetMovePosition takes three curves, and here all three are the same linear 0→1
				// curve. After 15 frames, about 0.5 s, x is 5 within 0.01.
				Array aLinear = Array.CreateInstance(tCurve, 3);
				for (int i = 0; i < 3; i++) aLinear.SetValue(cLinear.Invoke(null, new object[] { 0f, 0f, 1f, 1f }), i);
				cActor.CallOn("SetMovePosition", Vector(game, 0f, 0f, 0f), Vector(game, 10f, 0f, 0f), 1f, aLinear);
				game.Run(15);
				Assert.Equal(5f, Axis(Prop(cTrans, "localPosition"), "x"), 2);

				// ゆっくり始まるカーブ: 0.2 秒では直線より手前(3t^2 - 2t^3)
				Type tKey = game.Type("UnityEngine.Keyframe");
				Array aKeys = Array.CreateInstance(tKey, 2);
				// Zero tangents at both ends give 3t^2 − 2t^3. At t = 0.2 this is 3·0.04 − 2·0.008
				// = 0.104, so x = 1.04 after 6 frames.
				aKeys.SetValue(Activator.CreateInstance(tKey, 0f, 0f, 0f, 0f), 0);
				aKeys.SetValue(Activator.CreateInstance(tKey, 1f, 1f, 0f, 0f), 1);
				Array aEase = Array.CreateInstance(tCurve, 3);
				for (int i = 0; i < 3; i++) aEase.SetValue(Activator.CreateInstance(tCurve, new object[] { aKeys }), i);
				cActor.CallOn("SetMovePosition", Vector(game, 0f, 0f, 0f), Vector(game, 10f, 0f, 0f), 1f, aEase);
				game.Run(6);
				Assert.Equal(1.04f, Axis(Prop(cTrans, "localPosition"), "x"), 2);

				// 角度は近い回り方(350 度から 10 度は 0 度を通る)、時間を過ぎれば次のキーの値
				cActor.CallOn("SetMoveAngle", Vector(game, 0f, 350f, 0f), Vector(game, 0f, 10f, 0f), 1f, aLinear);
				game.Run(15);
				float fAngle = Axis(Prop(cTrans, "localEulerAngles"), "y");
				Assert.True(fAngle < 1f || fAngle > 359f, fAngle.ToString());
				// 20 more frames pass the 1 s end, so the actor holds the end values: angle y = 10
				// and, from the earlier move, x = 10.
				game.Run(20);
				Assert.Equal(10f, Axis(Prop(cTrans, "localEulerAngles"), "y"), 2);
				Assert.Equal(10f, Axis(Prop(cTrans, "localPosition"), "x"), 3);
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		[Fact]
		public void SkippingAnEventRestoresTheTimeScaleAndAZeroScaleComesBackAsOne()
		{
			using (GameRun game = SystemsTestUtil.StartAtHome())
			{
				EventPlayer cPlayer = new EventPlayer(game);

				// 無い名前は再生しない
				cPlayer.Play("no_such_event");
				game.Run(2);
				Assert.False((bool)game.Call("TimelineEventManager", "IsPlaying"));

				// For each earlier scale, playing sets Time.timeScale to 1 and the event lasts 6.
				// StopEvent restores the earlier scale, except that 0 comes back as 1.
				foreach (float fBefore in new[] { 0.5f, 0f })
				{
					game.SetStatic("UnityEngine.Time", "timeScale", fBefore);
					cPlayer.Play("lanrolia_mission_boss_start");
					Assert.True(game.RunUntil(() => (bool)game.Call("TimelineEventManager", "IsPlaying"), 10));
					Assert.Equal(1f, game.GetStatic("UnityEngine.Time", "timeScale"));
					Assert.Equal(6f, game.Call("TimelineEventManager", "GetPlayableTime"));
					game.Call("TimelineEventManager", "StopEvent");
					Assert.False((bool)game.Call("TimelineEventManager", "IsPlaying"));
					Assert.Equal(fBefore == 0f ? 1f : fBefore, game.GetStatic("UnityEngine.Time", "timeScale"));
					// One frame runs between rounds before the next play.
					game.Run(1);
				}
				Assert.Equal(0, game.ExceptionCount);
			}
		}

		/// <summary>TimelineEventManager.PlayEvent(ref Vector3, string, bool) の呼び出し</summary>
		sealed class EventPlayer
		{
			readonly GameRun m_cGame;
			public EventPlayer(GameRun game) { m_cGame = game; }
			public void Play(string strName)
			{
				// The three-parameter PlayEvent is looked up on every call and is given the
				// origin, the name and true.
				MethodInfo cPlay = m_cGame.Type("TimelineEventManager").GetMethods().First(m => m.Name == "PlayEvent" && m.GetParameters().Length == 3);
				cPlay.Invoke(null, new object[] { Vector(m_cGame, 0f, 0f, 0f), strName, true });
			}
		}
	}
}
