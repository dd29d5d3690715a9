using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Home screen that pages vertically through story cards. Releasing a drag snaps to a neighbouring
/// page and plays that card's animation.
/// </summary>
public class MainScripts : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    [SerializeField]
    private GameObject raycastPanel;

    [SerializeField]
    private GameObject bottomBg;

    [SerializeField]
    private RectTransform rootCanvas;
    [SerializeField]
    private RectTransform maskCanvas;

    [SerializeField]
    private GameObject anchorPos;

    /// <summary>
    /// offsetAnchroTemp the temp position is realful position for entity
    /// </summary>
    [SerializeField]
    private GameObject anchorPosTemp;

    [SerializeField]
    private Image extraImg;

    /// <summary>
    /// Set in Awake; null before any instance has woken.
    /// </summary>
    private static MainScripts _instance;
    public static MainScripts Instance
    {
        get
        {
            return _instance;
        }
    }


    /// <summary>
    /// The scroll rect.
    /// private scroll rect
    /// </summary>

    private ScrollRect scrollRect;
    /// <summary>
    /// The story content parentObj.
    /// </summary>
    [SerializeField]
    private GameObject storyContentParent;

    /// <summary>
    /// The story length.
    /// </summary>
    static int storyLength;

    /// <summary>
    /// The index of storypage in vertical location.
    /// </summary>
    float[] storyPage;

    /// <summary>
    /// The smoothing.
    /// smoothing 
    /// </summary>
    public float smoothing = 4f;

    /// <summary>
    /// The target vertical position.
    /// </summary>
    private float targetVerticalPosition = 1f;

    /// <summary>
    /// The item pref height.
    /// </summary>
    private float itemPrefHeight = 1016f;

    /// <summary>
    /// The _isdraging.
    /// </summary>
    private bool isDraging = false;
    /// <summary>
    /// The _isplaying animation.
    /// </summary>
    private bool isPlayingAnimation = false;
    /// <summary>
    /// The stroy items.
    /// </summary>
    private List<StoryItem> stroyItems;

    /// <summary>
    /// The current page index.
    /// </summary>
    public int CurPageIndex
    {
        get
        {
            return currentPageIndex;
        }
    }

    /// <summary>
    /// The on fade.
    /// </summary>
    private int OnFade;

    /// <summary>
    /// The current page index.
    /// </summary>
    private int currentPageIndex;

    /// <summary>
    /// The position before.
    /// </summary>
    private float posBefore;

    /// <summary>
    /// The is first load.
    /// </summary>
    private bool isFirstLoad = false;

    /// <summary>
    /// The move offset.
    /// </summary>
    private float moveOffset = 0f;
    // Use this for initialization


    void Awake()
	{
		_instance = this;
	}

    /// <summary>
    /// storyLength and storyPage are sized here, once, from the story list. InitStories and
    /// InitStoryPage rely on them.
    /// </summary>
    void Start()
    {
        IAPdata.InitIAP();


        scrollRect = this.GetComponent<ScrollRect>();
        stroyItems = new List<StoryItem>();
		storyLength = StoryContentManager.Instance.storyContentList.Count;
        storyPage = new float[storyLength];
    }


    /// <summary>
    /// Cards are built only after InitMainPanel has run once. After that, every later enable
    /// rebuilds them.
    /// </summary>
    void OnEnable()
    {
        if(stroyItems == null)
        {
            stroyItems = new List<StoryItem>();
        }
        if (isFirstLoad)
        {
            InitMainPanel();
        }

    }


    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount stays the same during the loop
    /// and every child is removed.
    /// </summary>
    void OnDisable()
    {
        if(storyContentParent!=null && storyContentParent.transform.childCount !=0)
        {
            for(int i =0 ;i< storyContentParent.transform.childCount;i++)
            {
				GameObject child = storyContentParent.transform.GetChild(i).gameObject;
				Destroy(child);
            }

        }
        stroyItems.Clear();
    }

    /// <summary>
    /// Inits the main panel.
    /// </summary>
    public void InitMainPanel()
    {
        isFirstLoad = true;
        ClearItem();
        InitStories();
    }

    /// <summary>
    /// Inits the stories.
    /// </summary>
    void InitStories()
    {
        GameObject batteryBar = GameObject.Find("BatteryAndEtc");
        if (batteryBar != null)
        {
            batteryBar.GetComponent<Canvas>().sortingOrder = 40;
        }

        // scrollShift holds how far the scroll rect moves to the anchor. The mask is shifted back by
        // the same amount so it keeps its place on screen.
        float scrollShift = scrollRect.GetComponent<RectTransform>().localPosition.y;
		// World-space gap between the two anchors. Each card rises by a fraction of it when it
		// appears.
		moveOffset = anchorPosTemp.transform.position.y - anchorPos.transform.position.y; 
        scrollRect.GetComponent<RectTransform>().localPosition = new Vector2(0, anchorPos.transform.localPosition.y);
        scrollShift = scrollRect.GetComponent<RectTransform>().localPosition.y - scrollShift;
        StartCoroutine(InitStoryItems());
        maskCanvas.sizeDelta = new Vector2(rootCanvas.sizeDelta.x, rootCanvas.sizeDelta.y);
        maskCanvas.transform.localPosition = new Vector2(0, maskCanvas.transform.localPosition.y - scrollShift);
        // Each card gets itemPrefHeight of content. For example, 5 stories give 5 × 1016 = 5080
        // units of height, 720 wide.
        storyContentParent.GetComponent<RectTransform>().sizeDelta = new Vector2(720, storyLength * itemPrefHeight);
    }

    /// <summary>
    /// Inits the story items.
    /// </summary>
    /// <returns>The story items.</returns>
    IEnumerator InitStoryItems()
    {
        // The raycast panel blocks input while cards spawn one every 0.2 s, so 5 stories take
        // about 1 s. Page positions are set only after the last card.
        raycastPanel.SetActive(true);
        bottomBg.SetActive(false);
        for (int i = 0; i < storyLength; i++)
        {
            GameObject itemPrefab = Resources.Load<GameObject>("StoryBaseItem");
            GameObject item = Instantiate(itemPrefab);
            StoryItemPanel itemPanel = item.GetComponent<StoryItemPanel>();

            item.transform.SetParent(storyContentParent.transform);
            item.transform.localScale = new Vector3(1, 1, 1);

            stroyItems.Add(item.GetComponent<StoryItem>());
            //初始化Panel
            itemPanel.InitUiPanel(i+1);

            //初始化此处的动画
            InitAnimation(item.transform, i);

            //刷新页面 与跳转页面会重复
            item.GetComponent<StoryItem>().RefreshUi(i);
            yield return new WaitForSeconds(0.2f);
        }
        raycastPanel.SetActive(false);
        bottomBg.SetActive(true);
        InitStoryPage();
    }

    /// <summary>
    /// Inits the animation.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="index">Index.</param>
    void InitAnimation(Transform target, int index)
    {
		// The centre of card i sits half a height plus i heights below the top, plus 30. For index
		// 1: -508 - 1016 - 30 = -1554.
		target.localPosition = new Vector2(0 ,-itemPrefHeight / 2 - index * itemPrefHeight-30);
		target.DOMoveY(target.position.y + moveOffset / 3.4f, 0.4f);

        // Only the current card and the one below it fade in here. Other cards keep their prefab
        // alpha.
        if (index == currentPageIndex)
        {
			target.GetComponent<CanvasGroup>().DOFade(1, 0.4f);
        }
        else if (index == currentPageIndex + 1)
        {
			target.GetComponent<CanvasGroup>().DOFade(0.8f, 0.4f);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // While not dragging, the list eases toward the target page. Once within 0.001 it snaps
        // there and plays the card once per arrival, once that card exists; OnEndDrag clears
        // isPlayingAnimation.
        if (!isDraging)
        {
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, targetVerticalPosition, Time.deltaTime * smoothing * 1.5f);
            if (Mathf.Abs(scrollRect.verticalNormalizedPosition - targetVerticalPosition) <= 0.001)
            {
                scrollRect.verticalNormalizedPosition = targetVerticalPosition;
                if (!isPlayingAnimation && currentPageIndex < stroyItems.Count)
                {
                    isPlayingAnimation = true;

                    // The progress bar and the counter run only the first time a card is shown.
                    if (!stroyItems[currentPageIndex].IsFirstPlayed)
                    {
                        //初始化所有动画
                        stroyItems[currentPageIndex].InitAnimator();
                        //开始播放动画 进度条数字变化动画
                        stroyItems[currentPageIndex].gameObject.GetComponent<StoryProgress>().StartProcess();
                        stroyItems[currentPageIndex].gameObject.GetComponent<NumberChanged>().StartChageNumber();
                    }

                    stroyItems[currentPageIndex].PlayItemAnimation("isTrue");
                }
            }
        }
    }

    /// <summary>
    /// Resets the animator.
    /// </summary>
    void ResetAnimator()
    {
        for (int i = 0; i < stroyItems.Count; i++)
        {
            stroyItems[i].InitAnimator();
        }
    }

    /// <summary>
    /// Inits the storypage in vertical location.
    /// </summary>
    void InitStoryPage()
    {
        // Normalized positions run from 1 (first card, top) to 0 (last card). With 5 stories: 1,
        // 0.75, 0.5, 0.25, 0. A single story stays at 1.
        float pageStep = storyLength > 1 ? (float)1 / (storyLength - 1) : 0;
        for (int i = 0; i < storyLength; i++)
        {
            storyPage[i] = 1 - (i* pageStep);
        }
        if (currentPageIndex < storyLength-1)
        {
            stroyItems[currentPageIndex + 1].gameObject.GetComponent<CanvasGroup>().alpha = 0.8f;
        }
        BlockRayCast(false);
        // The upper bound of Next is exclusive, so the suffix is 1, 2 or 3.
        System.Random random = new System.Random();
        extraImg.sprite = Resources.Load<Sprite>("ExtraCard/share_photo_s" + random.Next(1,4));
    }
    /// <summary>
    /// Raises the begin drag event.
    /// 开始拖拽的事件执行
    /// 当前页面淡出的方法
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // During a drag the neighbouring cards accept raycasts. BlockRayCast skips the current
        // card.
        BlockRayCast(true);
        ResetAnimator();
        //开始拖拽动作时 执行页面渐显效果 
        isDraging = true;
        posBefore = scrollRect.verticalNormalizedPosition;
        if (currentPageIndex > 0)
        {
            stroyItems[currentPageIndex - 1].gameObject.GetComponent<CanvasGroup>().DOFade
                (1, 1.5f);
        }
        if(currentPageIndex < storyLength-1)
        {
            stroyItems[currentPageIndex + 1].gameObject.GetComponent<CanvasGroup>().DOFade
                (1, 1.5f);
        }
    }

    /// <summary>
    /// Raises the end drag event.
    /// 拖拽结束之后的执行操作
    /// 当前页面渐显的方法
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        //拖拽结束  根据拖拽的速度以及方向 执行移动到的页面目标
        isDraging = false;
        float posCurrent = scrollRect.verticalNormalizedPosition;
        int tempCurrentPage = currentPageIndex;
        //小于零  递增
        if (posCurrent - posBefore < -0.1)//judege drag speed 
        {
            if (tempCurrentPage < storyLength - 1)
            {
                tempCurrentPage++;
            }
            else
            {
                tempCurrentPage = storyLength - 1;
            }
        }
        else if (posCurrent - posBefore > 0.1)//judege drag speed
        {
            if (tempCurrentPage > 0)
            {
                tempCurrentPage--;
            }
            else
            {
                tempCurrentPage = 0;
            }
        }
        else
        {

            tempCurrentPage = currentPageIndex;
        }

        // The index stays within 0..storyLength-1, so the storyPage lookup is in range.
        targetVerticalPosition = storyPage[tempCurrentPage];
        currentPageIndex = tempCurrentPage;
        isPlayingAnimation = false;
        if (currentPageIndex > 0)
        {
            stroyItems[currentPageIndex - 1].gameObject.GetComponent<CanvasGroup>().DOFade
                (0f, 1.5f);
        }
        if (currentPageIndex < storyLength - 1)
        {
            stroyItems[currentPageIndex + 1].gameObject.GetComponent<CanvasGroup>().DOFade
                (0.8f, 1.5f);
        }
        BlockRayCast(false);
    }

    /// <summary>
    /// Blocks the ray cast.
    /// </summary>
    /// <param name="isBlock">Is block.</param>
    void BlockRayCast(bool isBlock)
    {
        // The current card is never touched here, so its blocksRaycasts keeps whatever value was
        // set elsewhere.
        for(int i = 0; i < stroyItems.Count; i++)
        {
            if (i == currentPageIndex)
                continue;
            if (isBlock)
            {
                stroyItems[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            else
            {
                stroyItems[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// Clears the item.
    /// </summary>
    void ClearItem()
    {
        if(storyContentParent != null&& storyContentParent.transform.childCount !=0)
        {
            for (int i = 0; i < storyContentParent.transform.childCount; i++)
            {
                GameObject child = storyContentParent.transform.GetChild(i).gameObject;
                Destroy(child);

            }
        }
        stroyItems.Clear();
    }
}
