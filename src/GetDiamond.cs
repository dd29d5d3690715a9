/*
 * Adds a diamond reward. It shows the ConsumeDia animation under MainCanvas with the amount in add
 * mode, then adds the amount to the stored diamond count and writes the total to the status bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetDiamond : MonoBehaviour {

    private Text DiamondNum;
    public static int TempDia;
    private GameObject consumeDia;

    ///<summary>
    /// param rewardNum Reward dianum to player.
    ///</summary>
    public void AddDiamondNum(int rewardNum)
    {
        Transform mainCanvas = GameObject.Find("MainCanvas").transform;

        consumeDia = mainCanvas.transform.Find("ConsumeDia").gameObject;//消耗钻石
        consumeDia.gameObject.SetActive(true);
        consumeDia.gameObject.GetComponent<ConsumeDiaTweenManager>().ShowDiaNum(rewardNum.ToString(), 1, "add");

        DiamondNum = GameObject.Find("StatusBar/Diamond/Add/Text").GetComponent<Text>();
        // dianum is held as a string, so it is parsed, summed and formatted back; "20" plus 5
        // becomes "25".
        GetProperty.instatce.dianum = (int.Parse(GetProperty.instatce.dianum) + rewardNum).ToString();
        DiamondNum.text = GetProperty.instatce.dianum;
    }
}
