// Stand-in for DOTween (DG.Tweening) shortcut extensions: DOMoveX/Y, DOLocalMoveX/Y, DOScale/X/Y on Transform,
// DOFade on CanvasGroup, DOMinSize on LayoutElement. Only what src/ calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.x, v => { var p = target.position; p.x = v; target.position = p; }, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.y, v => { var p = target.position; p.y = v; target.position = p; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return Vec3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Float(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, false);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Float(target, () => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration, false);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Float(target, () => target.alpha, v => target.alpha = v, endValue, duration, false);
		}

		public static Tweener DOMinSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
		{
			float x0 = 0, y0 = 0, x1 = 0, y1 = 0;
			var tw = new Tweener(target, duration);
			tw.begin = () =>
			{
				x0 = target.minWidth; y0 = target.minHeight;
				x1 = tw.isRelative ? x0 + endValue.x : endValue.x;
				y1 = tw.isRelative ? y0 + endValue.y : endValue.y;
			};
			tw.apply = f =>
			{
				target.minWidth = Lerp(x0, x1, f, snapping);
				target.minHeight = Lerp(y0, y1, f, snapping);
			};
			TweenManager.Add(tw);
			return tw;
		}

		static float Lerp(float a, float b, float f, bool snap)
		{
			// Any eased value at or past 1 gives exactly the end value, so an OutBack tween here
			// holds at its end value while its curve overshoots. In DOTween, OutBack goes past the
			// end value and comes back.
			float v = f >= 1 ? b : a + (b - a) * f;
			return snap ? (float)Math.Round(v) : v;
		}

		static Tweener Float(object target, Func<float> get, Action<float> set, float endValue, float duration, bool snapping)
		{
			float from = 0, to = endValue;
			var tw = new Tweener(target, duration);
			tw.begin = () =>
			{
				from = get();
				to = tw.isRelative ? from + endValue : endValue;
			};
			tw.apply = f => set(Lerp(from, to, f, snapping));
			TweenManager.Add(tw);
			return tw;
		}

		static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
		{
			Vector3 from = default(Vector3), to = endValue;
			var tw = new Tweener(target, duration);
			tw.begin = () =>
			{
				from = get();
				to = tw.isRelative ? new Vector3(from.x + endValue.x, from.y + endValue.y, from.z + endValue.z) : endValue;
			};
			tw.apply = f => set(new Vector3(Lerp(from.x, to.x, f, false), Lerp(from.y, to.y, f, false), Lerp(from.z, to.z, f, false)));
			TweenManager.Add(tw);
			return tw;
		}
	}
}
