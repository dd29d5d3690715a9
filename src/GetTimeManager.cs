/*
 * Returns the current Unix time in seconds, rounded to the nearest whole second by
 * Convert.ToInt64.
 */
using UnityEngine;
using System;

public class GetTimeManager 
{

    public static Int64 GetCurrentTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
    }

}
