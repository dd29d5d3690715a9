/*
 * Keeps this element pinned just under the scrolling StoryContent rect, following its position and
 * height every frame.
 */
using UnityEngine;

public class BottomBgController : MonoBehaviour {

    RectTransform scrollContent;
    RectTransform bottomRect;

    private void Awake () {
        scrollContent = GameObject.Find ("StoryContent").GetComponent<RectTransform> ();
        bottomRect = this.GetComponent<RectTransform> ();
    }

    // Update is called once per frame
    void Update () {
        // Content at y 0 with height 1200 puts this at y -1250; x stays fixed at 52.8.
        bottomRect.anchoredPosition = new Vector2 (52.8f, scrollContent.anchoredPosition.y - scrollContent.sizeDelta.y - 50);
    }
}
