/*
 * Shows one story's fourteen cards in a scrolling left column and keeps a right-hand marker on the
 * pack the column has reached. InitLeftPart builds the cards and their boundary lists, then resets
 * positions. A button tap goes through locatePos, which slides the marker and jumps the column;
 * Update polls the scroll depth and calls locatePosSub, which only slides the marker. Both routes
 * share the static curIndex, the 0-based pack the marker shows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;


public class CollectionDetailPanel : MonoBehaviour
{
    [SerializeField] private Text storyTitle;
    [SerializeField] private Transform contentParent;   //左侧卡面的contentParent
    [SerializeField] private Button closeBtn;
    [SerializeField] private Text coffee;
    [SerializeField] private Text diamond;
    [SerializeField] private List<Button> posList;      //右侧定位物体的位置List

    [SerializeField] private Transform sliderTrans;
    [SerializeField] private ScrollRect sr;
    [SerializeField] private List<Transform> posListLeft;     //左侧单个卡面的List
    [SerializeField] private List<float> anchorList;          //每个卡包的anchor

    private static List<string> textureName;

    private List<float> titlePos;   //每个卡包起始卡片高度

    [SerializeField] private GameObject maskBg;
    [SerializeField] private Transform anchorPos;             //左侧界面的anchor位置
    [SerializeField] private Transform allContentPos;         //全部模块的父物体
    [SerializeField] private Transform subTempContentPos;     //单个卡包的父物体
    /// <summary>
    /// Static, so every panel instance shares it.
    /// </summary>
    private static int curIndex;

    /// <summary>
    /// Puts the whole content block at the left anchor and lines the single-pack block up with the
    /// anchor's height, keeping its own x.
    /// </summary>
    void ResetPos() {
        allContentPos.localPosition = anchorPos.localPosition;
        subTempContentPos.localPosition = new Vector2(subTempContentPos.localPosition.x, anchorPos.localPosition.y);
    }

    private void Update() {
        RightPosMove();
    }

    /// <summary>
    /// titlePos gets the offset where each card starts and anchorList the running sum of heights
    /// where it ends. With three cards 300 high, titlePos is 0, 344, 688 and anchorList 300, 600,
    /// 900. Both lists are indexed by the same pack index as posListLeft.
    /// </summary>
    private void InitAnchorPos() {
        float anchor = 0;
        float anchorForCarryCardNeedMove = 0;
        anchorList = new List<float>();

        for (int i = 0; i < posListLeft.Count; i++) {
            titlePos.Add(anchorForCarryCardNeedMove);
            anchor += posListLeft[i].GetComponent<RectTransform>().sizeDelta.y;   //卡种type1的sizeDelta
            anchorList.Add(anchor);

            anchorForCarryCardNeedMove = anchor + 44 * (i + 1); //44为各卡包每种卡上下间隔40加上卡种分类title高度4
        }
    }

    /// <summary>
    /// Takes a 1-based button number, so 3 means posList[2] and pack 2. The column only jumps when
    /// the pack differs from curIndex, so tapping the current button again just replays the 0.5 s
    /// marker slide.
    /// </summary>
    public void locatePos(int index) {
        maskBg.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.Append(sliderTrans.DOLocalMoveY(posList[index - 1].transform.localPosition.y, 0.5f).SetEase(Ease.InOutQuad));
        seq.AppendCallback(() =>
        {
            maskBg.gameObject.SetActive(false);
        });
        DOTween.Play(seq);
        if (curIndex != index - 1) {
            LeftPosMove(index - 1);
            curIndex = index - 1;
        }
    }

    /// <summary>
    /// Moves the marker but not the column. curIndex is set first so that RightPosMove stops
    /// requesting this pack on the next frame.
    /// </summary>
    public void locatePosSub(int index) {
        maskBg.gameObject.SetActive(true);
        curIndex = index - 1;
        Sequence seq = DOTween.Sequence();
        seq.Append(sliderTrans.DOLocalMoveY(posList[index - 1].transform.localPosition.y, 0.5f).SetEase(Ease.InOutQuad));
        seq.AppendCallback(() =>
        {
            maskBg.gameObject.SetActive(false);
        });
        DOTween.Play(seq);
    }


    /// <summary>
    /// Vertical gap between the current card and the card at index: y -100 and -700 give 600.
    /// </summary>
    float GetLength(int index) {
        return Mathf.Abs(posListLeft[curIndex].localPosition.y - posListLeft[index].localPosition.y);
    }

    /// <summary>
    /// Resets the marker to pack 0 and spawns cards 1 to 14 under contentParent. Old children are
    /// not removed here; only DestroyAll removes them. InitAnchorPos runs after the loop because it
    /// needs posListLeft filled and titlePos emptied.
    /// </summary>
    public void InitLeftPart(string title) {
        curIndex = 0;
        sliderTrans.localPosition = new Vector2(sliderTrans.localPosition.x, posList[0].transform.localPosition.y);
        if (storyTitle) {
            storyTitle.text = title;
        }



        string storyId = StoryContentManager.Instance.GetStoryId(title);
        int length = StoryContentManager.Instance.GetStoryLength(title);
        if (posListLeft == null) {
            posListLeft = new List<Transform>();
        } else {
            posListLeft.Clear();
        }
        if (titlePos == null) {
            titlePos = new List<float>();
        } else {
            titlePos.Clear();
        }


        for (int i = 0; i < 14; i++) {
            GameObject chapterPrefab = Resources.Load("ChapterCardItem") as GameObject;
            GameObject realChapter = Instantiate(chapterPrefab);
            realChapter.transform.SetParent(contentParent);
            realChapter.transform.localScale = Vector3.one;
            realChapter.transform.localPosition = Vector3.zero;

            ChapterCardItem realChapterCardItem = realChapter.GetComponent<ChapterCardItem>();
            realChapterCardItem.InitChapterCardItem(storyId, i + 1);//当前故事的第i张卡牌
            posListLeft.Add(realChapter.transform);
        }



        InitAnchorPos();
        ResetPos();
    }

    private void LeftPosMove(int index) {

        // Switching the ScrollRect off and on around the assignment drops any scroll velocity it
        // held, so inertia does not carry the column away from titlePos[index].
        sr.enabled = false;
        contentParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(contentParent.localPosition.x, titlePos[index]);
        sr.enabled = true;

    }

    private void RightPosMove() {
        // The marker stays put until InitLeftPart has built all 14 anchors.
        if (anchorList == null || anchorList.Count != 14) {
            return;
        }
        float actualLength = Mathf.Abs(contentParent.localPosition.y);
        int packIndex = 0;
        // Searching from the end makes the first hit the deepest anchor passed. If distance is 650
        // and anchors are 300, 600, 900, then packIndex is 2.
        for (int i = anchorList.Count - 1; i >= 0; i--) {
            if (actualLength > anchorList[i]) {
                packIndex = i + 1;
                break;
            }
        }
        // Returning on an unchanged pack keeps a new tween from starting every frame.
        if (curIndex == packIndex) {
            return;
        }
        // packIndex is 0-based and locatePosSub takes a 1-based index, hence the +1.
        locatePosSub(packIndex + 1);
    }




    void Start() {
        if (closeBtn) {
            closeBtn.onClick.AddListener(HideDetailPanel);
        }
        coffee.text = GetProperty.instatce.coffeNum;
        diamond.text = GetProperty.instatce.dianum;
    }

    private void HideDetailPanel() {
        DestroyAll();
        GetComponent<PopWindowAnimator>().HideWithoutDes();
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so childCount stays fixed during the loop
    /// and every child is reached.
    /// </summary>
    public void DestroyAll() {
        if (contentParent && contentParent.transform.childCount != 0) {
            for (int i = 0; i < contentParent.transform.childCount; i++) {
                GameObject go = contentParent.transform.GetChild(i).gameObject;
                Destroy(go);
            }
        }
        posListLeft.Clear();
    }

    static int version = 0;
    /// <summary>
    /// Reuses the panel already under CollectionDetailPanelParent, rebuilding its cards and
    /// replaying the show animation. Otherwise it loads the prefab, places it at the parent's
    /// origin at unit scale and builds the cards.
    /// </summary>
    public static void ShowDetailPanel(string storyName) {
        GameObject contentParent = GameObject.Find("CollectionDetailPanelParent");
        if (contentParent) {

            if (contentParent.transform.childCount != 0) {
                contentParent.transform.GetChild(0).GetComponent<CollectionDetailPanel>()
                    .InitLeftPart(storyName);
                contentParent.transform.GetChild(0).GetComponent<PopWindowAnimator>()
                    .ShowWithoutCreate();
            } else {
                GameObject prefab = Resources.Load("CollectionDetailPanel") as GameObject;
                GameObject panel = Instantiate(prefab);
                panel.transform.SetParent(contentParent.transform);
                panel.transform.localPosition = Vector3.zero;
                panel.transform.localScale = Vector3.one;
                panel.GetComponent<CollectionDetailPanel>().InitLeftPart(storyName);
            }
        } else {
            Debug.LogError("Can`t find parent:");
        }
    }

}
