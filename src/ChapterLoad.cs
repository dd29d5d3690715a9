/*
 * Loading screen that loads scene 101 asynchronously behind a progress bar. LoadingSceneFromLocal
 * deletes several popup windows, marks the current story as being read and starts the load with
 * activation held back. Update moves the shown percentage one step per frame toward the real
 * progress and allows activation at 100. CountTime shows a slow-network notice if loading runs
 * past timeOut seconds. OnEnable resets the percentage, so each showing starts from zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utage;
using Manager;

public class ChapterLoad : MonoBehaviour
{

    public static ChapterLoad instance;
    public Text titleText;

    public enum LoadSceneType
    {
        LoadSceneFromServe,
        LoadSceneFromLocal,
        
    }

    /// <summary>
    /// 加载场景类型
    /// </summary>
    public LoadSceneType loadScene;

    /// <summary>
    /// 进度条
    /// </summary>
    public Slider prossesBar;
    /// <summary>
    /// 进度主文本
    /// </summary>
    public Text textMain;
    /// <summary>
    /// 百分比文本
    /// </summary>
    public Text textCount;

    private WWW www;
    private string scenePath;
    private AsyncOperation async;

    public LoadSceneType LoadScene
    {
        get { return loadScene; }
        set { loadScene = value; }
    }
    void Awake()
    {
        instance = this;
        scenePath = string.Empty;
    }

    void Start()
    {
        titleText.text = string.Empty;
    }

    private IEnumerator LoadingSceneFromServe()
    {
        textMain.text = "Loading...";
        // The version passed to the cache is random in 0 to 99, so a cached copy is reused only
        // when the same number comes up again.
        www = WWW.LoadFromCacheOrDownload(scenePath, Random.Range(0, 100));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            textMain.text = LanguageManager.Instance.localLanguageDict["LC_UI_Load_error"][LanguageManager.languageKind];
        }
        else
        {
            textMain.text = LanguageManager.Instance.localLanguageDict["LC_UI_Initialization"][LanguageManager.languageKind];
            SceneManager.LoadScene(string.Empty);
        }
    }

    public IEnumerator LoadingTutorials()
    {
        textMain.text = LanguageManager.Instance.localLanguageDict["LC_UI_Load_scene"][LanguageManager.languageKind];

        async = SceneManager.LoadSceneAsync("101");

        async.allowSceneActivation = false;

        yield return async;
    }

    public IEnumerator LoadingSceneFromLocal(string sceneName)
    {
        titleText.text = string.Empty;
        bool isTimeOut = false;
        float time = 0;
        // isTimeOut and time are passed by value, so only the coroutine's own copies change.
        StartCoroutine(CountTime(isTimeOut,time));

        WindowMgr.GetInstance().delete("MessageBox");
        WindowMgr.GetInstance().delete("ProgressTypeOne");
        WindowMgr.GetInstance().delete("EndTitle");
        WindowMgr.GetInstance().delete("ProgressTypeTwo");
        textMain.text = LanguageManager.Instance.localLanguageDict["LC_UI_Load_scene"][LanguageManager.languageKind];
        // Marks the story as being read before loading; ShowMode reads this key to pick its
        // window.
        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "OnReading", 1);
        async = SceneManager.LoadSceneAsync("101");
        

        // With activation held, the load stops at 0.9 progress until Update sets
        // allowSceneActivation once the shown value reaches 100.
        async.allowSceneActivation = false;

        yield return async;
    }

    void Update()
    {
        if (www != null && prossesBar != null && www.isDone == false && isServe)
        {
            prossesBar.value = www.progress;
        }

        if (async == null)
        {
            return;
        }
        int value = 0;
        // While activation is held, Unity reports progress only up to 0.9, so 0.9 or more counts
        // as 100. Below that the value is clamped to 1–100; for example, progress 0.456 gives 45.
        if(async.progress<0.9f)
        {
            value = Mathf.Clamp((int)(async.progress * 100), 1, 100);
        }
        else
        {
            value = 100;
        }
        // The shown value rises by one per frame, so reaching 100 from 0 takes at least 100 frames
        // however fast the load is.
        if(curProgressValue<value)
        {
            curProgressValue += 1;
        }
        // prossesBar is used without a null check here, so it must be assigned whenever a load is
        // running.
        prossesBar.value = curProgressValue*0.01f;
        textCount.text = curProgressValue + "%";

        if (curProgressValue == 100)
        {
            async.allowSceneActivation = true;
        }
    }

    private IEnumerator CountTime(bool isOut,float time)
    {
        while (!isOut && curProgressValue < 100)
        {
            time += Time.deltaTime;
            // Shows the slow-network notice once after timeOut seconds, 5 by default, then stops;
            // a load whose bar reaches 100% first ends the timer without it.
            if(time>timeOut)
            {
                titleText.text = LanguageManager.Instance.localLanguageDict["LC_UI_Slow_network"][LanguageManager.languageKind];
                isOut = true;
            }
            yield return null;
        }
    }

    private float timeOut = 5;
    public int curProgressValue = 0;
    private bool isServe = false;

    public GameObject advEngine;
    public AdvEngineStarter advEngineStart;
    void OnEnable()
    {
        // The reset on each activation also lets CountTime run its loop again for the next load.
        curProgressValue = 0;
    }
}
