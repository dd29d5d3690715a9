/*
 * Sends the game server two kinds of request and handles the replies. CostDia reports a diamond
 * spend, built by RequestData and answered in ParseData. ChangeParame stores one story variable,
 * built by SendParame and answered in VarReply. Both look up the AdvEngine, show the waiting panel
 * before sending and hide it in each reply branch. DiaCostCode and VarCode record whether the last
 * reply of each kind had code "1".
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Tangzx.ABSystem;
using Utage;

public class ParameManager : MonoBehaviour
{
    private static bool diaCostCode = false;
    private static bool varCode = false;
   
    /// <summary>
    /// Set while the player name is being changed, so that a successful VarReply also hides the
    /// change-name panel; it is reset on both reply paths.
    /// </summary>
    private static bool isHideChangePanel = false;
    public AdvEngine engine;
    public static bool DiaCostCode
    {
        get { return diaCostCode; }
    }
    public static bool VarCode
    {
        get { return varCode; }
    }

    void Start()
    {
       
    }

    // call to send information abount diamondCost to server
    public void CostDia(string isCost)
    {
        // The engine is looked up before sending so that the reply handler can clear its selection
        // manager.
        engine = GameObject.Find("AdvEngine").GetComponent<AdvEngine>();
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        JsonData requestData = RequestData(isCost);
        string jsonmesg = requestData.ToJson().ToString();
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonmesg, (resultContent =>
        {
            ParseData(resultContent);
        }),
        null));
    }

    public void ChangeParame(string storyNum, string key, string value)
    {
        engine = GameObject.Find("AdvEngine").GetComponent<AdvEngine>();
        // Cleared before the request, so VarCode reads false until a successful reply arrives.
        varCode = false;
        if (key == "player_name")
        {
            isHideChangePanel = true;
        }
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        JsonData request = SendParame(storyNum, key, value);
        string jsonmesg = request.ToJson().ToString();
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonmesg, (result =>
        {
            VarReply(result);
        }),
        null));

    }

    private JsonData SendParame(string storyNum, string key, string value)
    {
        JsonData parameData = new JsonData();

        if (!ProgressManager.parameArray.ContainsKey(storyNum))
        {
            ProgressManager.parameArray.Add(storyNum, new Dictionary<string, string>());
        }
        // The value goes into the local copy first, and the story's whole variable set is sent.
        // For example, {"hp":"5"} plus key "mood" with value "2" sends var as the JSON string
        // {"hp":"5","mood":"2"}, the same string form CreatParameDic reads from "var".
        ProgressManager.parameArray[storyNum][key] = value;
        if (ProgressManager.parameArray.Count != 0&&ProgressManager.parameArray.ContainsKey(storyNum))
        {
            Dictionary<string, string> parames = new Dictionary<string, string>();
            parames = ProgressManager.parameArray[storyNum];
            parameData = JsonMapper.ToJson(parames);
        }
        else
        {
            parameData = string.Empty;
        }
        
      
        JsonData json = new JsonData();
        json.Clear();
        json["ttp"] = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        json["tok"] = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        json["uid"] = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        json["cmd"] = "game";
        json["_cmd"] = "var";
        json["story"] = storyNum;
        json["var"] = parameData;
        return json;
    }

    public static JsonData RequestData(string raw)
    {
        Debug.LogError(raw);

        JsonData json = new JsonData()
        {
            ["ttp"] = GameStartData.LoadJsonFromFile("IDInfo", "ttp"),
            ["tok"] = GameStartData.LoadJsonFromFile("IDInfo", "tok"),
            ["cmd"] = "game",
            ["_cmd"] = "diamond",
            ["consume_id"] = raw,
            ["uid"] = GameStartData.LoadJsonFromFile("IDInfo", "uid"),
            ["story"] = ChapterEventNew.CurStoryName,

        };
        return json;
    }

    public void ParseData(string resultContent)
    {
        Debug.LogError(resultContent);
        JsonData jsonData = JsonMapper.ToObject(resultContent);
        // Only code "1" counts as success; any other code clears diaCostCode and hides the waiting
        // panel.
        string code = jsonData["code"].ToString();
        if (code == "1")
        {
            diaCostCode = true;


            string cash = jsonData["attr"]["cash"].ToString();           
            // The cash balance must be an integer string, or int.Parse throws before the panel is
            // hidden.
            int value = int.Parse(cash);
            GetProperty.instatce.dianum = value.ToString();
            // DiaNumCtr subscribes RefreshUI to refreshAllCostUI, and RefreshUI shows the dianum
            // value set just above.
            RefreshCostUI.RefreshAllCostUI();
            if (engine != null)
            {
                engine.SelectionManager.Clear();
            }

            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent"); 
        }
        else
        {
            diaCostCode = false;
            Debug.LogError("code is error: " + code);
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
        }
    }
    /// <summary>
    /// 接受服务器的返回信息并解析
    /// </summary>
    public void VarReply(string result)
    {
        JsonData jsonData = JsonMapper.ToObject(result);
        string code = jsonData["code"].ToString();
        if (jsonData["code"].ToString() == "1")
        {
            if (isHideChangePanel)
            {
                ChangeNamePanel.install.HideGameObject();
                isHideChangePanel = false;
            }
           
            if (engine != null)
            {
                engine.SelectionManager.Clear();
            }
            varCode = true;

            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent"); 
        }
        else
        {
            varCode = false;
            isHideChangePanel = false;
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
        }
    }

    public void Retry()
    {

    }
}
