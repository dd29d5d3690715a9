/*
 * Shows a popup for the diamonds held in the static getDiaNum and credits them when the player
 * confirms. ShowDiamondPanel reuses or creates the panel under DiamondPanelParent and calls
 * InitDiamondPanel, which plays the pop animation and writes the title. The title is rewritten
 * whenever the language changes. Confirm adds the amount through GetDiamond, hides the panel and
 * resets getDiaNum to zero.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class DiamondPanel : MonoBehaviour
{
    [SerializeField] private Button confirmBtn;
    [SerializeField] private Text title;
    private Transform consumeDia;
    /// <summary>
    /// Shared count shown in the title and credited by Confirm; it starts at 0 and returns to 0
    /// after each confirm.
    /// </summary>
    public static int getDiaNum = 0;

    public GameObject BG;

    public void Start()
    {
        confirmBtn.onClick.AddListener(Confirm);
        LanguageManager.Instance.ChangeTextUI += RefreshTitle;
        consumeDia = GameObject.Find("MainCanvas").transform.Find("ConsumeDia");

        Vector2 mainCanvasSize = CanvasTool.RootCanvas.GetComponent<RectTransform>().sizeDelta;
        Debug.LogError(mainCanvasSize);
        BG.GetComponent<RectTransform>().sizeDelta = mainCanvasSize;

    }

    /// <summary>
    /// 获得钻石面板初始化
    /// </summary>
    public void InitDiamondPanel()
    {
        this.gameObject.GetComponent<PopWindowAnimator>().popWindow = this.gameObject;
        this.gameObject.GetComponent<PopWindowAnimator>().ShowWindow();
        RefreshTitle();
    }
    private void RefreshTitle()
    {
        title.text = string.Format(LanguageManager.Instance.localLanguageDict["LC_UI_GetDiamonds"][LanguageManager.languageKind], getDiaNum);
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    private void Confirm()
    {
        this.gameObject.GetComponent<GetDiamond>().AddDiamondNum(getDiaNum);
        // The panel is hidden through its CanvasGroup rather than deactivated: alpha 0 makes it
        // invisible, and turning off blocksRaycasts stops it taking clicks while the object stays
        // active.
        this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        getDiaNum = 0;

    }

    public void ResertGetDiaNum()
    {
    }
    /// <summary>
    /// 展示获得钻石面板
    /// </summary>
    public static void ShowDiamondPanel()
    {
        GameObject contentParent = GameObject.Find("DiamondPanelParent");
        if (contentParent)
        {

            if (contentParent.transform.childCount != 0)
            {
                contentParent.transform.GetChild(0).GetComponent<PopWindowAnimator>()
                    .ShowWithoutCreate();
                contentParent.transform.GetChild(0).GetComponent<DiamondPanel>().InitDiamondPanel();

            }
            else
            {
                GameObject prefab = Resources.Load("DiamondPanel") as GameObject;
                GameObject panel = Instantiate(prefab);
                panel.transform.SetParent(contentParent.transform);
                panel.transform.localPosition = Vector3.zero;
                panel.transform.localScale = Vector3.one;
                panel.transform.GetComponent<DiamondPanel>().InitDiamondPanel();

            }
        }
        else
        {
            Debug.LogError("no parent : ShowDiamondPanel");
        }


    }
}
