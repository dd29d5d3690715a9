/*
 * Answers card lookups from a list of CardData held by the component on "LandStManager/Text",
 * which Instance finds on first access. Callers fill CardDataList, whose getter makes an empty
 * list when none is set. The lookups match by card id, by story id with Type, or by story id with
 * Pos.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class CollectionDataManager : MonoBehaviour
{
    private static CollectionDataManager _instance;
    private List<CardData> _cardDataList;

    public static CollectionDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("LandStManager/Text").GetComponent<CollectionDataManager>();
            }
            return _instance;
        }
    }

    public List<CardData> CardDataList
    {
        get
        {
            if (_cardDataList == null)
            {
                _cardDataList = new List<CardData>();
            }
            return _cardDataList;
        }
        set { _cardDataList = value; }
    }

    /// <summary>
    /// Reads the backing field, so the list must be assigned, or read once through CardDataList,
    /// before this runs. The first match wins, and no match gives null.
    /// </summary>
    public  string GetImgNameByName(string cardId)
    {
        for (int i = 0; i < _cardDataList.Count; i++)
        {
            if(_cardDataList[i].CardId.Equals(cardId))
            {
                return _cardDataList[i].ImageName;
            }
        }

        return null;
        
    }

    /// <summary>
    /// Type serves as the chapter index. Example: storyId "1" and index 2 return every card of
    /// story "1" with Type 2, in list order. No match gives an empty list.
    /// </summary>
    public List<CardData> GetCardListByChapter(string storyId, int index)
    {
        List<CardData> result = new List<CardData>();


            for (int i = 0; i < _cardDataList.Count; i++)
            {
                if (_cardDataList[i].StoryId.Equals(storyId)&&_cardDataList[i].Type==index)
                {
                    result.Add(_cardDataList[i]);
                }
            }
        
        return result;
    }

    /// <summary>
    /// Uses the same filter as GetCardListByChapter but returns image names only.
    /// </summary>
    public List<string> GetCardImgNameByChapter(string storyId, int index)
    {
        List<string> result = new List<string>();


        for (int i = 0; i < _cardDataList.Count; i++)
        {
            if (_cardDataList[i].StoryId.Equals(storyId) && _cardDataList[i].Type == index)
            {
                result.Add(_cardDataList[i].ImageName);
            }
        }

        return result;
    }

    public CardData SelectCardDataById(string cardId)
    {
        if (_cardDataList == null)
        {
            Debug.LogError("CardDataList is null...");
            return null;
        }
        for (int i = 0; i < _cardDataList.Count; i++)
        {
            if (_cardDataList[i].CardId.Equals(cardId))
            {
                return _cardDataList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first card matching both story id and Pos; with no match it logs an error and
    /// returns null.
    /// </summary>
    public CardData SelectCardData(string storyId, int pos)
    {
        if (_cardDataList == null)
        {
            Debug.LogError("CardDataList is null...");
            return null;
        }
        for (int i = 0; i < _cardDataList.Count; i++)
        {
            if (_cardDataList[i].StoryId.Equals(storyId))
            {
                if (_cardDataList[i].Pos == pos)
                {
                    return _cardDataList[i];
                }
            }
        }
        Debug.LogError("Error! No pos compare!");
        return null;
    }
}
