/*
 * Shows a spinner overlay. The static Show and Hide methods toggle the first child under a named
 * parent, and the prefab is instantiated only when that parent has no children. The icon turns
 * while the object is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadWaitingPanel : MonoBehaviour
{
	[SerializeField] private Image iconImage;

	public void OnEnable()
	{
		StartCoroutine(RotateIcon());
	}

	public void OnDisable()
	{
		// Stopping coroutines on disable ends the endless loop, and OnEnable starts a new one on
		// each show.
		StopAllCoroutines();
	}

	private IEnumerator RotateIcon()
	{
		while (true)
		{
			// Turns by a fixed 0.1 step each frame, so the spin speed depends on the frame rate.
			iconImage.rectTransform.RotateAround(new Vector3(0f, 0f, -1f), 0.1f);
			yield return null;
		}
	}

	public static void ShowLoadWaitingPanel(string parent)
	{
		GameObject parentObject = GameObject.Find(parent);
		if (parentObject == null)
		{
			Debug.LogError("Parent is null");
			return;
		}
		// The first child is taken to be the panel and is re-enabled rather than duplicated.
		if (parentObject.transform.childCount > 0)
		{
			parentObject.transform.GetChild(0).gameObject.SetActive(true);
			return;
		}
		GameObject original = Resources.Load("LoadWaitingPanel") as GameObject;
		GameObject panel = Object.Instantiate(original);
		panel.transform.SetParent(parentObject.transform);
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
	}

	public static void HideLoadWaitingPanel(string parent)
	{
		GameObject parentObject = GameObject.Find(parent);
		if (parentObject == null)
		{
			Debug.LogError("Parent is null");
			return;
		}
		if (parentObject.transform.childCount > 0)
		{
			parentObject.transform.GetChild(0).gameObject.SetActive(false);
		}
	}
}
