/*
 * Sends story progress commands to the server and gates actions on the coffee balance.
 * PostLevelInfo builds the request through LevelData and runs the post as a coroutine, with
 * LevelData.GetsData as the response handler. IsEnoughOfCof compares a cost with the stored count.
 * When the balance is short, it opens a prompt whose button opens a charge panel for the calling
 * screen.
 */
using UnityEngine;
using Utage;
using UnityEngine.SceneManagement;
using LitJson;
using Manager;

public class LevelManager : MonoBehaviour
{

    public ChargePanel cp;
    private static System.Action<string> lm;

    public void PostLevelInfo(string type,string storyName,int curChapterNum)
    {
        JsonData dataJson = new JsonData();
        // A chapter number of 0 means no chapter, so the request carries only the story.
        if (curChapterNum == 0)
        {
            dataJson = LevelData.RequestData(type, storyName);
        }
        else
        {
            dataJson = LevelData.RequestData(type, storyName, curChapterNum.ToString());

        }
        string jsonString = dataJson.ToJson();
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonString, LevelData.GetsData));
    }

    public bool IsEnoughOfCof(string _coffCost,string show)
    {

        // Both counts are stored as strings and parsed here; text that is not a number throws
        // FormatException.
        int coffeeNum = int.Parse(GetProperty.instatce.coffeNum);
        int coffCost = int.Parse(_coffCost);
        // Example: a cost of 3 with 5 coffee returns true with no prompt; a cost of 6 with 5 shows
        // the prompt and returns false.
        if (coffCost <= coffeeNum)
        {
            return true;
        }
        string message = LanguageManager.Instance.localLanguageDict["LC_UI_LessCoffee"][LanguageManager.languageKind];
        // A show value other than home or story shows no prompt but still returns false.
        if (show == "home")
        {
            InfoPanel.ShowPanel(message, 2, "充值", ChargeHome, null, null);
        }
        if (show == "story")
        {

            InfoPanel.ShowPanel(message, 2, "充值", ChargeStory, "InfoContainer", null);
        }

        return false;
    }
    void ChargeHome()
    {
        cp.gameObject.SetActive(true);
    }
    void ChargeStory()
    {
        // In the story scene, the panel is found by name under the adventure UI canvas rather than
        // through the cp field.
        GameObject canvasGO = GameObject.Find("Canvas-AdvUI");
        Transform canvasTra = canvasGO.transform;
        Transform chargePanel = canvasTra.Find("ChargePanel");
        chargePanel.gameObject.SetActive(true);
    }
}
