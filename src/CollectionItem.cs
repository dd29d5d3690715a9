/*
 * Drives one row of the collection list. It shows a story's collected and total card counts,
 * colours the row by whether the story is complete, and animates a count-up and a progress ring.
 * Its button shows the special card alone, fetches the story's unlock list first, or opens the
 * detail panel directly. InitCollectionItem must run before ChangingAnimation, because it sets the
 * count range and step time that the coroutines read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Manager;
using LitJson;

public class CollectionItem : MonoBehaviour {
    [SerializeField] private Text StoryTitle;
    [SerializeField] private Text CurCollect;
    [SerializeField] private Text Split;
    [SerializeField] private Text TotalCollect;
    [SerializeField] private Button ContentBtn;
    [SerializeField] private Image CollectionItemImg;
    [SerializeField] private Image CollectImg;
    [SerializeField] private Text ProgressText;
    

    private string storyId;
    private string storyName;
    private int _cur_length;
    private int _cur_collect;
    private float totalTime = 1f;
    private int start;
    private int end;
    private int jumpTimes;
    private float perTimes;
    private int result;

    [SerializeField] private Image handle;    //进度圆圈
    [SerializeField] private GameObject pos;     //旋转锚点

    private int totalNum;

    public void InitCollectionItem(string title, int tCollection, int cCollection, string imgName) {
        if (StoryTitle) {
            StoryTitle.text = title;
            storyId = StoryContentManager.Instance.GetStoryId(title);
            storyName = title;
        }
        if (TotalCollect) {
            TotalCollect.text = tCollection.ToString();
            this.totalNum = tCollection;
        }
        if (ContentBtn) {

            // The localized title of the special story opens the single card. A story whose unlock
            // data is not yet held requests it, and the reply opens the detail panel. Any other
            // story opens the detail panel at once.
            if (storyName == LanguageManager.Instance.localLanguageDict["LC_STORY_100_Title"][LanguageManager.languageKind]) {
                ContentBtn.onClick.AddListener(CollectionDetailItem.ShowCardAlone);
            } else if (!LocalCardManager.CheckHasApply(storyId)) {
                ContentBtn.onClick.AddListener(ApplyCardLockInfo);
            } else {
                ContentBtn.onClick.AddListener(() =>
                {
                    CollectionDetailPanel.ShowDetailPanel(title);
                });

            }

        }
        if (CollectImg) {
            if (cCollection >= tCollection) {
                CollectImg.sprite = Resources.Load<Sprite>("CardCollection/Circled");
            } else {
                CollectImg.sprite = Resources.Load<Sprite>("CardCollection/Uncircle");
            }
        }

        if (CollectionItemImg) {
            CollectionItemImg.sprite = Resources.Load<Sprite>("CardCollection/" + imgName);
        }
        this._cur_collect = cCollection;
        // A complete row gets one colour and the completion label; an incomplete row gets the
        // other colour and the progress label.
        if (cCollection >= tCollection) {
            ProgressText.color = new Color32(115, 56, 247, 255);
            CurCollect.color = new Color32(115, 56, 247, 255);
            Split.color = new Color32(115, 56, 247, 255);
            TotalCollect.color = new Color32(115, 56, 247, 255);
            ProgressText.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Complete"][LanguageManager.languageKind];

        } else {
            ProgressText.color = new Color32(154, 125, 219, 255);
            CurCollect.color = new Color32(154, 125, 219, 255);
            Split.color = new Color32(154, 125, 219, 255);
            TotalCollect.color = new Color32(154, 125, 219, 255);
            ProgressText.text = LanguageManager.Instance.localLanguageDict["LC_INVITE_Schedule"][LanguageManager.languageKind];
        }
        // The count-up goes from 0 to the collected count, one card per step: 4 collected means 4
        // steps of 0.25 s. With 0 collected, the float division gives infinity, but ChangeNumber
        // returns before using it.
        start = 0;
        end = cCollection;
        jumpTimes = end - start;
        perTimes = totalTime / jumpTimes;
        CollectImg.fillAmount = 0;
    }

    /// <summary>
    /// Both animations run together: the number climbs over about a second while the ring fills to
    /// collected over total in 0.5 s, so 3 of 12 fills a quarter.
    /// </summary>
    public void ChangingAnimation() {

        StartCoroutine(ChangeNumber());
        StartCoroutine(ChangeProgress(0, ((float)end / totalNum), 0.5f));

    }

    IEnumerator ChangeNumber() {
        if (jumpTimes <= 0) {
            yield break;
        }
        // jumpTimes equals end - start, so delta is 1 and the text reads 1, 2, ... end.
        int delta = (end - start) / jumpTimes;
        result = 0;
        for (int i = 0; i < jumpTimes; i++) {
            result += delta;
            CurCollect.text = result.ToString();
            yield return new WaitForSeconds(perTimes);
        }
        result = end;
        CurCollect.text = result.ToString();
        StopCoroutine(ChangeNumber());
    }

    /// <summary>
    /// Lerp clamps its factor at 1, so the frame where offset passes time sets endValue exactly.
    /// The handle turns by the fill gained that frame times 360 degrees about -z; a gain from 0.25
    /// to 0.5 turns it 90 degrees.
    /// </summary>
    IEnumerator ChangeProgress(float startValue, float endValue, float time) {
        float offset = 0;
        while (offset <= time) {
            offset += Time.deltaTime;
            float previousFill = CollectImg.fillAmount;
            CollectImg.fillAmount = Mathf.Lerp(startValue, endValue, offset / time);
            handle.rectTransform.RotateAround(pos.transform.position, new Vector3(0, 0, -1), (CollectImg.fillAmount - previousFill) * 360);
            yield return null;
        }
    }

    /// <summary>
    /// Posts a card_list request for this row's story with the uid, login type and token read from
    /// the IDInfo store; the reply goes to CardLockInfo.
    /// </summary>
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
        initData["story"] = storyId;
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, initData.ToJson(), CardLockInfo, null));
    }

    /// <summary>
    /// Code 1 stores the list as the story's unlock data and opens the detail panel; any other code
    /// shows the failure notice. The button keeps this handler either way, so each later tap sends
    /// the request again.
    /// </summary>
    private void CardLockInfo(string text) {
        Debug.LogError("====CardLockInfo: " + text);
        JsonData response = JsonMapper.ToObject(text);
        string code = response["code"].ToString();
        if (int.Parse(code) == 1) {//请求查询卡牌解锁信息成功
            Debug.LogError("查询卡牌解锁信息成功！");
            LocalCardManager.initCardLockedList(storyId, response["list"]);
            CollectionDetailPanel.ShowDetailPanel(storyName);
        } else {
            InfoPanel.ShowPanel("查询卡牌解锁信息失败", 1, "确定", null, null, null);
        }
    }

}
