/*
 * Loads the clothing table for the current story into the static clothDataList, then copies it
 * into AvatorController's four parallel lists. InitListData reads txt/Fashion_ plus CurStoryName,
 * or txt/Fashion_100 when no story name is set. It turns each JSON row into a ClotheData and ends
 * by calling InitAvatorData, so the avatar lists follow the table's row order.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class ClotheDataManager
{

    public static List<ClotheData> clothDataList;

    public ClotheDataManager()
    {

    }

    public static void InitListData()
    {
        if (clothDataList == null)
        {
            clothDataList = new List<ClotheData>();
        }
        // Clearing first means a reload replaces the list instead of appending to it.
        clothDataList.Clear();

        TextAsset text = null;

        if (ChapterEventNew.CurStoryName == null)
        {
            text = Resources.Load<TextAsset>("txt/Fashion_100");
        }
        else
        {
            text = Resources.Load<TextAsset>("txt/Fashion_" + ChapterEventNew.CurStoryName);
        }

        // Resources.Load returns null when no such text asset exists, and reading .text on it then
        // throws.
        JsonData map = JsonMapper.ToObject(text.text);

        for (int index = 0; index < map.Count; ++index)
        {
            int clotheId = int.Parse(map[index]["INT_FashionID"].ToString());

            int position = int.Parse(map[index]["INT_Position"].ToString());

            var path = map[index]["STR_Image"].ToString();//资源名称
            var title = map[index]["STR_TitleKey"].ToString();//名称

            int charge = int.Parse(map[index]["INT_Charge"].ToString());//是否收费            

            int money = int.Parse(map[index]["INT_Money"].ToString());//花费

            // Underscores are removed from the image name, e.g. "dress_01" becomes "dress01". The
            // title key is swapped for its text in the current language.
            path = path.Replace("_", string.Empty);
            title = Manager.LanguageManager.Instance.localLanguageDict[title][Manager.LanguageManager.languageKind];

            // The INT_Position column is what is stored as the clothing kind.
            ClotheData clothe = new ClotheData(clotheId, position, path, title, charge, money);

            if (clothe != null)
            {
                clothDataList.Add(clothe);
            }

        }

        InitAvatorData();
    }

    public static void InitAvatorData()
    {
        if (clothDataList == null)
        {
            clothDataList = new List<ClotheData>();
        }

        // All four lists are cleared and refilled together, so index i refers to the same item in
        // each.
        AvatorController.clotheList.Clear();
        AvatorController.isPaidList.Clear();
        AvatorController.costNumList.Clear();
        AvatorController.customName.Clear();

        for (int i = 0; i < clothDataList.Count; i++)
        {
            AvatorController.clotheList.Add("ChangeClotheOther/Actress/body/"+clothDataList[i].ImagePath);
            AvatorController.isPaidList.Add(clothDataList[i].IsCharge);
            AvatorController.costNumList.Add(clothDataList[i].CostMoney);
            AvatorController.customName.Add(clothDataList[i].ImageTitle);
        }
    }
}
