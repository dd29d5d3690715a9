/*
 * Shows a rewarded Unity Ads video and, when it is watched to the end, asks the server for the
 * reward. Start initializes the ad service on supported platforms. Update shows the diamond button
 * only while the placement is ready and AdsDataManager.leftTimes is above zero. ShowAd registers
 * HandleShowResult as the callback; on Finished it calls GetAdsDiamond, which posts an
 * expand/video request with the stored uid, ttp and tok. CheckResult then updates the remaining
 * count and reward amount and opens the diamond panel.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    [SerializeField]
    private string placementId = "rewardedVideo";

    [SerializeField]
    private CanvasGroup diamondItem;

    [SerializeField]
    private bool debugMode;

    // Use this for initialization
    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, debugMode);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Hiding sets alpha to 0 and also turns off raycast blocking and interaction, so the
        // invisible button cannot be clicked.
        if (diamondItem)
        {
            if (Advertisement.IsReady(placementId) && AdsDataManager.leftTimes>0)
            {
                diamondItem.alpha = 1;
                diamondItem.blocksRaycasts = true;
                diamondItem.interactable = true;
            }
            else
            {
                diamondItem.alpha = 0;
                diamondItem.blocksRaycasts = false;
                diamondItem.interactable = false;
            }
        }
    }

    public void ShowAd()
    {

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
        Debug.LogError("Video is being watched");
    }

    public void HandleShowResult(ShowResult result)
    {
        // Only a finished view requests the reward; skipped and failed views are just logged.
        if (result == ShowResult.Finished)
        {
            Debug.LogError("Finished");
            GetAdsDiamond();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogError("Skipped");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Failed");
        }
    }

    //广告弹窗并返回结果成功后，发送协议领取钻石
    //统一将返回值封装至此发送协议
    private void GetAdsDiamond()
    {
        string tok = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");

        JsonData getWayItemJD = new JsonData();
        getWayItemJD["uid"] = uid;
        getWayItemJD["ttp"] = ttp;
        getWayItemJD["tok"] = tok;
        getWayItemJD["cmd"] = "expand";
        getWayItemJD["_cmd"] = "video";
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, getWayItemJD.ToJson(), CheckResult));
    }

    private void CheckResult(string text)
    {
        Debug.LogError("====VideoCheckResult: " + text);
        JsonData jd = LitJson.JsonMapper.ToObject(text);
        string backCode = jd["code"].ToString();

        // Any code other than 1 leaves leftTimes and the reward unchanged.
        if(int.Parse(backCode)==1)
        {
            AdsDataManager.leftTimes = int.Parse(jd["times"].ToString());
            // The reward is the server's new cash total minus the diamond count held locally; for
            // example, cash 150 with a local 100 gives 50.
            AdsDataManager.tempAddDiamonds = int.Parse(jd["attr"]["cash"].ToString())-int.Parse(GetProperty.instatce.dianum);
            DiamondPanel.getDiaNum = AdsDataManager.tempAddDiamonds;
            DiamondPanel.ShowDiamondPanel();
        }
        else
        {
            Debug.LogError("VideoCheckResult is Error");
        }
    }
}
