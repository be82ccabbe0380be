// Stand-in for DOTween (DG.Tweening): the DOTween entry point, its enums and the hidden component that ticks tweens on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
	public enum LoopType { Restart, Yoyo }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	/// <summary>
	/// トゥイーンの生成と、再生中トゥイーンの一覧。
	/// 一覧は隠し GameObject の DOTweenComponent が毎フレーム Time.deltaTime で進める。
	/// </summary>
	public static class DOTween
	{
		/// <summary>新しいトゥイーンを自動再生するか</summary>
		public static AutoPlay defaultAutoPlay = AutoPlay.All;

		static readonly List<Tween> s_lstTweens = new List<Tween>();
		static DOTweenComponent s_cComponent;
		static bool s_bSafeMode = true;
		static bool s_bLogWarnings = true;

		/// <summary>設定(再利用プールは持たないので recycleAllByDefault は使わない)</summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			// Init returns nothing in this stub, while DOTween's Init returns an object used to
			// chain SetCapacity.
			if (useSafeMode.HasValue) s_bSafeMode = useSafeMode.Value;
			if (logBehaviour.HasValue) s_bLogWarnings = logBehaviour.Value != LogBehaviour.ErrorsOnly;
			EnsureComponent();
		}

		public static Sequence Sequence()
		{
			var s = new Sequence();
			Register(s, defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlaySequences);
			return s;
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return NewTweener(null, getter, setter, endValue, duration, -1, false);
		}

		internal static Tweener NewTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, int nAxis, bool bFastRotation)
		{
			var t = new Tweener(target, getter, setter, endValue, duration, nAxis, bFastRotation);
			Register(t, defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners);
			return t;
		}

		static void Register(Tween t, bool bPlay)
		{
			EnsureComponent();
			t.m_bPlaying = bPlay;
			s_lstTweens.Add(t);
		}

		/// <summary>シーケンスに入ったトゥイーンは単独では進めない</summary>
		internal static void Unregister(Tween t) { s_lstTweens.Remove(t); }

		static void EnsureComponent()
		{
			if (s_cComponent != null) return;
			var go = new GameObject("[DOTween]");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_cComponent = go.AddComponent<DOTweenComponent>();
		}

		/// <summary>再生中のトゥイーンを fDelta 秒進める。終わったもの・対象が破棄されたものは消す(セーフモード)</summary>
		internal static void Tick(float fDelta)
		{
			foreach (var t in s_lstTweens.ToArray())
			{
				if (!t.m_bActive || !t.m_bPlaying) continue;
				if (t.TargetDestroyed()) { t.Kill(); continue; }
				float fFull = t.FullDuration;
				float fPos = Math.Min(t.m_fPosition + fDelta, fFull);
				try
				{
					t.Goto(fPos);
				}
				catch (Exception ex) when (s_bSafeMode)
				{
					if (s_bLogWarnings) Debug.LogWarning("DOTween: tween killed by safe mode (" + ex.Message + ")");
					t.Kill();
					continue;
				}
				// Every tween is killed here when it reaches its full duration, while DOTween
				// kills completed tweens only when autoKill is on, as it is by default.
				if (fPos >= fFull) t.Kill();
			}
			s_lstTweens.RemoveAll(t => !t.m_bActive);
		}
	}

	/// <summary>トゥイーンを毎フレーム進める隠しコンポーネント(DontDestroyOnLoad)</summary>
	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Tick(Time.deltaTime); }
	}
}
