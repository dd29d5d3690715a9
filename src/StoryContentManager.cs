/*
 * Keeps the list of StoryContent entries and answers lookups by linear scan, returning the first
 * match or a fallback when none matches. Instance returns the component set in Awake, or finds it
 * on the object named Managers when accessed earlier.
 */
using UnityEngine;
using System.Collections.Generic;


public class StoryContentManager : MonoBehaviour {

    private static StoryContentManager _instance;

    static public StoryContentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Managers").GetComponent<StoryContentManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public List<StoryContent> storyContentList = new List<StoryContent>();

    public StoryContent GetStoryContent(int index)
    {
        // Matches InitId, not list position; returns null when no entry has that id.
        for(int i = 0; i < storyContentList.Count; i++)
        {
            if (storyContentList[i].InitId == index)
            {
                return storyContentList[i];
            }
        }

        return null; 
    }

    public int GetStoryLength(string storyName)
    {
        for (int i = 0; i < storyContentList.Count; i++)
        {
            if (storyContentList[i].StoryId.Equals(storyName))
            {
                return storyContentList[i].StoryLength;
            }
        }

        // 0 doubles as the not-found result, so a missing story reads as having no length.
        return 0;
    }

    public string GetStoryId(string storyName)
    {
        for (int i = 0; i < storyContentList.Count; i++)
        {
            // Compares against the title translated into the current language kind, so a name from
            // another language does not match.
            string localtitle = Manager.LanguageManager.Instance.localLanguageDict[storyContentList[i].TitleKey][Manager.LanguageManager.languageKind];
            if (localtitle.Equals(storyName))
            {
                return storyContentList[i].StoryId;
            }
        }

        return null;
    }

    public string GetStoryName(string storyId)
    {
        for(int i = 0; i < storyContentList.Count; i++)
        {
            if (storyContentList[i].StoryId.Equals(storyId))
            {
                // Returns the TitleKey, which GetStoryId translates before comparing.
                return storyContentList[i].TitleKey;
            }
        }

        return null;
    }
}
