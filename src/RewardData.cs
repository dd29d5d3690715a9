/*
 * Tracks a renewal's remaining days and whether today's reward is available, in static fields.
 * CountRefreshTime starts TimeCounter, which waits leftTime seconds and then subtracts one day.
 * GetCurDate records the date on its first call and later subtracts the elapsed days, clearing
 * hasBought and todayGet once no days remain.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 续期权剩余天数、每日登录是否领取
/// </summary>

public class RewardData:MonoBehaviour {

    public static int leftDays;
    public static bool todayGet;
    private RewardData _instance;
    public static float leftTime;

    public static bool hasBought = false;

    private int year;
    private int month;
    private int day;
    private bool hasLogin = false;

    #region 对外属性和函数

    public RewardData Instance
    {
        get { return _instance; }
    }

    #endregion

    void Awake()
    {
        _instance = this;
    }

    public void CountRefreshTime(System.DateTime time)
    {
        float hour;
        float minute;
        float second;
        float countTime;

        hour = time.Hour;
        minute = time.Minute;
        second = time.Second;

        // Seconds left until 23:59:59; for example, 22:30:15 gives 1*3600 + 29*60 + 44 = 5384.
        countTime = (23 - hour) * 3600f + (59 - minute) * 60f + (59 - second);
        StartCoroutine(TimeCounter());
    }

    IEnumerator TimeCounter()
    {
        int i = 0;
        // Waits in one-second steps, so the wait is leftTime rounded up to whole seconds; a
        // leftTime of 0 or less subtracts the day at once.
        while (i++ < leftTime)
        {
            yield return new WaitForSeconds(1f);
        }
        leftDays -= 1;
    }

    /// <summary>
    /// 新的一天首次登录时调用
    /// </summary>
    void GetCurDate()
    {
        int tyear = System.DateTime.Now.Year;
        int tmonth = System.DateTime.Now.Month;
        int tday = System.DateTime.Now.Day;

        // The first call only stores the date, so elapsed days are counted from that call's date.
        if (!hasLogin)
        {
            year = tyear;
            month = tmonth;
            day = tday;
            hasLogin = true;
        }
        else
        {
            int element = CompareDate(tyear, tmonth, tday);
            if (element > 0)
            {
                leftDays -= element;
                // todayGet becomes true while days remain after the deduction; at zero or below,
                // the purchase and today's reward are both cleared.
                if (leftDays > 0)
                {
                    todayGet = true;
                }
                else
                {
                    hasBought = false;
                    todayGet = false;
                }
            }
        }
    }

    /// <summary>
    /// 判断是否一天了，每登录一次调用一次
    /// </summary>
    private int CompareDate(int tyear, int tmonth, int tday)
    {
        // Counts years as 365 days and months as 30, plus the day difference; for example, the
        // 10th to the 12th of the same month gives 2.
        return (tyear - year) * 365 + (tmonth - month) * 30 + (tday - day);
    }
}
