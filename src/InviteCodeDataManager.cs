/*
 * Static invite-reward progress across five reward tiers. InitDictAll seeds the tier thresholds as
 * unclaimed, and InitDict marks one threshold as claimed. InitNum turns the player's completed
 * invite count into per-tier progress and flags tiers that are reached but not yet claimed;
 * HasNewGetInfo reports whether any flag is set. InitNum reads its thresholds from
 * InviteDataManager's list and looks each one up in GetDict. Both must therefore hold entries for
 * the five thresholds before it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteCodeDataManager  {

    /// <summary>
    /// Icon names, index-aligned with the five reward tiers; the second list holds the disabled
    /// variants.
    /// </summary>
    public static List<string> ImgNameList = new List<string> { "diamond_icon_30", "diamond_icon_60", "diamond_icon_100", "diamond_icon_200", "diamond_icon_400" };
    public static List<string> ImgNameListSub = new List<string> { "diamond_icon_disable_30", "diamond_icon_disable_60", "diamond_icon_disable_100", "diamond_icon_disable_200", "diamond_icon_disable_400" };


    public static bool hasEnterCode = false;
    public static string InviteCode = null;

    public static bool IsInit = false;

	public static int CompleteNum=0;
    public static List<int> InviteNumList = new List<int> { 0, 0, 0, 0, 0 };
    /// <summary>
    /// Keyed by invite threshold; true means that tier's reward has been claimed.
    /// </summary>
    public static Dictionary<int,bool> GetDict = new Dictionary<int,bool>();

    public static List<bool> isNewGetList = new List<bool> {false , false , false , false , false};

    public static void InitNum(int num)
    {
        if (InviteNumList != null)
        {
            InviteNumList.Clear();
            InviteNumList = new List<int> { 0, 0, 0, 0, 0 };
        }

        if (isNewGetList != null)
        {
            isNewGetList.Clear();
            isNewGetList = new List<bool>{ false, false, false, false, false };
        }
        CompleteNum=num;
        // Example: if the thresholds are 5, 10, 15, 25 and 35 and num is 12, tiers 0 and 1 store 5
        // and 10 and are flagged new if unclaimed, while tiers 2 to 4 store 12 as partial
        // progress.
        for (int i = 0; i < 5; i++)
        {
            if (num >= InviteDataManager.Instance.InviteDataList[i].InviteNum)
            {
                InviteNumList[i] = InviteDataManager.Instance.InviteDataList[i].InviteNum;
                // A threshold missing from GetDict makes this lookup throw KeyNotFoundException.
                if (!GetDict[InviteDataManager.Instance.InviteDataList[i].InviteNum])
                {
                    isNewGetList[i] = true;
                }
            }
            else
            {
                InviteNumList[i] = CompleteNum;
            }
        }
    }

    public static bool HasNewGetInfo()
    {
        for (int i = 0; i < isNewGetList.Count;i++ )
        {
            if (isNewGetList[i])
            {
                return true;
            }
        }
        return false;
    }
    public static void InitDictAll()
    {
        if (GetDict != null)
        {
            GetDict.Clear();
            // Seeds five thresholds as unclaimed; these keys must match the InviteNum values that
            // InitNum looks up.
            GetDict.Add(5, false);
            GetDict.Add(10, false);
            GetDict.Add(15, false);
            GetDict.Add(25, false);
            GetDict.Add(35, false);
        }
    }
    /// <summary>
    /// Marks a threshold as claimed, adding it if absent, so repeated calls with the same value
    /// give the same result.
    /// </summary>
    public static void InitDict(int numValue)
    {
        if (GetDict.ContainsKey(numValue))
        {
            GetDict[numValue] = true;
        }
        else
        {
            GetDict.Add(numValue, true);
        }
    }
}
