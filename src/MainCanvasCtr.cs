/*
 * Sets up the main canvas. On the first run it stores default music, sound and notice settings,
 * and each time it is enabled it shows the diamond count from CofAndDia in the status bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Manager;

public class MainCanvasCtr : MonoBehaviour {
    Dropdown dropdownItem;
    static int cofNum;
    static int diaNum;
    Text cofText, diaText;
    List<string> tempName = new List<string>();
    
    private void Awake()
    {
        diaText = GameObject.Find("StatusBar/Diamond/Add/Text").GetComponent<Text>();

        // PlayerPrefs.GetInt returns 0 for a missing key, so this block runs only until
        // IsFirstRead has been stored as 1.
        if (PlayerPrefs.GetInt("IsFirstRead") == 0)
        {
            PlayerPrefs.SetInt("bgm", 1);
            
            PlayerPrefs.SetInt("sound", 1);
           
            PlayerPrefs.SetInt("notice", 1);

            PlayerPrefs.SetInt("IsFirstRead", 1);
        }
    }

    void Start()
    {
        AddName();
    }
    void OnEnable()
    {
        // Runs after Awake, so diaText has already been found when the count is shown.
        DiaOfStatueBar();
    }

    void UpdateDropdownView(List<string> showNames)
    {
        dropdownItem.options.Clear();
        for (int i = 0; i < showNames.Count; i++)
        {
            Dropdown.OptionData optionData = new Dropdown.OptionData();
            optionData.text = showNames[i];
            dropdownItem.options.Add(optionData);
        }
        // The caption takes the first name, so showNames must not be empty.
        dropdownItem.captionText.text = showNames[0];
    }

    void AddName()
    {
        // Three category labels for the dropdown.
        tempName.Add("最近玩过");
        tempName.Add("最近更新");
        tempName.Add("全部");
    }

    public static void CofAndDiaNum(CofAndDiaDelegate num)
    {
    }
    #region 状态栏
    public void DiaOfStatueBar()
    {
        diaText.text =  CofAndDia.instance.diamondNum.ToString();
    }
    #endregion
}
