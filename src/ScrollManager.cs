/*
 * Limits a vertical ScrollRect to the range from tempPosition minus 0.1 up to 1 and, once a drag
 * has ended, eases the content back to tempPosition. The drag handlers set isDrag and record the
 * release position in endPos. Update reads both to decide when the pull-back may run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using DG.Tweening;

public class ScrollManager : MonoBehaviour,IBeginDragHandler,IEndDragHandler,IDragHandler
{
    [SerializeField]
    private RectTransform rootCanvas;
    [SerializeField]
    private Transform goodsContent;

    private ScrollRect sr;

    [SerializeField]
    private Transform anchorPos;

    private float endPos;

    private bool isDrag;

	float tempPosition = 0.4f;

    void Awake()
    {
        sr = GetComponent<ScrollRect>();
		// Overrides the 0.4 initializer, so the floor becomes 0.2 and the rest position 0.3.
		tempPosition = 0.3f;
    }

    void OnEnable()
    {
        sr.verticalNormalizedPosition = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (sr.verticalNormalizedPosition > 1) {
            sr.verticalNormalizedPosition = 1;
        }
        if (sr.verticalNormalizedPosition < (tempPosition - 0.1f) && endPos != tempPosition)
        {
			sr.verticalNormalizedPosition = (tempPosition - 0.1f);
			endPos = tempPosition;
        }

		if (sr.verticalNormalizedPosition < (tempPosition - 0.1f)) {
			sr.verticalNormalizedPosition = (tempPosition - 0.1f);
		}

        // A slow scroll below the rest position sets endPos to tempPosition, which lets the
        // pull-back below run.
        if (sr.velocity.y <= 10f && sr.verticalNormalizedPosition < tempPosition)
        {
			endPos = tempPosition;
        }
        //不在拖拽,且当前位置小于tempPosition
		if (!isDrag && sr.verticalNormalizedPosition < tempPosition && endPos <= tempPosition)
        {
			// Each frame closes deltaTime times 2.5 of the gap, about 4 percent at 60 frames per
			// second, then snaps once the gap is within 0.001.
			sr.verticalNormalizedPosition = Mathf.Lerp(sr.verticalNormalizedPosition,tempPosition,Time.deltaTime * 2.5f);
			if (Mathf.Abs(sr.verticalNormalizedPosition - tempPosition) <= 0.001f)
            {
				sr.verticalNormalizedPosition = tempPosition;
            }
        }
    }



    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        endPos = sr.verticalNormalizedPosition;
        isDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (sr.verticalNormalizedPosition < 0.3f)
        {
            sr.verticalNormalizedPosition = 0.3f;
        }
    }
}
