// Stand-in for DOTween (DG.Tweening): the settings, sequence and Transform shortcut extension methods the game calls.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>ループ回数(-1 = 無限、0 は 1 回)と種類</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_nLoops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
			t.m_eLoopType = loopType;
			return t;
		}

		/// <summary>終点を開始値からの差として扱う</summary>
		public static T SetRelative<T>(this T t) where T : Tween
		{
			t.m_bRelative = true;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.Add(s.m_fDuration, t);
			return s;
		}

		public static Sequence Join(this Sequence s, Tween t)
		{
			s.Add(s.m_fLastInsertTime, t);
			return s;
		}

		public static Sequence Insert(this Sequence s, float atPosition, Tween t)
		{
			s.Add(atPosition, t);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static float Duration(this Tween t, bool includeLoops = true)
		{
			return includeLoops ? t.FullDuration : t.m_fDuration;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.NewTweener(target, () => target.position, x => target.position = x, endValue, duration, -1, false);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			// DOTween's DOMoveX and DOMoveY also take an optional snapping flag, which this stub
			// does not accept.
			return DOTween.NewTweener(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, 0, false);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.NewTweener(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, 1, false);
		}

		/// <summary>RotateMode.Fast: 各軸の近い向きへ回す</summary>
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			// This stub always rotates as RotateMode.Fast. DOTween's DORotate takes a RotateMode
			// argument that only defaults to Fast.
			return DOTween.NewTweener(target, () => target.eulerAngles, x => target.rotation = Quaternion.Euler(x), endValue, duration, -1, true);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return DOTween.NewTweener(target, () => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration, 1, false);
		}
	}
}
