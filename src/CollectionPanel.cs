/*
 * Opens the card collection list. On the first open, or after a failed fetch, it sends one
 * unlock-list request per story in the same frame and builds rows only once every story has
 * answered. Later opens build from the stored data. Rows appear 0.2 s apart, a fixed row for the
 * special story first and then one per story, each sliding up and fading in before its count-up.
 * LocalCardManager.isApply records whether a fetch is underway or done, and the size of
 * isApplyDict shows when all answers are in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Manager;
using DG.Tweening;
using LitJson;


public class CollectionPanel : MonoBehaviour {
    [SerializeField] private Transform contentParent;
    [SerializeField] private Button closeBtn;
    [SerializeField] private ScrollRect sr;

    [SerializeField] private Text coffee;
    [SerializeField] private Text diamond;
    [SerializeField] private RectTransform MaskCanvas;
    [SerializeField]
    private Transform targetPos;    //定位此标志物体的位置
    private int collectionItemLength;
    /// <summary>
    /// Row height, used both to size the content and to place each row.
    /// </summary>
    private float itemPrefHeight = 400;
    private float offset;   //GridLayout物体顶部到定位物体的长度

    private List<string> storyIdList;
    private int _index;

    private void Awake() {
        // Found by object name, which replaces any ScrollRect assigned in the Inspector.
        sr = GameObject.Find("ScrollRectCollection").GetComponent<ScrollRect>();
        collectionItemLength = StoryContentManager.Instance.storyContentList.Count;
    }

    private void Start() {

        if (closeBtn) {
            closeBtn.onClick.AddListener(HideCollectionPanel);
        }
        coffee.text = GetProperty.instatce.coffeNum;
        diamond.text = GetProperty.instatce.dianum;
    }

    private void HideCollectionPanel() {
        DestroyAll();
        GetComponent<PopWindowAnimator>().HideWithoutDes();
    }

    public void DestroyAll() {
        if (contentParent && contentParent.transform.childCount != 0) {
            for (int i = 0; i < contentParent.transform.childCount; i++) {
                GameObject go = contentParent.transform.GetChild(i).gameObject;
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Scrolls to the top and sizes the content for every story plus the fixed extra row. With 5
    /// stories and offset 40, the height is 6 × (400 + 20) + 40 = 2560.
    /// </summary>
    public void InitItems() {
        sr.verticalNormalizedPosition = 1;
        offset = -targetPos.GetComponent<RectTransform>().anchoredPosition.y;
        collectionItemLength = StoryContentManager.Instance.storyContentList.Count;
        contentParent.GetComponent<RectTransform>().sizeDelta = new Vector2(720, (collectionItemLength + 1) * (itemPrefHeight + offset / 2) + offset);
        StartCoroutine(InitCollectItem());

    }

    /// <summary>
    /// Row 0 is the special story, shown as 1 of 1; story i takes row i + 1. The 0.4 s delay on
    /// each sequence matches the 0.4 s slide in InitAnimation, so counting starts once the row has
    /// settled.
    /// </summary>
    IEnumerator InitCollectItem() {
        int i = 0;

        GameObject itemPrefabZero = Resources.Load<GameObject>("CollectionItem");
        GameObject collectItemZero = Instantiate<GameObject>(itemPrefabZero);
        collectItemZero.transform.SetParent(contentParent);
        collectItemZero.transform.localScale = Vector3.one;
        InitAnimation(collectItemZero.transform, 0);
        collectItemZero.GetComponent<CollectionItem>().InitCollectionItem(LanguageManager.Instance.localLanguageDict["LC_STORY_100_Title"][LanguageManager.languageKind], 1, 1, "img_100_card_0");
        Sequence seqZero = DOTween.Sequence();
        seqZero.AppendCallback(() =>
        {
            collectItemZero.GetComponent<CollectionItem>().ChangingAnimation();
        }).SetDelay(0.4f);

        while (i < collectionItemLength) {
            GameObject itemPrefab = Resources.Load<GameObject>("CollectionItem");
            GameObject collectItem = Instantiate<GameObject>(itemPrefab);
            collectItem.transform.SetParent(contentParent);
            collectItem.transform.localScale = Vector3.one;
            InitAnimation(collectItem.transform, i + 1);
            collectItem.GetComponent<CollectionItem>().InitCollectionItem(LanguageManager.Instance.localLanguageDict[StoryContentManager.Instance.storyContentList[i].TitleKey][LanguageManager.languageKind], StoryContentManager.Instance.storyContentList[i].CardNum, LocalCardManager.GetLength(StoryContentManager.Instance.storyContentList[i].StoryId), StoryContentManager.Instance.storyContentList[i].CollectionCover);
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                collectItem.GetComponent<CollectionItem>().ChangingAnimation();
            }).SetDelay(0.4f);
            DOTween.Play(seq);
            i++;
            yield return new WaitForSeconds(0.2f);
        }

    }

    /// <summary>
    /// Rows are spaced itemPrefHeight + offset/2 apart and shifted down by half the content height.
    /// With height 400, offset 40 and content 2560, row 0 starts at 640 − 30 − 1280 = −670 and row
    /// 1 at −1090. Each row then rises offset/3 over 0.4 s while fading in.
    /// </summary>
    void InitAnimation(Transform target, int index) {
        target.localPosition = new Vector2(20, 1.6f * itemPrefHeight - index * (itemPrefHeight + offset / 2) - 30 - contentParent.GetComponent<RectTransform>().sizeDelta.y / 2);
        target.DOLocalMoveY(target.localPosition.y + offset / 3, 0.4f);
        target.GetComponent<CanvasGroup>().DOFade(1, 0.4f);
    }

    /// <summary>
    /// For an existing panel, it refetches if no fetch is recorded or the last one failed;
    /// otherwise it rebuilds the rows from stored data. A newly created panel always fetches first.
    /// </summary>
    public static void ShowCollectionPanel() {
        GameObject contentParent = GameObject.Find("CollectionPanelParent");
        if (contentParent) {

            if (contentParent.transform.childCount != 0) {
                contentParent.transform.GetChild(0).GetComponent<PopWindowAnimator>()
                    .ShowWithoutCreate();
                if (!LocalCardManager.isApply) {//是否已经请求过拿到接口数据
                    contentParent.transform.GetChild(0).GetComponent<CollectionPanel>().GetAllData();
                }else {
                    contentParent.transform.GetChild(0).GetComponent<CollectionPanel>().InitItems();
                }
            } else {
                GameObject prefab = Resources.Load("CollectionPanel") as GameObject;
                GameObject panel = Instantiate(prefab);
                panel.transform.SetParent(contentParent.transform);
                panel.transform.localPosition = Vector3.zero;
                panel.transform.localScale = Vector3.one;
                panel.GetComponent<CollectionPanel>().GetAllData();

            }
        } else {
            Debug.LogError("Can`t find parent:");
        }
    }

    /// <summary>
    /// isApply is raised before any reply arrives, and only CardLockFail lowers it again. Stored
    /// unlock data is cleared before the requests go out.
    /// </summary>
    public void GetAllData() {
        _index = 0;
        LocalCardManager.isApply = true;
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        if(storyIdList != null) {
            storyIdList.Clear();
        }

        storyIdList = new List<string>();
        for (int i = 0; i < StoryContentManager.Instance.storyContentList.Count; i++)
        {
            storyIdList.Add(StoryContentManager.Instance.storyContentList[i].StoryId);
        }
        Debug.LogError("storyIdList LENGTH: " + storyIdList.Count);
        LocalCardManager.ResetAll();
        // The story id is passed as an argument when each request starts, so every reply is
        // matched to its story even though _index has moved on.
        while (_index < storyIdList.Count) {
            ApplyCardLockInfo();
            _index++;
        }

    }

    private void ApplyCardLockInfo() {

        string userToken = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string loginType = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");

        JsonData initData = new JsonData();
        initData["uid"] = uid;
        initData["ttp"] = loginType;
        initData["tok"] = userToken;
        initData["cmd"] = "game";
        initData["_cmd"] = "card_list";
        initData["story"] = storyIdList[_index];
        StartCoroutine(WaitForResponse(WWWEX.URL, initData.ToJson(), CardLockInfo, storyIdList[_index], CardLockFail));
    }

    static float timeOut = 5f;
    /// <summary>
    /// Posts postData as UTF-8 and passes the reply text and storyId to onSuccess. On a network
    /// error it waits until timeOut seconds of frame time, about 5 s, have passed before calling
    /// onFail, so the failure notice appears after that delay. The WWW is disposed on both paths.
    /// </summary>
    public static IEnumerator WaitForResponse(string url, string postData, Action<string, string> onSuccess, string storyId, Action<WWW> onFail = null) {
        float time = 0;
        bool isTimeOut = false;
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(postData));
        yield return www;
        if (www.error == null) {
            text = www.text;
            onSuccess(text, storyId);

        } else {

            while (isTimeOut == false) {

                if (timeOut > 0) {
                    time += Time.deltaTime;
                    if (time > timeOut) {
                        isTimeOut = true;
                    }
                }
                yield return null;
            }
            if (onFail != null) {
                onFail(www);
            }
        }
        www.Dispose();
    }
    private static string text;
    private static bool retry;
    private static void test() {
        retry = true;
    }

    /// <summary>
    /// Replies can arrive in any order, so the list is stored under the _storyId carried with the
    /// reply. A code other than 1 is handled like a network failure.
    /// </summary>
    private void CardLockInfo(string text, string _storyId) {
        Debug.LogError("====CardLockInfo: " + text);
        JsonData response = JsonMapper.ToObject(text);
        string code = response["code"].ToString();
        if (int.Parse(code) == 1) {//请求查询卡牌解锁信息成功
            Debug.LogError("查询卡牌解锁信息成功！");
            Debug.LogError("_storyId: " + _storyId);
            LocalCardManager.initCardLockedList(_storyId, response["list"]);
            // Loading ends and the rows are built when every story's response has arrived, in
            // whatever order they came.
            if (LocalCardManager.isApplyDict.Count == storyIdList.Count) {
                LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
                InitItems();
            }

        } else {
            CardLockFail(null);
        }
    }

    // No unlock data for a story: loading ends, and the next open asks again.
    private void CardLockFail(WWW www) {
        LocalCardManager.isApply = false;
        LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
        InfoPanel.ShowPanel("查询卡牌解锁信息失败", 1, "确定", null, null, null);
    }

}
