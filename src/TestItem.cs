/*
 * Debug button that moves the current story to the chapter number on its own label. Start finds
 * the loading screen under Root1, shows the adventure UI's title, wires the button and looks up
 * LevelManager and AdvSaveManager. On click it calls the save manager's OnApplicationQuit, writes
 * the chapter into LevelInfo, clears two save flags, posts a gm_unlock level message and starts
 * the scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class TestItem : MonoBehaviour
{
    private Button objBtn;
    private Text chapterNum;

    public Transform AdvUI;
    public GameObject chapterTitle;
    private GameObject Root;
    private ChapterLoad loadScreen;
    private LevelManager Level;

    public GameObject Engine;
    public AdvSaveManager saveManager;
	// Use this for initialization
    void Start()
    {
        Root = GameObject.Find("Root1");
        loadScreen = Root.transform.Find("LoadScreen").GetComponent<ChapterLoad>();
        AdvUI = GameObject.Find("Canvas-AdvUI").transform;
        if(AdvUI!=null)
        {
            chapterTitle = AdvUI.Find("Title").gameObject;
            chapterTitle.SetActive(true);
        }

        objBtn = gameObject.GetComponentInChildren<Button>();
        chapterNum = objBtn.gameObject.GetComponentInChildren<Text>();
        if(objBtn!=null)
        {
            objBtn.onClick.AddListener(GameTest);
        }
        Level = GameObject.Find("LevelManager").GetComponent<LevelManager>();

        Engine = GameObject.Find("AdvEngine");
        saveManager = Engine.GetComponent<AdvSaveManager>();
    }

    void GameTest()
    {

        saveManager.OnApplicationQuit();

        // The label must hold an integer, or int.Parse throws.
        int curChapterNum = int.Parse(chapterNum.text);
        loadScreen.gameObject.SetActive(true);
        // Set before PostLevelInfo, which is passed the value read back from LevelInfo, so the
        // message carries the new chapter.
        LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id = curChapterNum;

        PlayerPrefs.SetInt("IsReadAllSave",0);
        PlayerPrefs.SetInt("IsRestStory",0);

        Level.PostLevelInfo("gm_unlock", ChapterEventNew.CurStoryName,LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id);
        StartCoroutine(loadScreen.LoadingSceneFromLocal(ChapterEventNew.CurStoryName));              
    }
}
