/*
 * Keeps one scene instance holding coffee and diamond counts; later copies destroy their own
 * GameObject in Awake. Start registers a callback with MainCanvasCtr that overwrites both counts,
 * and seeds diamondNum from PropertySystem.
 */
using UnityEngine;
using System.Collections.Generic;

public class CofAndDia : MonoBehaviour
{

    public static CofAndDia instance;
    public int coffeNum;
    public int diamondNum;
    public List<Property> propertyArray;

    // Use this for initialization
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }
    }

    private void Start()
    {
        MainCanvasCtr.CofAndDiaNum(CallBackDiaAndCof);

        propertyArray = PropertySystem.GetProperty();

        // With several properties, the last one's dianum is the value kept.
        foreach (Property property in propertyArray)
        {
            diamondNum = int.Parse(property.dianum);
        }
    }

    private void CallBackDiaAndCof(int dia, int cof)
    {
        coffeNum = cof; diamondNum = dia;
    }
}
