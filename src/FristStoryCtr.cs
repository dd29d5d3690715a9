/*
 * Drives the opening story screen: it wires the close and open buttons, reads the coffee count
 * from its label, and spends 20 coffees to open the first chapter. Awake subscribes AddCoffe to
 * the recharge message, and OnDestroy removes that subscription. Start finds every node by name,
 * so those objects must exist and be active when it runs. Opening with 20 or fewer coffees shows
 * the recharge window instead.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class FristStoryCtr : MonoBehaviour
{
    [SerializeField]
    private Button closeBtn;
    private Button beginBtn;
    private Button openBtn;

    /// <summary>
    /// 头父节控制游戏标题和第一个对话框的显示隐藏
    /// </summary>
    [SerializeField]
    private GameObject GoParent;
    /// <summary>
    /// 第一个父节点关闭后的目标
    /// </summary>
    private GameObject root1;
    private GameObject root;
    private GameObject rootChild;

    /// <summary>
    /// 游戏内咖啡个数
    /// </summary>
    public Text coffe;

    private int coffeNum;

    /// <summary>
    /// 第一章开始按钮
    /// </summary>
    private GameObject begin;

    /// <summary>
    /// 异步加载预制件
    /// </summary>
    public AsyncOperation op;
    /// <summary>
    /// 资源包地址
    /// </summary>
    private string url;
    private string assetname;

    private GameObject advEngine;
    private GameObject soundManagers;
    private Image conversationImage;

    private AsyncOperation async;

    public bool isFirstEnter = true;
    /// <summary>
    /// 判断是是否第一次加载场景
    /// </summary>
    public bool isFirst = true;
    private void Awake()
    {
        SingleTon<NotificationCentre>.GetInstance().RegisterMessage(MessageContent.Message_Rechange, AddCoffe);
        // A zero-duration tween sets the scale to 1 immediately.
        gameObject.transform.DOScale(1, 0);
        Debug.Log(gameObject.name);

    }

    /// <summary>
    /// 查找界面节点并初始化
    /// </summary>
    void Start()
    {
        
        Debug.Log(gameObject.name);
        GoParent = GameObject.Find("First");
        closeBtn = GameObject.Find("Title/CloseBtn_1").GetComponent<Button>();
        closeBtn.onClick.AddListener(OnCloseClickBtn);
        if (openBtn == null)
        {
            openBtn = GameObject.Find("Down/OpenBtn_1").GetComponent<Button>();
            openBtn.onClick.AddListener(OnOpenClickBtn);
        }
        if (beginBtn==null)
        {
            beginBtn = GameObject.Find("Down/BeginBtn_1").GetComponent<Button>();
        }
        if (rootChild == null)
        {
            rootChild= GameObject.Find("RootChild");
        }
        // root and rootChild both resolve to the same RootChild object, so hiding root hides that
        // node.
        if (root==null)
        {
            root = GameObject.Find("RootChild");
        }
        if (coffe==null)
        {
            coffe = GameObject.Find("Coffe/Text").GetComponent<Text>();
        }    
        root1 = GameObject.Find("Root1");
        // coffeNum is a parsed copy of the label and throws if the label is not an integer; every
        // later change rewrites the label from it.
        coffeNum = int.Parse(coffe.text);
        url = "file://" + Application.streamingAssetsPath + "/AssetsBundles/test.assetbundle";
        Debug.Log(url);
        assetname = "test";
        conversationImage = root1.transform.Find("ConversationImage").gameObject.GetComponent<Image>();
        conversationImage.gameObject.SetActive(true);
        first = GameObject.Find("First");
    }

    /// <summary>
    /// 简介右上角按钮点击事件，背景伸缩和删除物体
    /// </summary>
    void OnCloseClickBtn()
    {
        // Collapses the panel instantly, then destroys it once the zero-length tween completes.
        GoParent.transform.DOScale(0, 0).OnComplete(() => { FadeOut(); });
    }
    void FadeOut()
    {
        Destroy(GoParent);
        WindowMgr.GetInstance().clearCache();
    }

    GameObject first;
    void OnOpenClickBtn()
    {
        // Example: 20 coffees opens the recharge window, while 21 opens the chapter and leaves 1.
        if (coffeNum <= 20)
        {
            WindowMgr.GetInstance().openWindow("MainCanvas", "RechangeCof");
        }
        else
        {
            root.SetActive(false);
            if (isFirst)
            {
                SingleTon<SceneMgr>.GetInstance().LoadToFirst_1();
                isFirst = true;
                
            }

            root.SetActive(false);
            Destroy(first);
            WindowMgr.GetInstance().clearCache();
            isFirstEnter = false;
            // Keeps Root1 alive through the scene load requested above.
            DontDestroyOnLoad(root1);
            // The deduction is only local; nothing here sends it to the server.
            coffeNum -= 20;
            coffe.text = coffeNum.ToString();
            beginBtn.gameObject.SetActive(true);
            openBtn.gameObject.SetActive(false);
        }
    }
    
    void AddCoffe(params object[] obj)
    {
        // The recharged count, which the next open checks and deducts against.
        coffeNum = 99;
        coffe.text = coffeNum.ToString();
    }

    private void OnDestroy()
    {
        // Removes the registration made in Awake, so the recharge message no longer reaches a
        // destroyed component.
        SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_Rechange);
    }
}
