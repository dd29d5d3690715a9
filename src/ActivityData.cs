/*
 * Immutable record of one activity, holding an id, a diamond amount, a coffee amount and a day
 * count. The constructor sets them once, and read-only properties expose them.
 */
using UnityEngine;

public class ActivityData 
{
    private string activityId;
    private int diamondNum;
    private int coffeeNum;
    private int lastDay;

    public ActivityData(string id,int diamond,int coffee,int days)
    {
        activityId = id;
        diamondNum = diamond;
        coffeeNum = coffee;
        lastDay = days;
    }

    public string ActivityId
    {
        get { return activityId; }
    }
    public int DiamondNum
    {
        get { return diamondNum; }
    }
    public int CoffeeNum
    {
        get { return coffeeNum; }
    }
    public int LastDay
    {
        get { return lastDay; }
    }
}
