/*
 * MonoBehaviour that holds the current coffee and diamond counts as strings for the status bar,
 * and exposes itself through a static field set in Awake. It subscribes to the currency message in
 * Awake and unsubscribes in OnDestroy. RufreshCurrency copies the sent values and redraws the
 * status bar, while Start loads the property and chapter lists.
 */
using UnityEngine;
using System.Collections.Generic;
public class GetProperty : MonoBehaviour {
    public static GetProperty instatce;//单例模式
    public string coffeNum;//咖啡数量
    public string dianum;//钻石数量
    public string chapterID;				//章节切换ID
    public string chapterName; 				//章节名字
    public bool unLock; 					//章节解锁
    public List<Property> propertyArray;
    public List<ChapterItem> chapterArray;
	[SerializeField]
	private bool isRevert;
	[SerializeField]
	private GameStartData currency;
	public StatusBarManager status;
    void Awake()
    {
        instatce = this;
		// NotificationCentre keeps one handler per key, so this registration only takes effect if
		// no other instance holds the key; the removal in OnDestroy frees it again.
		SingleTon<NotificationCentre>.GetInstance().RegisterMessage(MessageContent.Message_Currency,RufreshCurrency);
    }

    void OnEnable()
    {
    }

    void Start()
    {
		if (isRevert) {
			PlayerPrefs.SetInt (ChapterEventNew.CurStoryName + LevelInfo.storyInfo [ChapterEventNew.CurStoryName].Id + "Award", 0);
			Debug.LogError ("isrevert:"+ PlayerPrefs.GetInt (ChapterEventNew.CurStoryName + PlayerPrefs.GetInt (ChapterEventNew.CurStoryName + "Chapter") + "Award"));
		}

        propertyArray = PropertySystem.GetProperty();
        chapterArray = ChapterSystem.LoadChapter();

        foreach (var property in propertyArray)
        {
            

        }
        // Each pass overwrites the three fields, so after the loop they hold the last chapter's
        // values, or stay unchanged if the list is empty.
        foreach(var chapter in chapterArray)
        {
            chapterID = chapter.chapterID;
            chapterName = chapter.chapterName;
            unLock = chapter.UnLock;
            

        }
    }

	/// <summary>
	/// Expects at least two arguments: index 0 is the coffee count and index 1 the diamond count.
	/// </summary>
	public void RufreshCurrency(params object[] currency)
	{
		coffeNum =currency[0].ToString();
		dianum = currency [1].ToString ();
		status.RefreshUI ();
	}

	void OnDestroy()
	{
		SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_Currency);
	}
}
