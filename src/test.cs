/*
 * At start, reduces this object's LayoutElement preferred width by 162 for each graphic object in
 * its novel text generator, then logs the values.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class test : MonoBehaviour {

	LayoutElement layoutElement;

	// Use this for initialization
	void Start () 
	{
		// UguiNovelText, LayoutElement and UguiNovelTextGenerator must all be on this same
		// GameObject, or these lookups return null.
		float width = gameObject.GetComponent<UguiNovelText> ().preferredWidth;

		layoutElement = gameObject.GetComponent<LayoutElement> ();
		int count = gameObject.GetComponent<UguiNovelTextGenerator> ().graphicObjectList.Count;
		Debug.LogError("count: " + gameObject.GetComponent<UguiNovelTextGenerator> ().graphicObjectList.Count);
		// For example, a text width of 500 with 2 graphic objects gives 500 - 324 = 176, while
		// with no graphic objects the LayoutElement keeps its existing width.
		if (count != 0) 
		{
			layoutElement.preferredWidth = width - 162 * count;
		}
		Debug.LogError ("PreferredWidth: " + layoutElement.preferredWidth);
	}
	
	// Update is called once per frame
	void Update () {
	
	}



}
