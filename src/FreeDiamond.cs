/*
 * Fills the free-diamond pop-up text from the localized watch-for-diamonds template with 5
 * inserted. The text is set on Start and again whenever LanguageManager raises ChangeTextUI. Each
 * enable sets DiamondPanel.getDiaNum to 1 and plays the window's show animation.
 */
using Manager;
using DalneRio;
using UnityEngine;
using UnityEngine.UI;

public class FreeDiamond : MonoBehaviour
{
    [SerializeField]
    private GameObject diamondBase;
    [SerializeField]
    private GameObject diamondPanel;
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private DiamondPanel dianum;
    [SerializeField]
    private Text contentText;

    void Start()
    {
        LanguageManager.Instance.ChangeTextUI += new LanguageManager.Del(RefreshContentText);
        contentText.text = string.Format(LanguageManager.Instance.localLanguageDict["LC_UI_WatchGetDiamonds"][LanguageManager.languageKind], 5);
    }

    void OnEnable()
    {
        DiamondPanel.getDiaNum = 1;
        GetComponent<PopWindowAnimator>().ShowWindow();
    }

    private void ConfirmBtn()
    {
    }
    private void RefreshContentText()
    {
        contentText.text = string.Format(LanguageManager.Instance.localLanguageDict["LC_UI_WatchGetDiamonds"][LanguageManager.languageKind], 5);
    }
}
