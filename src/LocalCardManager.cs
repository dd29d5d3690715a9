/*
 * Tracks three things per story id: the card ids kept in cardLockedListDict, a running count in
 * collectNumDict, and whether a server list was applied, in isApplyDict. initCardLockedList
 * replaces a story's list from JSON, adds its size to the count and marks the story applied.
 * lockCard then adds single new ids, one count each. ResetAll empties all three dictionaries.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class LocalCardManager
{
    public static Dictionary<string, List<string>> cardLockedListDict = new Dictionary<string, List<string>>();
    public static Dictionary<string, int> collectNumDict = new Dictionary<string, int>();
    public static Dictionary<string, bool> isApplyDict = new Dictionary<string, bool>();
    public static bool isApply = false;
    private static int version;//当前版本，对比服务器以重新获取图片
    private static List<string> textureName;//图片名称列表

    public static void ResetAll()
    {
        if (cardLockedListDict != null)
        {
            cardLockedListDict.Clear();
        }
        if (collectNumDict != null)
        {
            collectNumDict.Clear();
        }
        if (isApplyDict != null)
        {
            isApplyDict.Clear();
        }
    }

    /// <summary>
    /// An unknown story is logged and gives -1, so callers can tell it apart from a real count of
    /// 0.
    /// </summary>
    public static int GetLength(string storyId)
    {
        if (collectNumDict.ContainsKey(storyId))
        {
            return collectNumDict[storyId];
        }
        else
        {
            Debug.LogError("no such data, key: " + storyId);
            return -1;
        }
    }

    /// <summary>
    /// Adds to the count rather than setting it: a count of 3 with num 1 becomes 4, and a new story
    /// starts at num.
    /// </summary>
    public static void SetLength(string storyId, int num)
    {
        if (collectNumDict.ContainsKey(storyId))
        {
            collectNumDict[storyId] += num;
        }
        else
        {
            collectNumDict.Add(storyId, num);
        }
    }

    public static void SetHasApply(string storyId, bool isApply)
    {
        if (isApplyDict.ContainsKey(storyId))
        {
            isApplyDict[storyId] = isApply;
        }
        else
        {
            isApplyDict.Add(storyId, isApply);
        }
    }

    /// <summary>
    /// A story never marked reads as false.
    /// </summary>
    public static bool CheckHasApply(string storyId)
    {
        Debug.LogError("///" + storyId);
        Debug.LogError("isApplyDict.ContainsKey(storyId)" + isApplyDict.ContainsKey(storyId));

        if (isApplyDict.ContainsKey(storyId))
        {
            return isApplyDict[storyId];
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// An existing list is cleared in place and refilled, so anyone holding that list sees the new
    /// ids.
    /// </summary>
    public static void initCardLockedList(string storyId, JsonData data)
    {
        if (cardLockedListDict.ContainsKey(storyId))
        {
            cardLockedListDict[storyId].Clear();
        }
        else
        {
            cardLockedListDict.Add(storyId, new List<string>());
        }
        for (int i = 0; i < data.Count; i++)
        {
            cardLockedListDict[storyId].Add(data[i].ToString());
        }

        SetLength(storyId, cardLockedListDict[storyId].Count);
        SetHasApply(storyId, true);
    }

    /// <summary>
    /// The null check runs before ContainsKey, which would throw on a null key. A null or unknown
    /// story is logged and answered false; otherwise a linear search compares ids.
    /// </summary>
    public static bool isCardLockedById(string storyId, string cardId)
    {
        if (storyId != null && cardLockedListDict.ContainsKey(storyId))
        {
            for (int i = 0; i < cardLockedListDict[storyId].Count; i++)
            {
                if (cardLockedListDict[storyId][i].Equals(cardId))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            Debug.LogError("cardLockedListDict has no key: " + storyId);
            return false;
        }
    }

    /// <summary>
    /// A repeated id returns early, so the count grows only for new ids. For an unseen story the
    /// check logs, a new list is made and the count starts at 1.
    /// </summary>
    public static void lockCard(string storyId, string id)
    {
        if (isCardLockedById(storyId, id)) return;
        if (!cardLockedListDict.ContainsKey(storyId))
        {
            cardLockedListDict.Add(storyId, new List<string>());
        }
        cardLockedListDict[storyId].Add(id);
        SetLength(storyId, 1);
    }


}
