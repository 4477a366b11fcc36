// Stand-in for DOTween (DG.Tweening): the tweens the game's scripts start, each moving its value
// to the end over its duration on the engine's frames, eased.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
		OutCirc
	}

	public class Tween
	{
		internal object target;
		internal float duration;
		internal float elapsed;
		internal Ease ease = Ease.OutQuad;
		internal Action<float> apply;

		internal float Eased(float t)
		{
			switch (ease)
			{
			case Ease.OutQuad:
				return t * (2f - t);
			case Ease.OutCirc:
				return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			default:
				return t;
			}
		}
	}

	public class Tweener : Tween
	{
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		internal static Tweener To(object target, float duration, Action<float> apply)
		{
			Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(tween);
			return tween;
		}

		/// <summary>
		/// One engine frame: every running tween moves on by deltaTime and ends at its end value.
		/// </summary>
		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				tween.elapsed += deltaTime;
				float t = tween.duration <= 0f ? 1f : Mathf.Clamp01(tween.elapsed / tween.duration);
				tween.apply(tween.Eased(t));
				if (t >= 1f)
				{
					tweens.Remove(tween);
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// Stops the tweens whose target is this object; returns how many.
		/// </summary>
		public static int DOKill(this Component target)
		{
			return DOTween.tweens.RemoveAll(t => ReferenceEquals(t.target, target));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = target.localPosition;
			return DOTween.To(target, duration, t => target.localPosition = start + (endValue - start) * t);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			float start = target.alpha;
			return DOTween.To(target, duration, t => target.alpha = start + (endValue - start) * t);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.ease = ease;
			return tween;
		}
	}
}
