/*
 * Shows the player's diamond count in diaText during a story and hides the counter outside one. It
 * keeps the count current through the RefreshCostUI event and, during the tutorial, fades the
 * object out after a spend.
 */
using UnityEngine;
using System.Collections;
using Utage;
using DG.Tweening;
using UnityEngine.UI;

public class DiaNumCtr : MonoBehaviour 
{
    public static DiaNumCtr instance;
    public Text diaText;
    private int diaNum;

    private int Num;
    public int leftNum;

    TestRecieveMessage message;

    public GameObject set;

    private void Awake()
    {
        instance = this;
        // RefreshUI runs when refreshAllCostUI fires, so the text follows the dianum value that
        // ParameManager.ParseData writes.
        RefreshCostUI.refreshAllCostUI += RefreshUI;
    }

    void Start ()
    {
        if (ChapterEventNew.CurStoryName != null)
        {
            diaText.text = GetProperty.instatce.dianum;
        }
        else
        {
            if (set != null)
            {
                set.SetActive(false);
            }
            if (diaText != null)
            {
                diaText.transform.parent.gameObject.SetActive(false);
            }            
        }
        message = GameObject.Find("ResieveMessage").GetComponent<TestRecieveMessage>();
    }

    private void GetSpentDia(AdvCommandSendMessageByName command)
    {
        // The count is shown as "0" and then faded only when the "Tutorials" preference is 1; a
        // missing key reads as 0 and does nothing.
        if (PlayerPrefs.GetInt("Tutorials") == 1)
        {
            ShowNum();
        }


    }

    private void ShowNum()
    {
        diaText.text = "0";
        StartCoroutine(WaitTime());
    }

    public void RefreshUI()
    {
        if (this.diaText != null)
        {
            this.diaText.text = GetProperty.instatce.dianum.ToString();
        }
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(1.0f);

        // A CanvasGroup must be on this object. After the one-second wait, alpha tweens to 0 over
        // one second and the object is deactivated, two seconds after ShowNum.
        this.gameObject.GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(() => { this.gameObject.SetActive(false); });
    }
}
