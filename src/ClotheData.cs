/*
 * Holds one clothing entry read from a fashion table: id, kind, image resource name, display
 * title, whether it is charged and its cost. All values are set in the constructor and only read
 * afterwards.
 */
using UnityEngine;
using LitJson;

public class ClotheData
{
    //衣服ID
    private int clotheID;
    //衣服种类
    private int clotheKind;
    //衣服对应的资源ID
    private string imagePath;
    //衣服名称
    private string imageTitle;
    //是否收费
    private bool isCharge;
    //花费
    private int costMoney;

    public ClotheData(int id, int kind, string path, string title, int charge, int money)
    {
        this.clotheID = id;
        this.clotheKind = kind;
        this.imagePath = path;
        this.imageTitle = title;

        // Any nonzero charge value, e.g. 1 or 2, marks the item as charged; only 0 means free.
        if (charge == 0)
        {
            this.isCharge = false;
        }
        else
        {
            this.isCharge = true;
        }

        this.costMoney = money;
    }

    public int ClotheID
    {
        get
        {
            return clotheID;
        }
    }

    public int ClotheKind
    {
        get
        {
            return clotheKind;
        }
    }

    public string ImagePath
    {
        get
        {
            return imagePath;
        }
    }

    public string ImageTitle
    {
        get
        {
            return imageTitle;
        }
    }

    public bool IsCharge
    {
        get
        {
            return isCharge;
        }
    }

    public int CostMoney
    {
        get
        {
            return costMoney;
        }
    }


}
