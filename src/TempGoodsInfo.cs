/*
 * Static tables for eight purchasable goods, aligned by index: entry i of each list describes the
 * same item, so an insert must go into all five lists at the same position. For example, index 5
 * pairs coffee_5 with the count 5, the HK$15 label and kind 2.
 */
using System.Collections.Generic;


public class TempGoodsInfo
{

    public static List<string> bgPathList = new List<string>()
    {
        "newRes/IAP/diamond_30",
        "newRes/IAP/diamond_106",
        "newRes/IAP/diamond_495",
        "newRes/IAP/diamond_1075",
        "newRes/IAP/diamond_2400",
        "newRes/IAP/coffee_5",
        "newRes/IAP/coffee_40",
        "newRes/IAP/coffee_150"
    };

    public static List<string> contentList = new List<string>()
    {
        "鑽石 X30",
        "鑽石 X106",
        "鑽石 X495",
        "鑽石 X1075",
        "鑽石 X2400",
        "咖啡 X5",
        "咖啡 X40",
        "咖啡 X150"
    };

    public static List<string> btnContentList = new List<string>()
    {
        "HK$15",
        "HK$48",
        "HK$198",
        "HK$398",
        "HK$788",
        "HK$15",
        "HK$48",
        "HK$198"
    };

    public static List<int> goodNumList = new List<int>()
    {
        30,106,495,1075,2400,5,40,150
    };

    /// <summary>
    /// Kind 1 marks the diamond rows and kind 2 the coffee rows, matching the resource paths.
    /// </summary>
    public static List<int> goodKind = new List<int>()
    {
        1,1,1,1,1,2,2,2
    };

}
