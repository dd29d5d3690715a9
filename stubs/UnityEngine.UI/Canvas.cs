// Stand-in for UnityEngine (the engine's UI module): Canvas and CanvasGroup. Only what src/ calls.
// They keep their state; nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
