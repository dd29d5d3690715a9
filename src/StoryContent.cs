/*
 * Holds one story's catalogue entry, set once through the constructor and exposed only through
 * getters, so an entry cannot change after creation. InitId is the numeric id that
 * StoryContentManager.GetStoryContent matches. StoryId is the string key its other lookups match.
 * TitleKey is a key into the language dictionary rather than display text.
 */
using UnityEngine;

public class StoryContent
{
    int initId;
    string storyId;
    string imagePath;
    string titleKey;
    string introduceKey;
    int storyLength;
    int cardNum;
    string collectionCover;


    /// <summary>
    /// Arguments map in order to the fields. length becomes StoryLength and imgName becomes
    /// CollectionCover.
    /// </summary>
    public StoryContent(int initid, string id, string path, string titleKey, string introduceKey, int length, int cardNum, string imgName)
    {
        this.initId = initid;
        this.storyId = id;
        this.imagePath = path;
        this.titleKey = titleKey;
        this.introduceKey = introduceKey;
        this.storyLength = length;
        this.cardNum = cardNum;
        this.collectionCover = imgName;
    }

    public int InitId
    {
        get
        {
            return this.initId;
        }
    }

    public string StoryId
    {
        get
        {
            return this.storyId;
        }
    }

    public string ImagePath
    {
        get
        {
            return this.imagePath;
        }
    }

    public string TitleKey
    {
        get
        {
            return this.titleKey;
        }
    }


    public string IntroduceKey
    {
        get
        {
            return this.introduceKey;
        }
    }

    public int StoryLength
    {
        get
        {
            return this.storyLength;
        }
    }

    public int CardNum
    {
        get
        {
            return cardNum;
        }
    }


    public string CollectionCover
    {
        get
        {
            return this.collectionCover;
        }
    }
}
