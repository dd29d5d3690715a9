using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spinning loading indicator, kept as a single reusable child under a named parent.
/// </summary>
public class LoadWaitingPanel : MonoBehaviour
{
	[SerializeField] private Image iconImage;

	public void OnEnable()
	{
		StartCoroutine(RotateIcon());
	}

	public void OnDisable()
	{
		StopAllCoroutines();
	}

	private IEnumerator RotateIcon()
	{
		while (true)
		{
			// The angle is 0.1 degrees per frame, so speed follows frame rate: at 60 fps it turns
			// 6 degrees per second.
			iconImage.rectTransform.RotateAround(new Vector3(0f, 0f, -1f), 0.1f);
			yield return null;
		}
	}

	public static void ShowLoadWaitingPanel(string parent)
	{
		GameObject gameObject = GameObject.Find(parent);
		if (gameObject == null)
		{
			Debug.LogError("Parent is null");
			return;
		}
		// Reactivate the existing child instead of adding a second panel.
		if (gameObject.transform.childCount > 0)
		{
			gameObject.transform.GetChild(0).gameObject.SetActive(true);
			return;
		}
		GameObject original = Resources.Load("LoadWaitingPanel") as GameObject;
		GameObject gameObject2 = Object.Instantiate(original);
		gameObject2.transform.SetParent(gameObject.transform);
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.transform.localPosition = Vector3.zero;
	}

	public static void HideLoadWaitingPanel(string parent)
	{
		GameObject gameObject = GameObject.Find(parent);
		if (gameObject == null)
		{
			Debug.LogError("Parent is null");
			return;
		}
		// Only deactivated, so the next Show reuses it.
		if (gameObject.transform.childCount > 0)
		{
			gameObject.transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}
