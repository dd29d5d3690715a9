/*
 * Fills a story item from the StoryContent for storyId: the localized title and introduction, a
 * background sprite from Resources, and the button text keys. All three buttons report the story's
 * StoryId to the ChapterEventNew on the ProgressItem object, and the GameObject is renamed to that
 * StoryId.
 */
using UnityEngine;

using UnityEngine.UI;

// 当item预创建后，初始化这个item的内容信息

public class StoryItemPanel : MonoBehaviour {

    [SerializeField]
    private UIText storyTitleUT;
    [SerializeField]
    private Text storyTitle;

    [SerializeField]
    private UIText storyInfoUT;
    [SerializeField]
    private Text storyInfo;

    [SerializeField]
    private UIText startBtnUT;
    [SerializeField]
    private Button startBtn;

    [SerializeField]
    private UIText endBtnUT;
    [SerializeField]
    private Button endBtn;

    [SerializeField]
    private Image storyBg;
    [SerializeField]
    private Button bgBtn;

	private ChapterEventNew chapterEvent;

	private StoryContent storyContent;

    /// <summary>
	/// 通过StoryContentManager
    /// </summary>
    /// <param name="storyId"></param>
    public void InitUiPanel(int storyId)
    {	
		chapterEvent = GameObject.Find("ProgressItem").GetComponent<ChapterEventNew>();
		storyContent = StoryContentManager.Instance.GetStoryContent(storyId);

		// Fills the language dictionary when it is empty, since both lookups below read it by text
		// key and then by language.
		if (Manager.LanguageManager.Instance.localLanguageDict.Count <= 0) {
			Manager.LanguageManager.Instance.ChangeLanguage(Manager.LanguageManager.languageKind);
		}

        storyTitle.text = Manager.LanguageManager.Instance.localLanguageDict[storyContent.TitleKey][Manager.LanguageManager.languageKind];
        storyTitleUT.key = storyContent.TitleKey;

        storyInfo.text = Manager.LanguageManager.Instance.localLanguageDict[storyContent.IntroduceKey][Manager.LanguageManager.languageKind];
        storyInfoUT.key = storyContent.IntroduceKey;

		// For example, ImagePath "a" loads "NewHomeResource/home/a"; Resources.Load gives null
		// when nothing is found there.
		string source = "NewHomeResource/home/" + storyContent.ImagePath;

		storyBg.sprite = Resources.Load<Sprite>(source);
        
        startBtnUT.key = "LC_UI_StartAtOnce";
        endBtnUT.key = "LC_UI_Restart";

        // AddListener adds one more listener per call, so initializing the same item twice makes
        // each click report twice.
        startBtn.onClick.AddListener(PressUiBtn);
        bgBtn.onClick.AddListener(PressUiBtn);
        endBtn.onClick.AddListener(PressUiBtn);

        this.name = storyContent.StoryId;
    }

    private void PressUiBtn() {
        chapterEvent.StoryName(storyContent.StoryId);
    }
}
