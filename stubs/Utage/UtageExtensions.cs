// Stand-in for Utage's extension methods (namespace UtageExtensions): only those src/ calls.
using UnityEngine;

namespace UtageExtensions
{
	public static class UtageExtensionsMethods
	{
		// Instantiates the prefab as a child of the transform, keeping the prefab's local layout.
		public static GameObject AddChildPrefab(this Transform parent, GameObject prefab)
		{
			return Object.Instantiate(prefab, parent, false);
		}

		public static float GetHeight(this RectTransform rectTransform)
		{
			return rectTransform.sizeDelta.y;
		}

		public static void SetHeight(this RectTransform rectTransform, float height)
		{
			Vector2 size = rectTransform.sizeDelta;
			rectTransform.sizeDelta = new Vector2(size.x, height);
		}
	}
}
