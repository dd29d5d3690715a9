/*
 * Runs a drop-down on the home screen. A click on the attached button opens or closes the item
 * list with an arrow animation, a position tween and a background mask. A clicked item, reported
 * through PressBtn, becomes the button's caption. RefreshContentList then refills the item slots
 * with the localized options other than the one now shown. The option keys sit in a static list
 * that Start fills, and LanguageManager gives each key's text in the current language.
 */
using DG.Tweening;
using Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 *  首页下拉菜单脚本
 *  2017年4月27日09:46:04
*/
public class DropDownListManager : MonoBehaviour
{
    private Button dropDownBtn;
    private Text curText;                           //当前按钮对应文本
    [SerializeField]
    private GameObject list;
    [SerializeField]
    private Button btnOne;                          //下拉按钮一
    [SerializeField]
    private Button btnTwo;                          //下拉按钮二
    [SerializeField]
    private Text[] btnTextList;                    //下拉按钮文本
    [SerializeField]
    private Image maskBg;
    /// <summary>
    /// True while the list is open; ShowList reads it to pick a direction and then flips it.
    /// </summary>
    private bool isShow;                            //是否已经显示
    private bool isShowing;                         //正在刷新列表
    private Animator dropDownAni;                   //下拉动画
    private UIText btnUiText;
    /// <summary>
    /// Set by the clicked item just before it calls PressBtn, so the caption's UIText can take that
    /// item's key.
    /// </summary>
    public string nextKeyString;
    private void Start()
    {
        dropDownBtn = GetComponent<Button>();
        dropDownBtn.onClick.AddListener(ShowList);
        curText = GetComponentInChildren<Text>();
        isShow = false;
        dropDownAni = GameObject.Find("Arrow").GetComponent<Animator>();
        btnUiText = curText.gameObject.AddComponent<UIText>();
        btnUiText.key = "LC_UI_RecentlyGame";
        contentList.Add("LC_UI_RecentlyGame");
        contentList.Add("LC_UI_NewIntroduction");
        contentList.Add("LC_UI_All");
    }
    /// <summary>
    /// Shared by all instances; the order of keys here sets the order in which options fill the
    /// slots.
    /// </summary>
    private static List<string> contentList = new List<string>();
    public void ShowList()
    {
        // Closing snaps the list to y 17.66 and tweens it up by 101 over 0.2 s, ending at 118.66.
        // Opening snaps it to 118.66 and tweens it down by 101, ending at 17.66. SetRelative adds
        // to the current position, so the snap first keeps a half-finished tween from shifting the
        // end point.
        if (isShow)
        {
            dropDownAni.Play("Anim_pull_down_menu_UP");
            // Update(0) applies the state just played at once, so the trigger below starts from it
            // in the same frame.
            dropDownAni.Update(0);
            dropDownAni.SetTrigger("isDown");
            list.transform.localPosition = new Vector3(0, 17.66f, 0);
            list.transform.DOLocalMoveY(101f, 0.2f).SetEase(Ease.InOutQuad).SetRelative();
            maskBg.gameObject.SetActive(false);
        }
        else
        {
            dropDownAni.Play("Default");
            dropDownAni.Update(0);
            dropDownAni.SetTrigger("isUp");
            list.transform.localPosition = new Vector3(0, 118.66f, 0);
            list.transform.DOLocalMoveY(-101f, 0.2f).SetEase(Ease.InOutQuad).SetRelative();
            maskBg.gameObject.SetActive(true);
        }
        isShow = !isShow;
    }
    /// <summary>
    /// 下拉菜单一栏的按钮点击
    /// </summary>
    /// <param name="btnName">按钮文本</param>
    public void PressBtn(string btnName)
    {
        // Caption text and key are set before the refresh because RefreshContentList leaves out
        // whichever option's localized text equals the caption; ShowList then toggles the list.
        curText.text = btnName;
        btnUiText.key = nextKeyString;
        RefreshContentList();
        ShowList();
    }
    /// <summary>
    /// 刷新下拉列表
    /// </summary>
    public void RefreshContentList()
    {
        // j counts filled slots and i walks the options. Example with options Recent, New, All and
        // caption New: i=0 fills slot 0 with Recent, i=1 is skipped, and i=2 fills slot 1 with
        // All. The loop stops once every slot is filled.
        int j = 0;
        for (int i = 0; i < contentList.Count;i++)
        {
            if (j>=btnTextList.Length)
            {
                break;
            }
            else if (LanguageManager.Instance.localLanguageDict[contentList[i]][LanguageManager.languageKind].Equals(curText.text)){
                continue;
            }
            else
            {
                // The slot's UIText key is set along with its text, so that item's click handler
                // passes this key on as nextKeyString.
                btnTextList[j].transform.GetComponent<UIText>().key = contentList[i];
                btnTextList[j].text = LanguageManager.Instance.localLanguageDict[contentList[i]][LanguageManager.languageKind];
                j++;
            }
        }
    }
    /// <summary>
    /// 显示最近游戏
    /// </summary>
    public void RecentUse()
    {
    }
    /// <summary>
    /// 显示最近新增
    /// </summary>
    public void RecentNew()
    {
    }
    /// <summary>
    /// 显示所有剧
    /// </summary>
    public void ShowAll()
    {
    }
}
