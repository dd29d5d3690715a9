/*
 * Sizes four panels around a middle RectTransform so together they cover the canvas except the
 * middle's rectangle. OnEnable reads the canvas size from CanvasTool.RootCanvas, or from Root1
 * when that is null, then lays out the panels. All positions are computed as offsets from the
 * canvas centre.
 */
using UnityEngine;

public class TutMaskSize : MonoBehaviour {

    public RectTransform up = null;
    public RectTransform down = null;
    public RectTransform left = null;
    public RectTransform right = null;
    public RectTransform middle = null;

    float screenWidth = 0;
    float screenHeight = 0;

    void OnEnable()
    {
        if(CanvasTool.RootCanvas!=null)
        {
            screenWidth = CanvasTool.RootCanvas.sizeDelta.x;
            screenHeight = CanvasTool.RootCanvas.sizeDelta.y;
        }
        else
        {
            RectTransform rootRT = GameObject.Find("Root1").GetComponent<RectTransform>();
            screenWidth = rootRT.sizeDelta.x;
            screenHeight = rootRT.sizeDelta.y;
        }
        
        CountOffsetSize();
    }

    void CountOffsetSize()
    {       
        Vector2 middleSize = middle.sizeDelta;
        Vector2 middlePos = middle.anchoredPosition;

        // Layout runs unless the ratio is exactly zero, which happens when the width is zero and
        // the height is not.
        if (screenWidth / screenHeight != 0)
        {
            //up      
            float upSizeHeight = (-middlePos.y - middleSize.y / 2) + screenHeight / 2;
            // Up spans from the middle's top edge to the canvas top. With height 1280, middle y
            // 100 and middle height 200, upSizeHeight = -100 - 100 + 640 = 440; its centre sits at
            // 640 - 220 = 420, covering 200 to 640.
            float upYOffset = upSizeHeight / 2 - screenHeight / 2;
            up.anchoredPosition = new Vector2(0, -upYOffset);
            up.sizeDelta = new Vector2(screenWidth, upSizeHeight);

            //down
            float downSizeHeight = screenHeight / 2 + middlePos.y - middleSize.y / 2;
            // Same example for down: height 640 + 100 - 100 = 640, centred at -320, covering -640
            // to 0, which is the middle's bottom edge.
            float downYOffset = screenHeight / 2 - downSizeHeight / 2;
            down.anchoredPosition = new Vector2(0, -downYOffset);
            down.sizeDelta = new Vector2(screenWidth, downSizeHeight);

            //right
            float rightSizeWidth = screenWidth/2-middleSize.x / 2 - middlePos.x;
            // Each side spans from the middle's edge to the canvas edge; with width 720, middle x
            // 0 and middle width 300, both sides are 360 - 150 = 210 wide.
            float leftSizeWidth = screenWidth/2-middleSize.x / 2 + middlePos.x;
            float rightXOffset = middlePos.x + middleSize.x / 2 + rightSizeWidth / 2;
            float leftXOffset = middlePos.x - middleSize.x / 2 - leftSizeWidth / 2;
            // Side panels share the middle's y and height, so they cover only its row; up and down
            // cover the rest. Each reaches from the middle's edge to the canvas edge.
            right.anchoredPosition = new Vector2(rightXOffset, middlePos.y);
            right.sizeDelta = new Vector2(rightSizeWidth, middleSize.y);
            //left
            left.anchoredPosition = new Vector2(leftXOffset, middlePos.y);
            left.sizeDelta = new Vector2(leftSizeWidth, middleSize.y);
        }
    }

}
