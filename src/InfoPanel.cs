/*
 * Shows a reusable message pop-up with zero, one or two buttons. The static ShowPanel and
 * ShowPanelSub look for an existing InfoPanel under a container, either InfoPanelParent by default
 * or a named object. They reuse that panel if found, or else instantiate the InfoPanel or
 * InfoPanelSub prefab there. Either way InitPanel sets the text, rewires the buttons and plays the
 * show animation. A button given no callback hides the panel through PopWindowAnimator.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示
/// </summary>
public class InfoPanel : MonoBehaviour
{
    [SerializeField]
    private Text infoContent;//信息内容
    [SerializeField]
    private Button confirmOne;//确认按钮-1
    [SerializeField]
    private Text confirmOneContent;
    [SerializeField]
    private Button confirmTwo;//确认按钮-2
    [SerializeField]
    private Text confirmTwoContent;
    [SerializeField]
    private Button backBtn;//取消

    [SerializeField]
    private GameObject btnTypeOne;
    [SerializeField]
    private GameObject btnTypeTwo;

    /// <summary>
    /// Awake sets alpha to 0 so a new panel stays invisible until InitPanel plays the show
    /// animation.
    /// </summary>
    private CanvasGroup cg;
    private PopWindowAnimator pwa;
    /// <summary>
    /// GetComponentInChildren skips inactive objects by default, so a panel that is present but
    /// inactive is not reused, and a new one is instantiated beside it.
    /// </summary>
    public static void ShowPanel(string content, int btnType, string btnOneContent = null, UnityEngine.Events.UnityAction confirmResult = null, string containername = null, UnityEngine.Events.UnityAction cancelResult = null)
    {
        GameObject container;
        InfoPanel infoPanel = null;

        if (containername == null)
        {
            container = GameObject.Find("InfoPanelParent");
            infoPanel = container.GetComponentInChildren<InfoPanel>();
        }
        else
        {
            // A named container that is not found leaves container null, and the instantiate
            // branch then has no parent to attach to.
            container = GameObject.Find(containername);
            if (container != null)
                infoPanel = container.GetComponentInChildren<InfoPanel>();

        }
        if (infoPanel)
        {
            infoPanel.InitPanel(content, btnType, btnOneContent, confirmResult,cancelResult);
        }
        else
        {
            // New panels take the container as parent with unit scale and zero local position, so
            // they sit at its centre whatever the prefab's saved transform.
            GameObject prefab = Resources.Load("InfoPanel") as GameObject;
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(container.transform);
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.GetComponent<InfoPanel>().InitPanel(content, btnType, btnOneContent, confirmResult, cancelResult);
        }
    }
    /// <summary>
    /// Same lookup and reuse as ShowPanel; only the prefab loaded when no panel is found differs,
    /// and a found panel of either kind is reused.
    /// </summary>
    public static void ShowPanelSub(string content, int btnType, string btnOneContent = null, UnityEngine.Events.UnityAction confirmResult = null, string containername = null, UnityEngine.Events.UnityAction cancelResult = null)
    {
        GameObject container;
        InfoPanel infoPanel = null;

        if (containername == null)
        {
            container = GameObject.Find("InfoPanelParent");
            infoPanel = container.GetComponentInChildren<InfoPanel>();
        }
        else
        {
            container = GameObject.Find(containername);
            if (container != null)
                infoPanel = container.GetComponentInChildren<InfoPanel>();

        }
        if (infoPanel)
        {
            infoPanel.InitPanel(content, btnType, btnOneContent, confirmResult, cancelResult);
        }
        else
        {
            GameObject prefab = Resources.Load("InfoPanelSub") as GameObject;
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(container.transform);
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.GetComponent<InfoPanel>().InitPanel(content, btnType, btnOneContent, confirmResult, cancelResult);
        }
    }
    private void Awake()
    {
        pwa = GetComponent<PopWindowAnimator>();
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
    }
    /// <summary>
    /// 初始化弹出框
    /// </summary>
    /// <param name="content">提示内容</param>
    /// <param name="btnType">按钮种类0:无按钮 1:只有一个按钮 2:有两个按钮</param>
    /// <param name="confirmResults">确认按钮结果</param>
    /// <param name="cancelResults">取消按钮结果</param>
    public void InitPanel(string content, int btnType, string btnOneContent = null, UnityEngine.Events.UnityAction confirmResults = null, UnityEngine.Events.UnityAction cancelResults = null)
    {
        infoContent.text = content;
        // A reused panel answers only this call's callbacks.
        confirmOne.onClick.RemoveAllListeners();
        confirmTwo.onClick.RemoveAllListeners();
        backBtn.onClick.RemoveAllListeners();
        // Example: ShowPanel(msg, 1, "OK") with no callback shows only the one-button group,
        // labelled OK, and its click hides the panel. A supplied callback replaces HidePanel, so
        // closing is then up to the callback.
        if (btnType == 1)
        {
            //按键设定
            confirmOneContent.text = btnOneContent;
            if (confirmResults == null)
            {
                confirmOne.onClick.AddListener(HidePanel);
            }
            else
            {
                confirmOne.onClick.AddListener(confirmResults);
            }
            btnTypeOne.SetActive(true);
            btnTypeTwo.SetActive(false);
        }
        else if (btnType == 2)
        {
            // With two buttons, btnOneContent labels the confirm button; the back button's label
            // is not set here.
            confirmTwoContent.text = btnOneContent;
            if (confirmResults == null)
            {
                confirmTwo.onClick.AddListener(HidePanel);
            }
            else
            {
                confirmTwo.onClick.AddListener(confirmResults);
            }
            // The back button runs the cancel callback when one is given, and otherwise hides the
            // panel.
            if (cancelResults != null)
            {
                backBtn.onClick.AddListener(cancelResults);
            }
            else
            {
                backBtn.onClick.AddListener(HidePanel);
            }
            btnTypeOne.SetActive(false);
            btnTypeTwo.SetActive(true);
        }
      
        // Plays for every btnType. A value other than 1 or 2 shows the text with the button groups
        // left as they were, their listeners cleared.
        pwa.ShowWindowSub();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void HidePanel()
    {
        //显示关闭窗口动画
        if (pwa)
        {
            // pwa comes from Awake; this check skips the hide animation on an object without a
            // PopWindowAnimator.
            pwa.HideWindowSub();
        }
    }
}
