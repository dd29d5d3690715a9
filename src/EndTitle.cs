/*
 * Drives the panel shown at the end of a story chapter, offering a return to the main menu, the
 * next chapter, or a restart of the chapter or of the whole story. OnEnable requests completion
 * data from the server. Start wires the buttons, looks up scene objects by name and fills in
 * chapter numbers and the next chapter's price. The chapter, restart and story actions each check
 * the player's balance and open a MessageTitle confirmation. Only the confirmed callback deducts
 * the cost, records progress in PlayerPrefs and LevelInfo, and reloads the story through
 * loadScreen.
 */
using UnityEngine;
using System.Collections.Generic;
using Utage;
using Ex;
using LitJson;

public class EndTitle : MonoBehaviour {

    [SerializeField]
    private UIText storyTitleUT;
	[SerializeField]
	private UnityEngine.UI.Text storyTitle;
	[SerializeField]
	private UnityEngine.UI.Button returnMainGame;
	[SerializeField]
	private UnityEngine.UI.Button nextChapter;
	[SerializeField]
	private UnityEngine.UI.Button resetChapter;
	[SerializeField]
	private UnityEngine.UI.Button resetStory;
	[SerializeField]
	private UnityEngine.UI.Text curChapter;
	[SerializeField]
	private UnityEngine.UI.Text totalChapter;
	[SerializeField]
	private UnityEngine.UI.Text nextChapterCost;
	Dictionary<string,object> eventParams = new Dictionary<string, object>();
	private GameObject root;
	private GameObject first;
	private GameObject Manageres;
	private GameObject soundManageres;
	[SerializeField]
	public GameObject Engine;
	public GameObject mainGame;

	/// <summary>
	/// Compared with "first" to decide whether leaving or advancing grants an extra diamond.
	/// </summary>
	public static string reward_flag;

	private GameObject Root;
	private ChapterLoad loadScreen;
	private GameObject StoryItem;
	private StoryItem storyItem;
	public static bool isShowDiaPanel;
    public string storyname;
	public AdvSaveManager saveManager;

	LevelManager Level;

	void OnEnable()
	{
		// Fills eventParams once per component lifetime, so re-enabling the panel keeps the first chapter
		// id read from PlayerPrefs "id".
		if (eventParams.Count == 0 && !eventParams.ContainsKey ("Chapter")) 
		{
			string chapterId = PlayerPrefs.GetString ("id");
			eventParams.Add ("Chapter", chapterId);
		}

        storyname = ChapterEventNew.CurStoryName;

        if (storyTitle)
        {
            
            // The title key is "LC_STORY_" + story name + "_Title", and the localized text is
            // picked from that entry by the current languageKind.
            storyTitleUT.key = string.Format("LC_STORY_" + ChapterEventNew.CurStoryName + "_Title");
            storyTitle.text = Manager.LanguageManager.Instance.localLanguageDict[storyTitleUT.key][Manager.LanguageManager.languageKind];
        }

		// Asks the server for this story's completion data at the current chapter Id;
		// LevelData.GetsData handles the reply when the coroutine finishes.
		JsonData jsonData = LevelData.RequestData ("completion", ChapterEventNew.CurStoryName,LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id.ToString ());
		string data = jsonData.ToJson ().ToString ();
		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, data, LevelData.GetsData));

		Level = GameObject.Find ("LevelManager").GetComponent<LevelManager> ();
	}

	void Start()
	{
		this.gameObject.GetComponent<PopWindowAnimator> ().ShowWindow ();



        if (storyTitle)
        {
            storyTitleUT.key = string.Format("LC_STORY_" + ChapterEventNew.CurStoryName + "_Title");
        }

		if (returnMainGame) 
		{
			returnMainGame.onClick.AddListener (ReturnMainGame);
		} 

		if (nextChapter) 
		{
			nextChapter.onClick.AddListener (NextChapter);
		}

		if (resetChapter) 
		{
			resetChapter.onClick.AddListener (ResetChapter);
		}

		if (resetStory) 
		{
			resetStory.onClick.AddListener (ResetStory);
		}

		// first is set only when Root1 exists; UnloadScene relies on it being found here.
		if(root == null)
		{
			root = GameObject.Find("Root1");
			if(root != null)
			{
				first = root.transform.Find("MainCanvas").gameObject;
			}
		}

		// These lookups by name need AdvEngine, MainGame, Manageres with a SoundManager child, and
		// Root1 with a LoadScreen child to be present, or the following dereferences throw.
		Engine = GameObject.Find("AdvEngine");
		mainGame = GameObject.Find("MainGame");
		Manageres = GameObject.Find("Manageres");
		soundManageres = Manageres.transform.Find("SoundManager").gameObject;
		Root = GameObject.Find("Root1");
		loadScreen = Root.transform.Find("LoadScreen").GetComponent<ChapterLoad>();
		saveManager = Engine.GetComponent<AdvSaveManager>();

		if(curChapter && totalChapter)
		{
			// Both branches show the current chapter Id, so the OnReading condition does not
			// change the text.
			if (PlayerPrefs.GetInt (ChapterEventNew.CurStoryName + "OnReading") < 1 && LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id >= 2) 
			{
					
				curChapter.text = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id.ToString ();
			}
			else 
			{
				
				curChapter.text = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id.ToString ();
			}
			totalChapter.text = StoryContentManager.Instance.GetStoryLength(ChapterEventNew.CurStoryName).ToString ();
		}
		if(nextChapterCost)
		{
			
			// The price is for the chapter after the one shown, e.g. curChapter "3" gives
			// GetPrice(story, 4); it relies on curChapter being filled above.
			nextChapterCost.text = ProgressDataManager.Instance.GetPrice (ChapterEventNew.CurStoryName, int.Parse (curChapter.text) + 1).ToString ();
		}
	}
	//离开本章节,去主页界面
	void ReturnMainGame()
	{
		saveManager.OnApplicationQuit ();

		// Records that the award for this story and chapter Id has been taken, under a key such as
		// story name + "3Award" for chapter 3.
		PlayerPrefs.SetInt (ChapterEventNew.CurStoryName+ LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id+"Award", 1);
		Debug.LogError (LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id);
		// Chapters before 14 clear ShowEnd and OnReading, and chapter 1 also clears ShowTypeOne;
		// from 14 on, both are set to 1. For example, leaving chapter 14 stores ShowEnd = 1 and
		// OnReading = 1.
		if (LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id < 14)
		{
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "ShowEnd" , 0);
			if (LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id == 1)
			{
				PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "ShowTypeOne" , 0);
			}
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "OnReading", 0);
		}
		if (LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id >= 14) 
		{
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "ShowEnd" , 1);
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "OnReading", 1);
		}

		

		WindowMgr.GetInstance().delete("EndTitle");//关闭面板
		UnloadScene("test");

		// The extra diamond is granted only after the panel is closed and the main menu is shown.
		if (reward_flag == "first") 
		{
			DiamondPanel.getDiaNum++;
			Debug.LogError ("DiamondPanel.getDiaNum: " + DiamondPanel.getDiaNum);
			DiamondPanel.ShowDiamondPanel ();
		}
	}
	//进入下一章节
	void NextChapter()
	{
		Debug.LogError (GetProperty.instatce.coffeNum);
		// The cost text is checked before the dialog opens and checked again in NextChapterContent
		// when the player confirms.
		if (Level.IsEnoughOfCof(nextChapterCost.text, "story"))
		{
			//如果体力够就打开面板
			GameObject messageTitlePanel = WindowMgr.GetInstance().openWindow("Canvas-AdvUI/MainGame","MessageTitle");
			// Only the two Chinese language kinds get a prompt; for any other languageKind the
			// window opens but Init is not called, so no confirm handler is attached here.
			if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseT)
			{
				messageTitlePanel.GetComponent<MessageTitle>().Init("確定要開始下一章節？",NextChapterContent);
			}
			else if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseS)
			{
				messageTitlePanel.GetComponent<MessageTitle>().Init("确定要开始下一章节？",NextChapterContent);
			}
			

		}

	}

	void NextChapterContent()
	{
		if (Level.IsEnoughOfCof(nextChapterCost.text, "story")) 
		{
			Debug.LogError (Level.IsEnoughOfCof (nextChapterCost.text, "story") + "//" + nextChapterCost.text);
			saveManager.OnApplicationQuit ();

			PlayerPrefs.SetInt ("IsReadAllSave", 0);
			PlayerPrefs.SetInt ("IsRestStory", 0);
			if (reward_flag == "first") {
				DiamondPanel.getDiaNum++;
			}
			Debug.LogError ("DiamondPanel.getDiaNum: " + DiamondPanel.getDiaNum);
			isShowDiaPanel = true;
			// coffeNum is stored as text, so it is parsed, reduced by the next chapter's price and
			// written back; e.g. "10" with price 3 becomes "7".
			GetProperty.instatce.coffeNum = (int.Parse (GetProperty.instatce.coffeNum) - ProgressDataManager.Instance.GetPrice (ChapterEventNew.CurStoryName, int.Parse (curChapter.text) + 1)).ToString ();
			//下一章
			ChapterEventNew.curChapterNum = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id;
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "OnReading", 0);

			// The pre-increment raises Id by exactly one, e.g. 3 becomes 4, and the analytics
			// event and unlock post that follow use the new Id.
			LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id = ++LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id;
			this.loadScreen.gameObject.SetActive (true);
			TalkingDataGA.OnEvent (ChapterEventNew.CurStoryName + "-" + LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id, eventParams);
			Level.PostLevelInfo ("unlock", ChapterEventNew.CurStoryName, LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id);
			StartCoroutine (loadScreen.LoadingSceneFromLocal (ChapterEventNew.CurStoryName));
		}

	}

	//重新开始本章
	void ResetChapter()
	{
		if (Level.IsEnoughOfCof ("1", "story")) 
		{
			GameObject messageTitlePanel = WindowMgr.GetInstance ().openWindow ("Canvas-AdvUI/MainGame", "MessageTitle");
			if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseT) 
			{
				messageTitlePanel.GetComponent<MessageTitle> ().Init ("確定要重新開始章節？", ResetChapterContent);
			} 
			else if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseS) 
			{
				messageTitlePanel.GetComponent<MessageTitle> ().Init ("确定要重新开始章节？", ResetChapterContent);
			}
		}
	}

	/// <summary>
	/// Restarting the chapter costs a fixed 1, deducted from coffeNum. It drops this story's
	/// changed parameters and reloads the same chapter Id through ContinueStory.
	/// </summary>
	void ResetChapterContent()
	{						
		PlayerPrefs.SetInt ("IsReadAllSave", 0);
		GetProperty.instatce.coffeNum = (int.Parse (GetProperty.instatce.coffeNum) - 1).ToString ();

		if (ProgressManager.parameArray.ContainsKey (ChapterEventNew.CurStoryName) ) 
		{
			ProgressManager.parameArray [ChapterEventNew.CurStoryName].Clear ();
		}

		PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "OnReading", 0);
		ChapterEventNew.curChapterNum = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id;
		Level.PostLevelInfo ("reset_chapter", ChapterEventNew.CurStoryName, ChapterEventNew.curChapterNum);
		ContinueStory ();
	}

	/// <summary>
	/// Closes this panel and reloads the story at its current chapter Id without changing the Id.
	/// </summary>
	public void ContinueStory()
	{
		WindowMgr.GetInstance().delete("EndTitle");


		ChapterEventNew.curChapterNum = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id;
		this.loadScreen.gameObject.SetActive (true);
		StartCoroutine (loadScreen.LoadingSceneFromLocal (ChapterEventNew.CurStoryName));
	}

	//重新开始故事
	public void ResetStory()
	{
		if (Level.IsEnoughOfCof ("1", "story")) 
		{
			// Unlike the other dialogs, this one is opened under Canvas-AdvUI rather than
			// Canvas-AdvUI/MainGame.
			GameObject messageTitlePanel = WindowMgr.GetInstance ().openWindow ("Canvas-AdvUI", "MessageTitle");
			if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseT) 
			{
				messageTitlePanel.GetComponent<MessageTitle> ().Init ("確定要重新開始故事？", ResetStoryContent);
			} 
			else if (Manager.LanguageManager.languageKind == Manager.LanguageManager.Language.ChineseS) 
			{
				messageTitlePanel.GetComponent<MessageTitle> ().Init ("确定要重新开始故事？", ResetStoryContent);
			}
		}
	}

	void ResetStoryContent()
	{
		GetProperty.instatce.coffeNum = (int.Parse (GetProperty.instatce.coffeNum) - 1).ToString ();
		//删除本章节中修改过的参数
		if (ProgressManager.parameArray.ContainsKey (ChapterEventNew.CurStoryName)) //如果存在这一章节的参数表
		{
			ProgressManager.parameArray [ChapterEventNew.CurStoryName].Clear (); //清除此章节所有的参数的改变
		}
		// IsRestStory = 1 and the reset_story post with chapter 0 mark a full restart; the story's
		// automatic save is deleted before loading.
		PlayerPrefs.SetInt ("IsRestStory", 1);
		PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + "OnReading", 0);
		Level.PostLevelInfo ("reset_story", ChapterEventNew.CurStoryName, 0);
		ChapterEventNew.curChapterNum = LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id;
		SingleTon<StorySaveProgress>.GetInstance().DeleSaveAuto(storyname);
		this.loadScreen.gameObject.SetActive (true);
		StartCoroutine (loadScreen.LoadingSceneFromLocal (ChapterEventNew.CurStoryName));
	}



	/// <summary>
	/// Returns to the main menu by deactivating the game, engine and sound objects and activating
	/// MainCanvas, all found in Start.
	/// </summary>
	void UnloadScene(string sceneName)
	{
		mainGame.gameObject.SetActive(false);
		Engine.gameObject.SetActive(false);
		first.gameObject.SetActive(true);
		soundManageres.SetActive (false);
	}


    private void OnDestroy()
    {

        this.gameObject.GetComponent<PopWindowAnimator>().HideWindow();

        WindowMgr.GetInstance().clearCache();
    }
}
