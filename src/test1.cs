/*
 * On Awake, finds the object named Root1 as the canvas and centers the image's anchors and pivot;
 * a separate routine sizes the image from the canvas scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class test1 : MonoBehaviour {

	public RectTransform canvasRT;
	public Image img;
	public RectTransform imgRT;

	void Awake()
	{
		canvasRT = GameObject.Find ("Root1").GetComponent<RectTransform> ();
		// imgRT is not looked up in code, so it must already be assigned, for example in the
		// Inspector, before these lines run.
		imgRT.anchorMax = Vector2.one * 0.5f;
		imgRT.anchorMin = Vector2.one * 0.5f;
		imgRT.pivot = Vector2.one * 0.5f;

	}

	// Use this for initialization
	void Start () {

	}
	
	void ProcessBgImg()
	{
		ProcessBgImg_for_ios ();
	}

	void ProcessBgImg_for_ios()
	{
		float multiple = ((float)Screen.width / (float)Screen.height) / 0f;
		if (multiple < 1.0f && multiple>0.0f) 
		{
			
		}

		Vector2 pt = canvasRT.localScale;

		// The Vector3 scale is converted to a Vector2, which drops z, so a canvas scale of (1, 1,
		// 1) gives a sizeDelta of (1, 1).
		imgRT.sizeDelta = pt;
	}
}
