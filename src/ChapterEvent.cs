/*
 * Handles one chapter entry's buttons. Start wires the start and close buttons when none were
 * assigned, shows a lock sprite on locked chapters, and finds the shared scene objects and the
 * loading screen under Root1. Starting an unlocked chapter activates the loading screen, runs its
 * loading coroutine, hides RootChild and keeps Root1 across the scene change. Closing removes the
 * First window.
 */
using UnityEngine;
using Utage;
using UnityEngine.UI;

public class ChapterEvent : MonoBehaviour
{

    public ChapterItem chapter = null;
    public Button startBtn = null;
    public Button closeBtn = null;
    public GameObject First;
    public GameObject Root;
    public GameObject rootChild;
    private int coffeNum;
    public Text coffe;
    public int coffenum;

    public string chaptername;
    private ChapterLoad loadScreen;

    public GameObject mainGame;

    // Use this for initialization
    void Start()
    {
        // Listeners are added only when the button is looked up here; a button assigned in the
        // Inspector gets none from this code.
        if (startBtn == null)
        {
            startBtn = transform.Find("Down/BeginBtn_1").GetComponent<Button>();
            startBtn.onClick.AddListener(OnStartClickBtn);
        }
        if (closeBtn == null)
        {
            closeBtn = transform.Find("Title/CloseBtn_1").GetComponent<Button>();
            closeBtn.onClick.AddListener(OnCloseClickBtn);
        }
        if (!chapter.UnLock)
        {
            startBtn.image.sprite = Resources.Load<Sprite>("CoffeLock");
        }
        First = GameObject.Find("First");
        Root = GameObject.Find("Root1");
        rootChild = GameObject.Find("RootChild");
        coffe = GameObject.Find("Coffe/Add/Text").GetComponent<Text>();
        // The coffee count is parsed from the on-screen text, so that text must hold an integer or
        // Start throws.
        coffeNum = int.Parse(coffe.text);
        loadScreen = Root.transform.Find("LoadScreen").GetComponent<ChapterLoad>();
    }

    public void OnStartClickBtn()
    {
        if (chapter.UnLock)
        {
            loadScreen.gameObject.SetActive(true);
            Debug.LogError(chapter.chapterName);
            StartCoroutine(loadScreen.LoadingSceneFromLocal(chapter.chapterName));
            rootChild.SetActive(false);
            // The loading screen is a child of Root1, so Root1 must survive the scene load the
            // coroutine starts.
            DontDestroyOnLoad(Root);
        }
        else
        {
            Debug.Log("当前关卡尚未解锁");
        }
    }

    public void OnCloseClickBtn()
    {
        WindowMgr.GetInstance().closeWindow("First");
        Destroy(First);
        WindowMgr.GetInstance().clearCache();
    }

    private void SubCoffeNum(int chapter)
    {
        // Deducts a fixed 20 coffee, updates the label, loads the scene by build index and swaps
        // in the btn_1_1 sprite.
        coffeNum -= 20;
        coffe.text = coffeNum.ToString();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(chapter);
        startBtn.image.sprite = Resources.Load<Sprite>("btn_1_1");
        rootChild.SetActive(false);
        DontDestroyOnLoad(Root);
    }
}
