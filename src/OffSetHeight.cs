/*
 * Resizes this object's RectTransform when OffSet is called, using a fixed width of 592 and a
 * height fitted to the BG/text child.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
public class OffSetHeight : MonoBehaviour {

    private VerticalLayoutGroup bgVLG;
    private UguiNovelText textRt;
	// Use this for initialization
	void Start () {
		
	}
    public void OffSet()
    {
        bgVLG = transform.Find("BG").GetComponent<VerticalLayoutGroup>();
        textRt = transform.Find("BG/text").GetComponent<UguiNovelText>();
        float width = 592;
        // Adds 57 to the text's preferred height, so a preferred height of 100 gives 157.
        float height = textRt.preferredHeight+57;
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(width,height);
    
    }
    
}
