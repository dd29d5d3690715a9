/*
 * Keeps story progress from a server JSON reply in ProgressManager's static collections.
 * CreatParameDic walks each story under "expd" and stores its "var" variables in parameArray. It
 * stores that story's "diamond_consume" ids per story in selectionId and, across all stories, in
 * isPass. PassCostDia then tells whether an id is among given ids, and ParameManager later edits
 * parameArray and sends it back.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using Utage;
using LitJson;
public class ProgressManager
{
    public static bool iscontain = false;
    public static Dictionary<string, string> parameDic = new Dictionary<string, string>(); // 存储var的字典
    public static Dictionary<string, Dictionary<string, string>> parameArray = new Dictionary<string, Dictionary<string, string>>(); //读取本地每章节记录的变量值
    public static List<string> isPass = new List<string>();  //选项ID
    public static Dictionary<string, List<string>> selectionId = new Dictionary<string, List<string>>();

    /// <summary>
    /// Returns true when id equals an entry of pass; for example, "7" in {"3", "7"} gives true.
    /// pass must not be null.
    /// </summary>
    public static bool PassCostDia(List<string> pass, string id)
    {
        List<string> selections = new List<string>();
        for (int i = 0; i < pass.Count; i++)
        {
            string str = pass[i].ToString();
            selections.Add(str);
        }
        if (selections.Contains(id))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

}
public class ParameInfo 
{
    public static Dictionary<string, string> parameDic = new Dictionary<string, string>(); // 存储var的字典
    public static Dictionary<string, Dictionary<string, string>> parameArray = new Dictionary<string, Dictionary<string, string>>(); //读取本地每章节记录的变量值

    public string key;
    public string value;

    List<string> storyNames = new List<string>();
    public ParameInfo() { }
   
    public ParameInfo(string _key, string _value)
    {
        this.key = _key;
        this.value = _value;
    }

    public void CreatParameDic(JsonData Paramedata)
    {
        // A story name may occur only once per call: GetKey appends to storyNames without clearing
        // it, and the Add calls below throw ArgumentException on a repeated key.
        ProgressManager.isPass.Clear();
        ProgressManager.parameDic.Clear();
        GetKey(Paramedata);
        ProgressManager.selectionId.Clear();
        ProgressManager.parameArray.Clear();
        foreach (string storyName in storyNames)
        {
            Dictionary<string, string> pair = new Dictionary<string, string>();
            JSONObject selection = new JSONObject(Paramedata["expd"][storyName].ToJson());       
            if (selection.Count != 0)
            {
                foreach (string key in selection.keys)
                {
                    if (key == "var")
                    {
                        // The "var" entry is itself a JSON string, so it is parsed a second time.
                        string varExpd = (string)Paramedata["expd"][storyName]["var"];
                        
                        JsonData externdToJson = JsonMapper.ToObject(varExpd);
                        JSONObject externed = JSONObject.Create(varExpd);

                        if (selection.Count != 0)
                        {
                            foreach (string varName in externed.keys)
                            {
                                // Each value must be a JSON string, because ToString keeps the
                                // quotes: "\"5\"" splits on the quote into "", "5" and "", and
                                // piece 1 is "5". An unquoted value has no piece 1, so indexing it
                                // throws.
                                string keyValue = externed[varName].ToString();
                                string[] keyValues = keyValue.Split(new char[] { '"' });
                                string value = keyValues[1];
                                pair.Add(varName, value);
                            }
                        }
                        ProgressManager.parameArray.Add(storyName, pair);
                    }
                    else if (key == "diamond_consume")
                    {
                        List<string> ids = new List<string>();
                        for (int i = 0; i < selection["diamond_consume"].Count; i++)
                        {
                            // Ids are unquoted in the same way; isPass gathers the ids of every
                            // story, while selectionId keeps them per story.
                            string selectionId = selection["diamond_consume"][i].ToString();
                            string[] selectArray = selectionId.Split(new char[] { '"' });
                            string id = selectArray[1];
                            ProgressManager.isPass.Add(id);
                            ids.Add(id);
                        }

                        ProgressManager.selectionId.Add(storyName, ids);
                    }
                }
            }

        }
    }



    private void GetKey(JsonData data)
    {
        // The keys of "expd" are the story names that CreatParameDic visits, in the order
        // JSONObject lists them.
        JSONObject selection = new JSONObject(data["expd"].ToJson().ToString());

        for (int i = 0; i < selection.Count; i++)
        {
            string key = selection.keys[i].ToString();
            storyNames.Add(key);
        }
    }
}
