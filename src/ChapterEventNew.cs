/*
 * Keeps story-selection state in static fields and opens the progress window that fits the chosen
 * story. StoryName builds the story list from StoryContentManager on its first call only, records
 * the chosen name and calls ShowMode. ShowMode reads the story's current chapter from LevelInfo
 * and its reading flags from PlayerPrefs. It then opens one of four ProgressType windows under
 * MainCanvas and plays its pop-in animation. Because the lists and dictionaries are static, they
 * last for the whole run across instances and scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
public class ChapterEventNew:MonoBehaviour
{
    /// <summary>
    /// 当前章节序号
    /// </summary>
    public static int curChapterNum;

    public static bool isPrelude = false;

    /// <summary>
    /// 章节数
    /// </summary>
    public static int ChapterLength = 6;

    /// <summary>
    /// 当前章节的名字
    /// </summary>
    public static string CurStoryName;

    /// <summary>
    /// 接受到的剧情列表
    /// </summary>
    public static List<StoryData> StoryDataList = new List<StoryData>();

    /// <summary>
    /// 剧情名与序号索引
    /// </summary>
    public static Dictionary<string, int> StoryNameIndexDict = new Dictionary<string, int>();

    /// <summary>
    /// 剧情总数
    /// </summary>
    public static int StoryNumber = 2;

    /// <summary>
    /// 本章阅读状态：本章是否已经阅读完（首次）
    /// false:第一次打开
    /// true :第一次打开阅读完成了
    /// </summary>
    public static Dictionary<string, int> chapterRead = new Dictionary<string, int>();

    private static bool isAddStoyContent = true;

    public void Awake() 
    {
    }

    private void InitChapterDict()
    {
    }

    /// <summary>
    /// 从剧情列表点击获取故事名和章节序号
    /// </summary>
    /// <param name="name"></param>
    public void StoryName(string name)
    {
        // The story list is built only on the first selection of the run, as the lists it fills are
        // static; a second build would throw on duplicate dictionary keys.
        if(isAddStoyContent)
        {
            StoryContent();
        }
        CurStoryName = name;     

        ShowMode();
    }

    /// <summary>
    /// 选完剧情后判断当前阅读状态，并调用相应的UI信息
    /// </summary>
    public void ShowMode()
    {
        GameObject showGO = null;
        curChapterNum = LevelInfo.storyInfo[CurStoryName].Id;
        // PlayerPrefs.GetInt returns 0 for keys never set, so a story never opened counts as not
        // being read.
        int isReading = PlayerPrefs.GetInt(CurStoryName+"OnReading");
        int showType = PlayerPrefs.GetInt(CurStoryName + "ShowTypeOne");
        // Case choice: not reading and at chapter 1 or below opens ProgressTypeOne when
        // ShowTypeOne is 1, otherwise Three. Not reading past chapter 1 opens Four at or beyond
        // the story's length, otherwise Three. Reading at or past the length with ShowEnd set to 1
        // opens Four, and anything else opens Two. For example, a 6-chapter story at chapter 6
        // with OnReading 0 gets Four.
        if(isReading==0 &&curChapterNum<=1)
        {
            if(showType==1)
            {
                showGO = WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeOne");
                showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
            }
            else
            {
                showGO = WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeThree");
                showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
            }
        }
        else if(isReading==0&&(curChapterNum>1))
        {
            // Needs StoryContent to have run, because CurStoryName is looked up in
            // StoryNameIndexDict; a name missing there throws KeyNotFoundException.
            if(curChapterNum>=StoryDataList[StoryNameIndexDict[CurStoryName]].ChapterLength)
            {
                showGO=WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeFour");
                showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
            }
            else
            {
                showGO = WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeThree");
                showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
            }
        }
        else if (curChapterNum >= StoryDataList[StoryNameIndexDict[CurStoryName]].ChapterLength&&PlayerPrefs.GetInt(CurStoryName+"ShowEnd")==1)
        {
            showGO = WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeFour");
            showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
        }
        else
        {
            showGO = WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeTwo");
            showGO.GetComponent<PopWindowAnimator>().PopWindowInitAnimation();
        }
    }

    /// <summary>
    /// 从JSON读取剧情配置
    /// </summary>
    private void StoryContent() 
    {        
        isAddStoyContent = false;
        for (int i = 0; i < StoryContentManager.Instance.storyContentList.Count; i++)
        {
            StoryContent sc = StoryContentManager.Instance.storyContentList[i];
            StoryDataList.Add(new StoryData(sc.StoryId, sc.StoryLength));
            // A story's position in StoryDataList equals its index in storyContentList, which
            // keeps the dictionary aligned with the list; a repeated StoryId throws on Add.
            StoryNameIndexDict.Add(sc.StoryId, i);
        }

        for (int i = 0; i < StoryDataList.Count; i++)
        {
            // A missing or non-positive saved chapter is seeded to 1, so every story starts from
            // chapter 1.
            if (PlayerPrefs.GetInt(StoryDataList[i].StoryName + "Chapter") <= 0)
            {
                PlayerPrefs.SetInt(StoryDataList[i].StoryName + "Chapter", 1);
            }
        }
    }
}
