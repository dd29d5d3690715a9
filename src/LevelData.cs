/*
 * Builds and handles the server requests for story progress commands. RequestData shows a waiting
 * panel and returns a request carrying the stored session fields, a fixed cmd of game, the
 * sub-command, and the optional story and chapter. GetsData is the response handler: it hides the
 * panel, checks the result code and dispatches on the sub-command echoed back. ParseData applies
 * the returned energy value to the coffee count and refreshes the cost UI.
 */
using UnityEngine;
using LitJson;
using Utage;

public class LevelData  {



    public static JsonData RequestData(string _cmd, string storyCom = null, string chapterCom = null)
    {
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");

        JsonData json = new JsonData();

        json.Clear();

        json["ttp"] = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        json["tok"] = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        // The stored cmd value is read here but overwritten below with game.
        json["cmd"] = GameStartData.LoadJsonFromFile("IDInfo", "cmd");
        json["uid"] = GameStartData.LoadJsonFromFile("IDInfo", "uid");

        json["cmd"] = "game";
        json["_cmd"] = _cmd;

        json["story"] = storyCom;
        json["chapter"] = chapterCom;

        return json;

    }
    public static void GetsData(string text)
    {
      
        UnityEngine.Debug.LogError("GetsData:" + text);

        JsonData json = JsonMapper.ToObject(text);


        // ToJson gives the value with its quotes, for example "unlock"; splitting on the quote
        // character and taking element 1 leaves unlock.
        string _cmd = json["_cmd"].ToJson().Split('"')[1];

        string code = json["code"].ToString();
        // Any code other than 1 logs the code, hides the waiting panel and skips the dispatch.
        if (code != "1")
        {
            UnityEngine.Debug.LogError("the data from server is error: " + code);
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
            return;
        }

        LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");

        switch (_cmd)
        {
            case "unlock":
                ParseData(text);
                break;
            case "completion":
                // Completion reads status instead of energy; the other known commands go through
                // ParseData.
                EndTitle.reward_flag = json["status"].ToString();
                LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
                break;
            case "reset_chapter":
                ParseData(text);
                break;
            case "reset_story":
                // Resetting a story sets the current story's local level id back to 1 before the
                // energy update.
                LevelInfo.storyInfo[ChapterEventNew.CurStoryName].Id = 1;
                ParseData(text);
                break;
            default:
                LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
                UnityEngine.Debug.LogError("_cmd is dont find: " + _cmd);
                break;
        }



    }
    public static void ParseData(string resultContent)
    {
        LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");

        JsonData resultJD = JsonMapper.ToObject(resultContent);
        int energy = int.Parse(resultJD["attr"]["energy"].ToString());
        // An energy value below 3, such as 2, starts FreeCoffeeManager's default cycle before the
        // count is stored; a value of 3 or more does not.
        if (energy <3)
        {
            FreeCoffeeManager.Instance.StartDefaultCircle();
        }
        
        GetProperty.instatce.coffeNum = energy.ToString();
        RefreshCostUI.refreshAllCostUI();
        
    }
}
