/*
 * Drives the game through GameRun reflection helpers to check pooled effects, hit stop, battle
 * post-processing, camera shake and shared asset loading. Each test starts at the tutorial battle
 * through StartBattle, at home, or on a bare GameRun, then advances frames with Run or RunUntil
 * and reads state back by member name. Effects are started through Play, which always spawns at
 * (1, 0, 2) and returns a handle that later calls pass back to EffectManager. A handle of -1 means
 * nothing was played.
 */
using System;
using System.Collections;
using Xunit;

namespace ScrapDoll.Tests
{
	/// <summary>エフェクト、ヒットストップ、カメラ</summary>
	public class EffectTests
	{
		/// <summary>新しいゲームのチュートリアルバトルが始まるところまで</summary>
		static GameRun StartBattle()
		{
			// Pressing A on the title leads into a new game; the wait allows up to 900 frames for
			// a BattleManager instance and shows the log if none appears.
			var game = new GameRun(SystemsTestUtil.PRESS_A_ON_TITLE);
			Assert.True(game.RunUntil(() => (bool)game.GetStatic("BattleManager", "IsInstance"), 900), game.Log);
			// Two extra frames run after the instance appears, before any test touches the battle
			// managers.
			game.Run(2);
			return game;
		}

		static object Vector(GameRun game, float x, float y, float z)
		{
			// The vector is built from the game's own Vector3 type, so it compares by value with
			// positions read back by reflection.
			return Activator.CreateInstance(game.Type("UnityEngine.Vector3"), x, y, z);
		}

		static int Play(GameRun game, string strID, bool bTimeScale = true, bool bAddOnShort = true)
		{
			// The returned int is a pool index, as the pool test shows when a newly added slot's
			// handle equals the old pool count.
			return (int)game.Invoke("EffectManager", "PlayEffect", game.Enum("Effect.EEFFECTID", strID), Vector(game, 1f, 0f, 2f), bTimeScale, bAddOnShort);
		}

		static bool Active(GameRun game, int nHandle) { return (bool)game.Call("EffectManager", "IsActive", nHandle); }

		/// <summary>
		/// Reads the private pool list's length, which shows whether PlayEffect had to grow the
		/// pool.
		/// </summary>
		static int PoolCount(GameRun game) { return ((IList)game.GetStatic("EffectManager", "Instance").Get("m_lstEffectPool")).Count; }

		static float TimeScale(GameRun game) { return (float)game.GetStatic("UnityEngine.Time", "timeScale"); }

		[Fact]
		public void InBattleAnEffectIsPlayedAndStoppedAHitStopSlowsTimeThePostEffectIsSetAndTheCameraShakes()
		{
			using (var game = StartBattle())
			{
				int nHandle = Play(game, "eID_HIT_CUBE");
				object cData = game.Invoke("EffectManager", "GetEffectData", nHandle);
				Assert.Equal(Vector(game, 1f, 0f, 2f), cData.Get("m_cTransform").Get("position"));
				game.Run(10);
				Assert.True(Active(game, nHandle));
				// StopEffect returns true here. It also clears m_bActive and parks the transform
				// at GlobalParam.s_vDisablePos3 instead of leaving it at (1, 0, 2).
				Assert.True((bool)game.Invoke("EffectManager", "StopEffect", nHandle));
				Assert.False((bool)cData.Get("m_bActive"));
				Assert.Equal(game.GetStatic("GlobalParam", "s_vDisablePos3"), cData.Get("m_cTransform").Get("position"));

				// The second argument, 0.1, becomes Time.timeScale at once, and the scale must be
				// back to exactly 1 within 10 frames.
				game.Call("HitStopController", "StartHitStop", 0.2f, 0.1f);
				Assert.Equal(0.1f, TimeScale(game));
				Assert.True(game.RunUntil(() => TimeScale(game) == 1f, 10));
				Assert.False((bool)game.Call("HitStopController", "IsHitStopPlaying"));

				Assert.Equal("eBATTLE", game.Call("CameraManager", "GetCurrentCameraType").ToString());
				object cPost = game.Call("CameraManager", "GetBattleCamera").CallOn("GetMainCameraPostProcessingBehaviour");
				// The profile may still be null when the camera exists, so the test waits up to
				// 300 frames before checking the vignette.
				Assert.True(game.RunUntil(() => cPost.Get("profile") != null, 300));
				Assert.NotNull(cPost.Get("profile").Get("vignette"));
				object cCamera = game.Call("CameraManager", "GetBattleCamera").Get("transform");
				object vDefault = cCamera.Get("localPosition");
				// The shake must move the local position within 2 frames and restore it exactly to
				// the saved default within 10 more.
				game.Call("CameraManager", "PlayBattleCameraShake");
				game.Run(2);
				Assert.NotEqual(vDefault, cCamera.Get("localPosition"));
				game.Run(10);
				Assert.Equal(vDefault, cCamera.Get("localPosition"));
				Assert.True(game.ExceptionCount == 0, game.Log);
			}
		}

		/// <summary>
		/// 同じエフェクトのプール(HIT_CUBE は 8 個)が尽きると、bAddOnShort が無ければ再生せず、あれば 1 つ足して再生する
		/// </summary>
		[Fact]
		public void WhenThePoolRunsOutAnEffectIsAddedOnlyIfAsked()
		{
			using (var game = SystemsTestUtil.StartAtHome())
			{
				// nPool is the size before playing. The eight plays then take all eight HIT_CUBE
				// slots.
				int nPool = PoolCount(game);
				for (int i = 0; i < 8; i++)
				{
					Assert.True(Play(game, "eID_HIT_CUBE") >= 0);
				}
				// With bAddOnShort false, a ninth play returns -1 and the pool keeps its size.
				// With true, the new slot is appended, so its handle equals nPool and the count
				// becomes nPool + 1.
				Assert.Equal(-1, Play(game, "eID_HIT_CUBE", true, false));
				Assert.Equal(nPool, PoolCount(game));
				Assert.Equal(nPool, Play(game, "eID_HIT_CUBE", true, true));
				Assert.Equal(nPool + 1, PoolCount(game));
			}
		}

		/// <summary>ループしないエフェクトはデータベースの終了時間(HIT_CUBE 1 秒、APPEAL_RARE 2 秒)で終わり、同じ枠がまた使われる</summary>
		[Fact]
		public void AnEffectEndsAtItsEndTime()
		{
			using (var game = SystemsTestUtil.StartAtHome())
			{
				int nShort = Play(game, "eID_HIT_CUBE");
				int nLong = Play(game, "eID_APPEAL_RARE");
				int[] aEnd = { 0, 0 };
				// Frames are stepped one at a time, and the first frame at which each handle turns
				// inactive is recorded, with 0 meaning not yet ended.
				for (int nFrame = 1; nFrame <= 70; nFrame++)
				{
					game.Call("UnityEngine.PlayerLoop", "RunFrame");
					if (aEnd[0] == 0 && !Active(game, nShort)) aEnd[0] = nFrame;
					if (aEnd[1] == 0 && !Active(game, nLong)) aEnd[1] = nFrame;
				}
				// An end at frame 30–31 for the 1 s effect and 60–61 for the 2 s effect amounts to
				// about 30 frames per second, with one frame of slack.
				Assert.InRange(aEnd[0], 30, 31);
				Assert.InRange(aEnd[1], 60, 61);
				// Once the short effect has ended, a new HIT_CUBE play gets its handle back, so
				// the slot is reused.
				Assert.Equal(nShort, Play(game, "eID_HIT_CUBE"));
			}
		}

		/// <summary>時間を止めるヒットストップの間、時間スケールに従うエフェクトは進まず、従わないものは終わる</summary>
		[Fact]
		public void DuringAFullHitStopOnlyUnscaledEffectsRunOn()
		{
			using (var game = StartBattle())
			{
				// With time scale 0, after 40 frames the scaled effect is still active. The
				// unscaled one has passed its 1 s end of about 30 frames.
				game.Call("HitStopController", "StartHitStop", 2.0f, 0.0f);
				int nScaled = Play(game, "eID_HIT_CUBE", true);
				int nUnscaled = Play(game, "eID_HIT_CUBE", false);
				game.Run(40);
				Assert.Equal(0f, TimeScale(game));
				Assert.True(Active(game, nScaled));
				Assert.False(Active(game, nUnscaled));
			}
		}

		/// <summary>
		/// 同じアセットを 2 か所で読むと(2 回目は読込中)同じハンドルが返り、1 か所が解放してもまだ使え、
		/// 両方が解放すると 3 秒後に解放される
		/// </summary>
		[Fact]
		public void AnAssetLoadedTwiceStaysUntilBothUnloadItAndIsThenReleasedWithoutError()
		{
			using (var game = new GameRun())
			{
				Assert.True(game.RunUntil(() => (bool)game.Call("AssetLoadManager", "IsInit"), 60));
				// Load is generic, so it is closed over GameObject before being invoked as a
				// static method.
				var cLoad = game.Type("AssetLoadManager").GetMethod("Load").MakeGenericMethod(game.Type("UnityEngine.GameObject"));
				object eOwner = game.Enum("EASSET_LOAD_OWNER", "eCHARACTER");
				object cFirst = cLoad.Invoke(null, new object[] { "effect/battle/ef_hit_cube", eOwner });
				// The second load starts while the first is still loading and must return the very
				// same handle object.
				object cSecond = cLoad.Invoke(null, new object[] { "effect/battle/ef_hit_cube", eOwner });
				Assert.Same(cFirst, cSecond);
				Assert.True(game.RunUntil(() => cFirst.CallOn("GetLoadState").ToString() == "eSUCCESS", 30));

				// After one Unload and 100 frames, the handle is still eSUCCESS because the other
				// caller has not unloaded it.
				game.Invoke("AssetLoadManager", "Unload", cFirst, eOwner);
				game.Run(100);
				Assert.Equal("eSUCCESS", cSecond.CallOn("GetLoadState").ToString());
				// After the second Unload, 100 frames, about 3 s at the rate seen above, cover the
				// release delay. The state is then eNONE and the path no longer counts as loading.
				game.Invoke("AssetLoadManager", "Unload", cSecond, eOwner);
				game.Run(100);
				Assert.Equal("eNONE", cFirst.CallOn("GetLoadState").ToString());
				Assert.False((bool)game.Invoke("AssetLoadManager", "IsAssetLoading", "effect/battle/ef_hit_cube"));
				Assert.Equal(0, game.ExceptionCount);
			}
		}
	}
}
