/*
 * Each time the object is enabled, copies x and y from TestRecieveMessage.instance and shows one
 * of its two spent-diamond counts in the child "Text", chosen by this object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Tangzx.ABSystem;

public class DisPlaySpentDiaNum : MonoBehaviour
{
    private Text spentDiaNum;
    public float x;
    public float y;
    private void Awake()
    {
        spentDiaNum = transform.Find("Text").gameObject.GetComponent<Text>();
    }
    private void OnEnable()
    {
        x = TestRecieveMessage.instance.x;
        y = TestRecieveMessage.instance.y;
        ShowDiaNum();
    }

    private void ShowDiaNum()
    {
        if (this.gameObject.name.Contains("1"))
        {
            spentDiaNum.text = TestRecieveMessage.instance.spentDiaNum1.ToString();
        }
        // This check runs after the "1" case, so a name containing both digits shows spentDiaNum2,
        // and a name with neither digit leaves the text unchanged.
        if (this.gameObject.name.Contains("2"))
        {
            spentDiaNum.text = TestRecieveMessage.instance.spentDiaNum2.ToString();
        }

    }
}
