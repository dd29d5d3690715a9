/*
 * Holds per-story progress (level id, lock flag, completed flag) and builds the shared storyInfo
 * table from a server response. Level walks every story known to StoryContentManager. Stories
 * present under the response's lv object get their values parsed from it; the others get id 1 with
 * both flags false. In both cases per-story PlayerPrefs display flags are written. storyInfo is
 * not cleared here, so a story id already present makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LevelInfo {
    public string CurrentStory;
    private List<string> NameArray = new List<string>();
    public static Dictionary<string, LevelInfo> storyInfo = new Dictionary<string, LevelInfo>();
    #region 所需数据
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    private bool complish;

    public bool Complish
    {
        get { return complish; }
        set { complish = value; }
    }
    private bool islock;

    public bool IsLock
    {
        get { return islock; }
        set { islock = value; }
    }
    #endregion
    public LevelInfo(int _id, bool _isLock, bool _complish)
    {
        this.id = _id;
        this.complish = _complish;
        this.islock = _isLock;
    }
    public LevelInfo()
    {
       
    }
    public void Level(JsonData lvInfo)
    {

        GetKey(lvInfo);
        for (int i = 0; i < StoryContentManager.Instance.storyContentList.Count; i++)
        {
            StoryContent storyContent = StoryContentManager.Instance.storyContentList[i];
            if (NameArray.Contains(storyContent.StoryId))
            {
                // Each story entry under lv becomes a string map, whose id, unlock and com values
                // go into Id, IsLock and Complish.
                JSONObject obj = new JSONObject(lvInfo["lv"][storyContent.StoryId].ToJson(), -2, false, false);
                Dictionary<string, string> keyValue = obj.ToDictionary();

                storyInfo.Add(storyContent.StoryId, new LevelInfo(int.Parse(keyValue["id"]), System.Convert.ToBoolean(keyValue["unlock"]), System.Convert.ToBoolean(keyValue["com"])));
                NextLevel(storyContent.StoryId);
            }
            else
            {

              
                storyInfo.Add(storyContent.StoryId, new LevelInfo(1, false, false));
                // Stories absent from the response get the first display state, with the end state
                // off.
                PlayerPrefs.SetInt(storyContent.StoryId + "ShowTypeOne" , 1);
                PlayerPrefs.SetInt(storyContent.StoryId + "ShowEnd", 0);

            }
            // After the loop, this holds the id of the last story in the content list.
            CurrentStory = storyContent.StoryId;

        }
    }
    /// <summary>
    /// Collects every story id under lv, so Level can tell which stories the server reported;
    /// NameArray is appended to, not reset.
    /// </summary>
    void GetKey(JsonData data)
    {
        JSONObject obj = new JSONObject(data["lv"].ToJson(), -2, false, false);
        for (int i = 0; i < obj.Count; i++)
        {
            string storyId = obj.keys[i].ToString();
            NameArray.Add(storyId);
        }
    }
    void NextLevel(string levelId)
    {
        // When both flags are true, the end view is turned on and the first view and reading flags
        // are turned off; any other combination sets the reverse.
        if (storyInfo[levelId].IsLock && storyInfo[levelId].Complish)
        {
            PlayerPrefs.SetInt(levelId + "ShowEnd", 1);
            PlayerPrefs.SetInt(levelId + "ShowTypeOne", 0);
            PlayerPrefs.SetInt(levelId + "OnReading", 0);
        }
        else
        {
            PlayerPrefs.SetInt(levelId + "ShowEnd", 0);
            PlayerPrefs.SetInt(levelId + "ShowTypeOne", 1);
            PlayerPrefs.SetInt(levelId + "OnReading",1);
        }
        
    }
    /// <summary>
    /// True only when id is 1 and both IsLock and Complish are false; an id of 2 with the same
    /// flags returns false.
    /// </summary>
    public bool InitIcon(LevelInfo info,string story)
    {
        if (info.id == 1 && !info.IsLock && !info.complish)
        {
            return true;
        }

        return false;
    }

}
