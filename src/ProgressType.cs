/*
 * Drives the mode panel for the story named in ChapterEventNew.CurStoryName. It shows the title,
 * the current and total chapter counts and the next chapter's price, and routes each button to
 * start, continue, buy the next chapter, or reset the chapter or the whole story. Start wires the
 * buttons once, while OnEnable refreshes the texts and fetches the status bar and LevelManager
 * each time the panel is shown; since Unity runs OnEnable before Start, Level is ready before any
 * click. Progress is shared through the static ChapterEventNew.curChapterNum, LevelInfo.storyInfo
 * and several PlayerPrefs entries keyed by story name.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// モード部分UIマネージャー
/// </summary>

public class ProgressType : MonoBehaviour
{
    #region Data Member
    [SerializeField]
    private UIText storyTitleUT;
    // 作品名
    [SerializeField]
    private Text storyTitle;

    //回想ボタン
    [SerializeField]
    private Button startNew;

    //続きからボタン
    [SerializeField]
    private Button continueChapter;

    // 次チャプターの続きボタン
    [SerializeField]
    private Button nextChapter;

    // 今章最初からスタートボタン
    [SerializeField]
    private Button resetChapter;

    //おまかせボタン
    [SerializeField]
    private Button resetStory;

    //カレット・本章数
    [SerializeField]
    private Text curChapter;

    //全て章数
    [SerializeField]
    private Text totalChapter;

    //次章開始のコスト
    [SerializeField]
    private Text nextChapterCost;

    [SerializeField]
    private Button goCollection;

    /// <summary>
    /// Root holds LoadScreen and is kept across the scene load; rootChild is the main canvas,
    /// hidden while a chapter loads.
    /// </summary>
    private GameObject Root;
    private ChapterLoad loadScreen;
    private ChapterItem chapter;
    private GameObject rootChild;
    private GameObject StoryItem;
    private StoryItem storyItem;
    private string storyName;
    private StatusBarManager statusBar;

    [SerializeField]
    private Text ResetChapterCoffe;
    [SerializeField]
    private Text ResetStoryCoffe;
    private LevelManager Level;

    /// <summary>
    /// Filled in Start from this object's CanvasGroup, so CG returns null before Start has run.
    /// </summary>
    private CanvasGroup cg;

    public CanvasGroup CG
    {
        get
        {
            return cg;
        }
    }
    
    #endregion

    #region Member Functions
    void Start()
    {

        Root = GameObject.Find("Root1");
        rootChild = GameObject.Find("MainCanvas");
        loadScreen = Root.transform.Find("LoadScreen").GetComponent<ChapterLoad>();

        #region Start Event
        // ゲーム作品タイトルチェンジ
        if (storyTitle)
        {
            // The key follows the pattern LC_STORY_<story>_Title; OnEnable reads the displayed
            // text for this key.
            storyTitleUT.key = string.Format("LC_STORY_" + ChapterEventNew.CurStoryName + "_Title");
        }


        //回想開始ボタン押下えいべんと
        if (startNew)
        {
            startNew.onClick.AddListener(() => { EnterStory(); });
        }


        //续接开始
        if (continueChapter)
        {
            continueChapter.onClick.AddListener(() => { ContinueStory(); });
        }


        //NextChapter
        if (nextChapter)
        {
            nextChapter.onClick.AddListener(() => { NextStory(); });
        }

        //リセットー実施
        if (resetChapter)
        {
            resetChapter.onClick.AddListener(() => { ResetChapter(); });
        }


        if (resetStory)
        {
            resetStory.onClick.AddListener(() => { ResetStory(); });
        }


        //当前章
        if (curChapter && totalChapter)
        {
            // When the player is mid-reading (OnReading above 1) and the stored chapter Id is at
            // least 2, the shown chapter is one behind curChapterNum; otherwise it is
            // curChapterNum itself. Either way it is capped at the story length: with 10 chapters
            // and curChapterNum 12, the reading branch gives 11, which is above 10, so 10 is
            // shown.
            if (PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "OnReading") > 1 && LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id >= 2)
            {
                if (ChapterEventNew.curChapterNum - 1 > StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName))
                {
                    curChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();
                }
                else
                {
                    curChapter.text = (ChapterEventNew.curChapterNum - 1).ToString();
                }
            }
            else
            {
                if (ChapterEventNew.curChapterNum > StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName))
                {
                    curChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();
                }
                else
                {
                    curChapter.text = ChapterEventNew.curChapterNum.ToString();
                }
            }


            totalChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();
        }


        //获取下一章开始时的价格
        if (nextChapterCost)
        {
            // Parses the chapter text written above, so the price shown is for the chapter after
            // it: showing 4 asks GetPrice for chapter 5. This needs curChapter assigned whenever
            // nextChapterCost is.
            nextChapterCost.text = ProgressDataManager.Instance.GetPrice(ChapterEventNew.CurStoryName, int.Parse(curChapter.text) + 1).ToString();
        }
        if(cg == null)
        {
            cg = this.GetComponent<CanvasGroup>();
        }

        #endregion
        //去图鉴界面
        if (goCollection)
        {
            goCollection.onClick.AddListener(() => { GoDirectToCollection(); });
        }

    }
    /// <summary>
    /// Hides this panel, turns the story's name key into localized text and opens the collection
    /// detail panel with it.
    /// </summary>
    private void GoDirectToCollection()
    {
        this.GetComponent<PopWindowAnimator>().HideWindow();
        string name = LanguageManager.Instance.localLanguageDict[StoryContentManager.Instance.GetStoryName(ChapterEventNew.CurStoryName)][LanguageManager.languageKind];
        CollectionDetailPanel.ShowDetailPanel(name);

    }

    public void OnEnable()
    {

        // Resetting IsChanged here means ContinueStory sets IsReadAllSave unless a chapter reset
        // has since set IsChanged to 1.
        PlayerPrefs.SetInt("IsChanged", 0);

        statusBar = GameObject.Find("StatusBar").GetComponent<StatusBarManager>();


        if (storyTitle)
        {
            storyTitleUT.key = string.Format("LC_STORY_" + ChapterEventNew.CurStoryName + "_Title");
            // The key is rebuilt here too, because Start runs only once while CurStoryName can
            // change between enables.
            storyTitle.text = LanguageManager.Instance.localLanguageDict[storyTitleUT.key][LanguageManager.languageKind];
        }


        if (curChapter && totalChapter)
        {

            // The same test as in Start, so a later enable shows the chapter that the first start
            // showed.
            if (PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "OnReading") > 1 && LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id >= 2)
            {
                if (ChapterEventNew.curChapterNum - 1 > StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName))
                {
                    curChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();
                }
                else
                {
                    curChapter.text = (ChapterEventNew.curChapterNum - 1).ToString();
                }

            }
            else
            {
                if (ChapterEventNew.curChapterNum > StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName))
                {
                    curChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();
                }
                else
                {
                    curChapter.text = ChapterEventNew.curChapterNum.ToString();
                }
            }
            totalChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString();

        }


        if (nextChapterCost)
        {
            nextChapterCost.text = ProgressDataManager.Instance.GetPrice(ChapterEventNew.CurStoryName, int.Parse(curChapter.text) + 1).ToString();
        }

        // Kept for ResetStoryContent, which deletes the auto save under this name.
        storyName = ChapterEventNew.CurStoryName;

        Level = GameObject.Find("LevelManager").GetComponent<LevelManager>();


    }


    /// <summary>
    /// Starts the story from chapter 1: logs an analytics event named &lt;story&gt;-1 with the
    /// player's uid, marks IsRestStory, posts an unlock for chapter 1 and begins loading.
    /// </summary>
    public void EnterStory()
    {
        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Chapter", uid);
        TalkingDataGA.OnEvent(ChapterEventNew.CurStoryName + "-" + 1, param);
        PlayerPrefs.SetInt("IsRestStory", 1);
        loadScreen.gameObject.SetActive(true);
        Level.PostLevelInfo("unlock", ChapterEventNew.CurStoryName, 1);
        // The load coroutine runs on this behaviour; Root is kept alive across the scene load so
        // LoadScreen survives it, and the main canvas and this panel are hidden.
        StartCoroutine(loadScreen.LoadingSceneFromLocal(ChapterEventNew.CurStoryName));
        rootChild.SetActive(false);
        DontDestroyOnLoad(Root);
        this.gameObject.SetActive(false);

    }


    /// <summary>
    ///  继续当前章
    /// </summary>
    public void ContinueStory()
    {
        if (PlayerPrefs.GetInt("IsChanged") == 0) PlayerPrefs.SetInt("IsReadAllSave", 1);
        // Resumes at the chapter stored in LevelInfo, capped at the story length: a stored Id of
        // 11 in a 10-chapter story loads chapter 10.
        ChapterEventNew.curChapterNum = LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id;

        if (ChapterEventNew.curChapterNum > StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName))
        {
            ChapterEventNew.curChapterNum = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName);
        }
        loadScreen.gameObject.SetActive(true);
        StartCoroutine(loadScreen.LoadingSceneFromLocal(ChapterEventNew.CurStoryName));
        rootChild.SetActive(false);
        DontDestroyOnLoad(Root);
        this.gameObject.SetActive(false);
    }


    /// <summary>
    ///  続けて次章
    /// </summary>
    public void NextStory()
    {
        // The displayed cost text is passed as the price; nothing happens if IsEnoughOfCof returns
        // false.
        if (Level.IsEnoughOfCof(nextChapterCost.text, "home"))
        {
            string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Chapter", uid);
            // The event name uses the chapter about to be opened, one past the stored Id.
            TalkingDataGA.OnEvent(ChapterEventNew.CurStoryName + "-" + (LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id + 1), param);

            PlayerPrefs.SetInt("IsReadAllSave", 0);
            PlayerPrefs.SetInt("IsRestStory", 0);
            statusBar.RefreshUI();

            // The stored Id is advanced before curChapterNum copies it, so both point at the new
            // chapter: Id 3 becomes 4, and chapter 4 is posted as unlocked and loaded.
            LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id++;
            ChapterEventNew.curChapterNum = LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id;
            loadScreen.gameObject.SetActive(true);
            Debug.LogError("////" + LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id);
            Level.PostLevelInfo("unlock", ChapterEventNew.CurStoryName, ChapterEventNew.curChapterNum);
            StartCoroutine(loadScreen.LoadingSceneFromLocal(ChapterEventNew.CurStoryName));
            rootChild.SetActive(false);
            DontDestroyOnLoad(Root);
            this.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// リセあっと
    /// </summary>
    public void ResetChapter()
    {
        // Opens the confirmation only when IsEnoughOfCof accepts a cost of 1; a message text is
        // set for ChineseT and for ChineseS, and confirming runs ResetChapterContent.
        if (Level.IsEnoughOfCof("1", "home"))
        {
            GameObject win = WindowMgr.GetInstance().openWindow("MainCanvas", "MessageBox");
            if (LanguageManager.languageKind == LanguageManager.Language.ChineseT)
            {
                win.GetComponent<MessageBox>().Init("確定要重新開始章節？", ResetChapterContent);
            }
            else if (LanguageManager.languageKind == LanguageManager.Language.ChineseS)
            {
                win.GetComponent<MessageBox>().Init("确定要重新开始章节？", ResetChapterContent);
            }
            PlayerPrefs.SetInt("IsChanged", 0);

        }

    }

    /// <summary>
    /// Confirm action of the chapter reset: marks IsChanged so ContinueStory leaves IsReadAllSave
    /// alone, clears the story's ShowEnd and OnReading entries, reloads the stored chapter Id,
    /// reports reset_chapter and then loads through ContinueStory.
    /// </summary>
    private void ResetChapterContent()
    {
        //button touch
        PlayerPrefs.SetInt("IsChanged", 1);
        if (Level.IsEnoughOfCof("1", "home"))
        {

            if (PlayerPrefs.GetInt("IsChanged") == 1)
            {
                PlayerPrefs.SetInt("IsReadAllSave", 0);
                PlayerPrefs.SetInt("IsChange", 0);//玩家不想看了
            }

            // Round-tripping through int.Parse normalizes the stored coffee text, so "007" becomes
            // "7"; a non-numeric value throws here.
            GetProperty.instatce.coffeNum = int.Parse(GetProperty.instatce.coffeNum).ToString();
            if (statusBar != null)
            {
                statusBar.RefreshUI();
            }
            Debug.Log(GetProperty.instatce.coffeNum);
            PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "ShowEnd", 0);
            // With OnReading at 0, the chapter display on the next enable takes the branch that
            // shows curChapterNum itself.
            PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "OnReading", 0);
            ChapterEventNew.curChapterNum = LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id;
            Level.PostLevelInfo("reset_chapter", ChapterEventNew.CurStoryName, ChapterEventNew.curChapterNum);
            ContinueStory();
        }
    }

    /// <summary>
    /// Same cost gate and message box as ResetChapter, but confirming runs ResetStoryContent.
    /// </summary>
    public void ResetStory()
    {
        if (Level.IsEnoughOfCof("1", "home"))
        {
            GameObject win = WindowMgr.GetInstance().openWindow("MainCanvas", "MessageBox");
            if (LanguageManager.languageKind == LanguageManager.Language.ChineseT)
            {

                win.GetComponent<MessageBox>().Init("確定要重新開始故事？", ResetStoryContent);
            }
            else if (LanguageManager.languageKind == LanguageManager.Language.ChineseS)
            {
                win.GetComponent<MessageBox>().Init("确定要重新开始故事？", ResetStoryContent);

            }
        }
    }

    public void ResetStoryContent()
    {

        GetProperty.instatce.coffeNum = int.Parse(GetProperty.instatce.coffeNum).ToString();
        if (statusBar != null)
        {
            statusBar.RefreshUI();
        }
        // Needs an active scene object named exactly after the story that carries a StoryItem
        // component.
        StoryItem = GameObject.Find(ChapterEventNew.CurStoryName);
        storyItem = StoryItem.GetComponent<StoryItem>();
        storyItem.SetState(true);
        // Saved parameters for the story are cleared only if an entry exists, so a story with none
        // does not throw.
        if (ProgressManager.parameArray.ContainsKey(ChapterEventNew.CurStoryName))
        {
            ProgressManager.parameArray[ChapterEventNew.CurStoryName].Clear();
        }
        PlayerPrefs.SetInt("IsRestStory", 1);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "ShowTypeOne", 1);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "ShowEnd", 0);
        // Writes the story back to chapter 1 with default hair and clothing indices, then reads
        // the chapter value back into curChapterNum, giving 1.
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "Chapter", 1);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "OnReading", 0);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "InitCloth", 0);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "InitStoryClothe", 0);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "hairIndex", 1);
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "clotheIndex", 0);
        ChapterEventNew.curChapterNum = PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "Chapter");
        // The reset is posted with chapter 0, unlike the chapter reset, which posts the stored Id.
        Level.PostLevelInfo("reset_story", ChapterEventNew.CurStoryName, 0);
        this.gameObject.SetActive(false);
        this.GetComponent<PopWindowAnimator>().HideWindow();
        // Uses storyName captured in OnEnable, which matches CurStoryName as long as it has not
        // changed since the panel was shown.
        SingleTon<StorySaveProgress>.GetInstance().DeleSaveAuto(storyName);
    }

#endregion
}
