/*
 * Replaces the engine's default message window with a stack of chat bubbles under targetRoot. At
 * each page end it reads the last backlog entry, picks a right, left or "Pang" bubble prefab from
 * the entry's show-position string, instantiates it and fades it in. The logs list holds the live
 * bubbles, oldest first. It is trimmed when it reaches maxChatItem or when measured heights plus
 * ctrPosition.minHeight exceed 605, and it is emptied when a Pang bubble and other bubbles replace
 * one another. Start must run before OnEndPage, because it resolves ctrPosition and maskUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtageExtensions;
using System.Collections;
using DG.Tweening;
using Utage;

/// <summary>
/// 聊天管理
/// </summary>
public class ChatManager : MonoBehaviour
{
    /// <summary>
    /// 每頁最多顯示幾則聊天
    /// </summary>
    public int maxChatItem = 3;
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static ChatManager instance;
    [SerializeField]
    protected AdvEngine engine;

    private RectTransform contentRect;
    public Transform targetRoot;
    /// <summary>
    /// 不要的預置物
    /// </summary>
    public GameObject go;
    /// <summary>
    /// Ctr:itemPrefabs 依3種聊天樣式存放物件
    /// </summary>
    public List<GameObject> itemPrefabs = new List<GameObject>();
    /// <summary>
    /// 選擇腳本的預置物
    /// </summary>
    public GameObject selectionPrefabs;
    /// <summary>
    /// 選項的容器
    /// </summary>
    Transform selectionContent;
    /// <summary>
    /// 聊天的容器
    /// </summary>
    public List<GameObject> logs = new List<GameObject>();
    /// <summary>
    /// 物件刪除的容器
    /// </summary>
    public List<GameObject> deleteItem = new List<GameObject>();
    const string itemName = "Item";
    GameObject messageWindowManager;
    /// <summary>
    /// ctrPosition(不需訊息的手動Layout)
    /// </summary>
    LayoutElement ctrPosition;
    /// <summary>
    /// 該ChatItem的Height(需訊息的手動Layout)
    /// </summary>
    float chatItemHeight;
    /// <summary>
    /// 判斷是否為單則ChatItem(需訊息的手動Layout)
    /// </summary>
    bool isSingleItem;
    /// <summary>
    /// 訊息間的間隔
    /// </summary>
    float spaceItem;
    /// <summary>
    /// 訊息本身的Height(不含訊息)
    /// </summary>
    float hightItem;
    /// <summary>
    /// 取得訊息本身的Height(不含訊息)
    /// </summary>
    Transform childOfItem;
    /// <summary>
    /// AdvEngine
    /// </summary>
    public AdvEngine Engine
    {
        get
        {
            // Resolved lazily: an unassigned or destroyed engine is looked up in the scene, then
            // cached.
            if (engine == null) engine = FindObjectOfType<AdvEngine>();
            return engine;
        }
    }
    /// <summary>
    /// The notification registered here is removed again in OnDestroy.
    /// </summary>
    void Awake()
    {
        instance = this;

        //拿掉預設的聊天視窗
        NotificationCentre.GetInstance().RegisterMessage(MessageContent.Message_DeleItem, DeleItem);

        contentRect =  transform.Find("Content").GetComponent<RectTransform>();
    }
    void Start()
    {
        selectionContent = targetRoot.Find("Selection");
        if (messageWindowManager == null)
        {
            messageWindowManager = GameObject.Find("Content/MessageWindowManager");
        }
        if (ctrPosition == null)
        {
            // GameObject.Find only returns active objects, so CtrPosition must be active when
            // Start runs.
            ctrPosition = GameObject.Find("Content/CtrPosition").GetComponent<LayoutElement>();
        }
        spaceItem = targetRoot.GetComponent<VerticalLayoutGroup>().spacing;
        // maskUI is used by SetChatItemAnimation, DeletePang and DeleteChatItem, so a page ending
        // before Start would hit a null reference there.
        maskUI = transform.Find("MaskUI");
    }
    /// <summary>
    /// 在頁面結束時，取得聊天訊息。
    /// </summary>
    /// <param name="page"></param>
    public void OnEndPage(AdvPage page)
    {
        // The lookup is repeated here so the default window can be hidden even if Start has not
        // yet resolved it.
        if (messageWindowManager == null)
        {
            messageWindowManager = GameObject.Find("Content/MessageWindowManager");
        }
        //關閉預設的聊天視窗
        messageWindowManager.SetActive(false);
        // Pages with empty text create no bubble, but the default window still stays hidden.
        if (page.CurrentData.IsEmptyText)
        {
            return;
        }
        var log = page.Engine.BacklogManager.LastLog;
        //生成ChatItem
        if (log == null)
        {
            return;
        }
        var getShowPosition = log.MainMessageWindowShow;
        // Any null prefab aborts the whole page. targetRoot is only checked inside this loop, so
        // an empty itemPrefabs list skips that check.
        foreach (var item in itemPrefabs)
        {
            if (item == null || targetRoot == null)
            {
                Debug.LogError("itemPrefab or targetRoot is null");
                return;
            }
        }
        // Index 0 is the right bubble, 1 the left and 2 the Pang bubble, so at least three prefabs
        // are required.
        switch (getShowPosition)
        {
            case "Right":
                var seqR = DOTween.Sequence();
                // DeletePang returns a tweener only when it removed a lone Pang bubble, which
                // takes 0.4 s to fade. In that case the new bubble is created after a matching 0.4
                // s interval. It also shows maskUI in every case.
                if (DeletePang() != null)
                {
                    seqR.AppendInterval(0.4f);
                    seqR.AppendCallback(() =>
                    {
                        GetChatItem(itemPrefabs[0], log);
                    });
                }
                else
                {
                    GetChatItem(itemPrefabs[0], log);
                }
                break;
            case "Left":
                var seqL = DOTween.Sequence();
                if (DeletePang() != null)
                {
                    seqL.AppendInterval(0.4f);
                    seqL.AppendCallback(() =>
                    {
                        GetChatItem(itemPrefabs[1], log);
                    });
                }
                else
                {
                    GetChatItem(itemPrefabs[1], log);
                }
                break;
            case "Pang":
                var seqP = DOTween.Sequence();
                // When the stack holds bubbles that do not start with a Pang bubble, all of them
                // fade out over 0.4 s and the Pang bubble appears after 0.8 s. Otherwise it is
                // created at once.
                if (logs.Count != 0 && logs[0].name != "PangChatItem")
                {
                    DeleteChatItem();
                    seqP.AppendInterval(0.8f);
                    seqP.AppendCallback(() =>
                    {
                        GetChatItem(itemPrefabs[2], log);
                    });
                }
                else
                {
                    GetChatItem(itemPrefabs[2], log);
                }
                break;
            default:
                // Unknown position strings only log an error and create no bubble.
                Debug.LogError("chatDirection dont contains " + getShowPosition);
                break;
        }
    }

    /// <summary>
    /// 實例化聊天插件
    /// </summary>
    /// <param name="itemPrefabs"></param>
    /// <param name="log"></param>
    void GetChatItem(GameObject itemPrefabs, AdvBacklog log)
    {
        // On an empty stack the new bubble takes the single-bubble path, which also records
        // chatItemHeight and sets the ctrPosition height.
        if (logs.Count == 0)
        {
            isSingleItem = true;
            go = targetRoot.AddChildPrefab(itemPrefabs);
            //修改物件名
            go.name = itemPrefabs.name;
            SetChatItemAnimation(go, isSingleItem);
            //聊天訊息實例化
            go.SendMessage("OnInitData", log);
            logs.Add(go);
            return;
        }
        // go is the most recently created bubble. When a Pang follows a Pang, its text is replaced
        // in place and logs is left unchanged.
        isSingleItem = false;
        //若持續溝通物件名稱相同，僅更換訊息，不實例化新物件
        if (itemPrefabs.name == "PangChatItem" && logs[0].name == "PangChatItem")
        {
            go.SendMessage("OnInitData", log);
        }
        else
        {
            go = targetRoot.AddChildPrefab(itemPrefabs);
            //修改物件名
            go.name = itemPrefabs.name;
            SetChatItemAnimation(go, isSingleItem);
            go.SendMessage("OnInitData", log);
            logs.Add(go);
            //Only two item have space
            if (logs.Count == 2)
            {
                // After a short wait, the heights of the two bubbles are measured and the older
                // one may be removed. For example, heights of 250 and 200 with a minHeight of 170
                // give 620, which exceeds 605.
                StartCoroutine(GetItemHeight(go));
            }
        }
    }

    Transform maskUI;

    /// <summary>
    /// 設置聊天插件顯示/隱藏/動畫效果
    /// </summary>
    /// <param name="item"></param>
    /// <param name="isSingle"></param>
    void SetChatItemAnimation(GameObject item, bool isSingle)
    {
        // maskUI is shown by DeletePang and DeleteChatItem while bubbles are removed. It is hidden
        // again here whenever a new bubble appears.
        maskUI.gameObject.SetActive(false);
        if (isSingle)
        {

            // A first bubble always fades in. The control spacer gets a minHeight of 180 for a
            // Pang bubble and 170 otherwise.
            if (item.name == "PangChatItem")
            {
                item.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
                chatItemHeight = item.GetComponent<LayoutElement>().minHeight;
                ctrPosition.minHeight = 180f;
            }
            else
            {

                item.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
                // will use this height for get objName height and Ctr minHeight
                childOfItem = item.transform.Find(item.name);
                hightItem = childOfItem.GetComponent<RectTransform>().GetHeight();
                chatItemHeight = item.GetComponent<LayoutElement>().minHeight;
                ctrPosition.minHeight = 170;
            }
        }
        else
        {
            // This runs before GetChatItem adds the new bubble, so logs.Count excludes it. With
            // maxChatItem 3 and three bubbles present, the oldest is removed, leaving two, and the
            // new bubble makes three again.
            if (logs.Count < maxChatItem)
            {
                item.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
            }
            if (logs.Count >= maxChatItem)
            {
                GameObject item0 = logs[0];
                logs.RemoveAt(0);
                //移除Layout訊息圍ctr
                var seq = DOTween.Sequence();
                ctrPosition.DOMinSize(new Vector2(0, 170), 0.4f);
                item0.GetComponent<RectTransform>().DOLocalMoveY(70, 0.4f);
                item0.GetComponent<CanvasGroup>().DOFade(0f, 0.4f);
                item.GetComponent<CanvasGroup>().DOFade(1f, 0.4f);
                // The oldest bubble's minHeight shrinks to 0 over 0.4 s so the layout group closes
                // its gap. The bubble is destroyed when that tween ends.
                seq.Append(item0.GetComponent<LayoutElement>().DOMinSize(new Vector2(658, 0), 0.4f));//chatMaxHeight  
                seq.AppendCallback(() => { Destroy(item0); });
            }
        }
    }

    float waitTime;


    /// <summary>
    /// 若[第一則聊天]為[pangchat]則移除
    /// </summary>
    /// <returns></returns>
    Tweener DeletePang()
    {
        // The tweener is returned only for a lone Pang bubble. Callers use a non-null result to
        // delay the next bubble.
        maskUI.gameObject.SetActive(true);
        if (logs.Count == 1 && logs[0].name == "PangChatItem")
        {
            GameObject item0 = logs[0];
            // The list is cleared at once, so the next bubble goes into an empty stack and takes
            // the single-bubble path even while the old one is still fading.
            logs.Clear();
            return item0.GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(() =>
            {
                DestroyImmediate(item0);
            });
        }
        else return null;
    }

    /// <summary>
    /// 消失全部ChatItem
    /// </summary>
    void DeleteChatItem()
    {
        maskUI.gameObject.SetActive(true);
        // Every bubble fades at the same moment and is removed when its fade ends, after 0.4 s.
        for (int i = 0; i < logs.Count; i++)
        {
            GameObject chatObj = logs[i];
            float width = chatObj.GetComponent<LayoutElement>().minWidth;
            float height = chatObj.GetComponent<LayoutElement>().minHeight;
            waitTime = 0.4f;
            chatObj.GetComponent<CanvasGroup>().DOFade(0f, waitTime).OnComplete(() =>
            {
                DestroyImmediate(chatObj);
            });
        }
        // Entries leave the list immediately, although the objects exist for another 0.4 s.
        logs.Clear();
    }

    /// <summary>
    /// This is the notification handler, and its arguments are ignored.
    /// </summary>
    void DeleItem(params object[] obj)
    {
        // The newest entry at Count - 1 is kept. Each older one slides and fades out, and is
        // destroyed when its fade ends.
        for (int i = logs.Count - 2; i >= 0; i--)//從起始訊息的前一則開始刪除
        {
            GameObject item = logs[i];
            item.transform.DOLocalMoveY(70, 0.4f);
            item.GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(() => { Destroy(item); });
            // Removal goes by reference from the end backwards, so the remaining indices stay
            // valid. With three bubbles, indices 1 and 0 go and the newest remains at index 0.
            logs.Remove(item);

        }
    }
    /// <summary>
    ///  if  _(animation)_(Length * MaxItem) > ctr.minHeight_;  then remove first way but not the last way. 
    ///  If this time chatItem has one, then wait for chatItemHeight get value. 
    /// </summary>
    /// <returns></returns>
    IEnumerator GetItemHeight(GameObject go)
    {
        float allHeight = 0;
        // The short wait lets the layout give the new bubble its real height before it is
        // measured.
        yield return new WaitForSeconds(0.04f);
        //取得目前Item的高度
        for (int i = 0; i < logs.Count; i++)
        {
            GameObject item = logs[i];
            float height = item.GetComponent<RectTransform>().GetHeight();
            allHeight += height;
        }
        float goHeight = go.GetComponent<RectTransform>().GetHeight();
        //以目前Item換高度，若大於Container之高度則移除第一則I†em
        if (allHeight + ctrPosition.minHeight > 605f)
        {
            GameObject item0 = logs[0];
            logs.RemoveAt(0);
            ctrPosition.DOMinSize(new Vector2(0, 170), 0.4f);
            item0.GetComponent<RectTransform>().DOLocalMoveY(70, 0.4f);
            item0.GetComponent<CanvasGroup>().DOFade(0f, 0.4f);
            var seq = DOTween.Sequence();
            seq.Append(item0.GetComponent<LayoutElement>().DOMinSize(new Vector2(658, 0), 0.4f));//chatMaxHeight  
            seq.AppendCallback(() => { Destroy(item0); });

        }
    }
    /// <summary>
    /// 無使用
    /// </summary>
    void DeleteAllItem()
    {
        // Only the object at index 0 is destroyed, while every entry leaves the list. An empty
        // list throws.
        GameObject item0 = logs[0];
        logs.Clear();
        DestroyImmediate(item0);//因DestroyA會再B之前，導致immediateHeight仍存在,所以需用立即銷毀來修改coroutine
    }
    /// <summary>
    /// 換人發言
    /// </summary>
    public void SwitchRolesTween()
    {
        // Iterating backwards keeps indices valid while removing. Each bubble fades for 0.5 s and
        // is destroyed by its own sequence after 0.5 s.
        for (int i = logs.Count - 1; i >= 0; i--)
        {
            GameObject obj = logs[i];
            var seq = DOTween.Sequence();
            obj.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                Destroy(obj);
            });
            logs.Remove(logs[i]);//因此logs刪除順序與ShowVoice一致，所以必須顛倒刪除順序(參考ShowVoice)
        }
    }

    void OnDestroy()
    {
        // This unregisters the handler that Awake added.
        NotificationCentre.GetInstance().RemoveMessage(MessageContent.Message_DeleItem);
    }
}
