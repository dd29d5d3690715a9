/*
 * Keeps two Text labels showing the coffeNum and dianum values from GetProperty.instatce. The
 * labels can be set through the properties, or Start finds them by scene path. They are refreshed
 * again on enable after the first Start, and through RefreshCostUI delegates.
 */
using UnityEngine;
using UnityEngine.UI;
public class StatusBarManager : MonoBehaviour
{

    private Text coffeText;
    private Text diaText;
    /// <summary>
    /// Stays false until Start has filled both labels, so the first OnEnable, which runs before
    /// Start, does not touch null labels.
    /// </summary>
    private bool isRefreshUI = false;
    public Text CoffeText
    {
        get
        {
            return coffeText;
        }

        set
        {
            coffeText = value;
        }
    }
    public Text DiaText
    {
        get
        {
            return diaText;
        }

        set
        {
            diaText = value;
        }
    }
    void Awake()
    {
        // Added with +=, so other listeners on refreshAllCostUI stay subscribed.
        RefreshCostUI.refreshAllCostUI += RefreshUI;
    }
    private void OnEnable()
    {
        if (isRefreshUI)
        {
            coffeText.text = GetProperty.instatce.coffeNum;
            diaText.text = GetProperty.instatce.dianum;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (coffeText == null)
        {
            coffeText = GameObject.Find("Coffe/Add/Text").GetComponent<Text>();
        }
        if (diaText == null)
        {
            diaText = GameObject.Find("Diamond/Add/Text").GetComponent<Text>();
        }
        coffeText.text = GetProperty.instatce.coffeNum;
        diaText.text = GetProperty.instatce.dianum;
        isRefreshUI = true;
        // Plain assignment replaces any earlier handler, so refreshMainUI calls only the most
        // recently started manager.
        RefreshCostUI.refreshMainUI = RefreshUI;
    }
    public void RefreshUI()
    {
        // The null checks let this run safely when a broadcast arrives before Start has found the
        // labels.
        if (coffeText != null)
        {
            coffeText.text = GetProperty.instatce.coffeNum;
        }
        if (diaText != null)
        {
            diaText.text = GetProperty.instatce.dianum;
        }
    }
}
