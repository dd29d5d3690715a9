// Stand-in for UnityEngine.UI (the engine's UI package): ScrollRect, LayoutElement, VerticalLayoutGroup,
// ContentSizeFitter, LayoutUtility, LayoutRebuilder. Only what src/ calls.
// ScrollRect keeps its positions (nothing scrolls by itself); the layout sizes are worked out plainly
// from LayoutElement values, Text sizes and vertical groups of children.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		public RectTransform content { get; set; }
		public Vector2 velocity { get; set; }

		// Starts at the top left, as content laid out from the top does.
		Vector2 m_Position = new Vector2(0f, 1f);
		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			set
			{
				if (value == m_Position)
					return;
				m_Position = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_Position.x; }
			set { normalizedPosition = new Vector2(value, m_Position.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { normalizedPosition = new Vector2(m_Position.x, value); }
		}
	}

	public class LayoutElement : UIBehaviour
	{
		// -1 means not set, as in the editor.
		public float minWidth { get; set; } = -1f;
		public float minHeight { get; set; } = -1f;
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	public abstract class LayoutGroup : UIBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }

		public virtual void SetLayoutVertical() { Fit(1, verticalFit); }

		void Fit(int axis, FitMode mode)
		{
			RectTransform rect = GetComponent<RectTransform>();
			if (mode == FitMode.Unconstrained || rect == null)
				return;
			float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rect, axis) : LayoutUtility.GetPreferredSize(rect, axis);
			Vector2 sizeDelta = rect.sizeDelta;
			rect.sizeDelta = axis == 0 ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}
	}

	public static class LayoutUtility
	{
		// Axis 0 is width, 1 is height. A set LayoutElement value wins; a vertical group stacks its active
		// children (heights add up with spacing, the widest child gives the width); a Text gives its
		// preferred size.
		public static float GetMinSize(RectTransform rect, int axis)
		{
			LayoutElement element = Element(rect);
			float set = element == null ? -1f : (axis == 0 ? element.minWidth : element.minHeight);
			if (set >= 0f)
				return set;
			VerticalLayoutGroup group = rect.GetComponent<VerticalLayoutGroup>();
			return group != null && group.enabled ? Stack(rect, group, axis, GetMinSize) : 0f;
		}

		public static float GetPreferredSize(RectTransform rect, int axis)
		{
			LayoutElement element = Element(rect);
			float size = element == null ? -1f : (axis == 0 ? element.preferredWidth : element.preferredHeight);
			if (size < 0f)
			{
				VerticalLayoutGroup group = rect.GetComponent<VerticalLayoutGroup>();
				Text text = rect.GetComponent<Text>();
				if (group != null && group.enabled)
					size = Stack(rect, group, axis, GetPreferredSize);
				else if (text != null && text.enabled)
					size = axis == 0 ? text.preferredWidth : text.preferredHeight;
				else
					size = 0f;
			}
			return Mathf.Max(size, GetMinSize(rect, axis));
		}

		static LayoutElement Element(RectTransform rect)
		{
			LayoutElement element = rect.GetComponent<LayoutElement>();
			return element != null && element.enabled ? element : null;
		}

		static float Stack(RectTransform rect, VerticalLayoutGroup group, int axis, Func<RectTransform, int, float> size)
		{
			float total = 0f;
			int count = 0;
			for (int i = 0; i < rect.childCount; i++)
			{
				RectTransform child = rect.GetChild(i) as RectTransform;
				if (child == null || !child.gameObject.activeSelf)
					continue;
				float s = size(child, axis);
				total = axis == 1 ? total + s : Mathf.Max(total, s);
				count++;
			}
			if (axis == 1 && count > 1)
				total += group.spacing * (count - 1);
			return total;
		}
	}

	public static class LayoutRebuilder
	{
		// Layout is worked out when asked (LayoutUtility), so there is nothing to rebuild.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}
