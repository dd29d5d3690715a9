/*
 * Horizontal swipe pager for clothing content. On release, OnEndDrag picks a target of 0, 0.5 or
 * 1, and Update eases the ScrollRect toward it while fading the content. When heading to an edge,
 * once the position passes 0.25 or 0.75 the content is detached and ClotheSelection.Select is
 * called with setContent, which installs ClotheSelection.nextSprite and recentres at 0.5. The
 * static isChanging flag holds Update still from that swap until setContent runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScrollRectManagerNew : MonoBehaviour,IBeginDragHandler,IEndDragHandler,IDragHandler 
{
    private ScrollRect myScrollRect;
    private bool isDraging;
    private Transform scrollContent;
    private ClotheSelection cSelection;
    private float targetPos = 0.5f;
    /// <summary>
    /// Static, so one value is shared by every instance.
    /// </summary>
    public static bool isChanging = false;

    private float[] rectPages = new float[] { 0, 0.5f, 1 }; //Using normalized pos values representing each button position
    [SerializeField]
    private float smoothing = 4; //Rate at which the ScrollRect will move to the target position

    private float currentHorizonPosLeft = 0.6f;
    private float currentHorizonPosRight = 0.4f;

    // Use this for initialization
    void Start()
    {
        myScrollRect = GetComponent<ScrollRect>();
        scrollContent = myScrollRect.content;
        // GameObject.Find returns null when no object is named ClotheSelection, and calling
        // GetComponent on that null then throws.
        cSelection = GameObject.Find("ClotheSelection").GetComponent<ClotheSelection>();
    }

    // Update is called once per frame
    void Update()
    {
        // At rest on the target, Update does nothing, so OpenPaidEffect below fires once per
        // arrival.
        if (Mathf.Abs((myScrollRect.horizontalNormalizedPosition - targetPos)) < 0.0001f)
        {
            return;
        }
        //停止拖动后进行滑动
        if (!isDraging && !isChanging)
        {
            // Content alpha follows the formula in OnDrag: 1 at the centre, 0 at 0.1 and 0.9.
            myScrollRect.horizontalNormalizedPosition = Mathf.Lerp(myScrollRect.horizontalNormalizedPosition, targetPos, Time.deltaTime * smoothing);

            // 动态改变content的alpha值
            myScrollRect.content.GetComponent<CanvasGroup>().alpha = 1 - (Mathf.Abs (myScrollRect.horizontalNormalizedPosition - 0.5f)) * 2.5f;

            //当目标位置和当前位置相差极小则直接等于
            if (Mathf.Abs((myScrollRect.horizontalNormalizedPosition - targetPos)) <= 0.001f)
            {   
                Debug.LogError("horizontalNormalizedPositionL: " + myScrollRect.horizontalNormalizedPosition + ", targetPos: " + targetPos);
                myScrollRect.horizontalNormalizedPosition = targetPos;

                cSelection.OpenPaidEffect();
            }
            else if (myScrollRect.horizontalNormalizedPosition < 0.25f || myScrollRect.horizontalNormalizedPosition > 0.75f) {
                // Only an edge target swaps content; for example, a release at 0.3 gives target 0,
                // and passing below 0.25 calls Select(true, setContent).
                if (targetPos == 1) {
                    isChanging = true;
                    myScrollRect.content = null;
                    cSelection.Select(false, setContent);
                } else if (targetPos == 0) {
                    isChanging = true;
                    myScrollRect.content = null;
                    cSelection.Select(true, setContent);
                }
            }
        }      
    }

    /// <summary>
    /// Target 0.5 matches the new position, so Update returns early until the next drag changes the
    /// target.
    /// </summary>
    void setContent() {
        myScrollRect.content = (RectTransform)ClotheSelection.nextSprite;
        myScrollRect.horizontalNormalizedPosition = 0.5f;
        targetPos = 0.5f;
        isChanging = false;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        isDraging = true;

        // 隐藏内购的字样动画
        cSelection.ShutDowPaidEffect();
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Each release resets the drag limits, so the next drag starts inside 0.4 to 0.6.
        currentHorizonPosLeft = 0.6f;
        currentHorizonPosRight = 0.4f;

        // Under 0.45 snaps to 0, strictly between 0.45 and 0.55 snaps to 0.5, and anything else,
        // including exactly 0.45, snaps to 1.
        if (myScrollRect.horizontalNormalizedPosition < 0.45f)
        {
            targetPos = 0;
        }
        else if (myScrollRect.horizontalNormalizedPosition > 0.45f && myScrollRect.horizontalNormalizedPosition<0.55f)
        {
            targetPos = 0.5f;
        }
        else
        {
            targetPos = 1;
        }
        
        isDraging = false;
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // The limits widen on each drag frame, the left one toward 0.7 and the right one toward
        // 0.3, by deltaTime times 1.2 of the gap; at 60 frames per second the left limit first
        // moves from 0.6 to 0.602. The position is clamped inside them.
        if (currentHorizonPosLeft >= 0.6f) {
            currentHorizonPosLeft = Mathf.Lerp(currentHorizonPosLeft, 0.7f, Time.deltaTime * 1.2f);
            if (myScrollRect.horizontalNormalizedPosition > currentHorizonPosLeft) {
                myScrollRect.horizontalNormalizedPosition = currentHorizonPosLeft;
            }
        }

        if (currentHorizonPosRight <= 0.4f) {
            currentHorizonPosRight = Mathf.Lerp(currentHorizonPosRight, 0.3f, Time.deltaTime * 1.2f);
            if (myScrollRect.horizontalNormalizedPosition < currentHorizonPosRight) {
                myScrollRect.horizontalNormalizedPosition = currentHorizonPosRight;
            }
        }

        // At either limit, 0.3 or 0.7, this alpha is 0.5.
        myScrollRect.content.GetComponent<CanvasGroup>().alpha = 1 - (Mathf.Abs (myScrollRect.horizontalNormalizedPosition - 0.5f)) * 2.5f;
    }
}
