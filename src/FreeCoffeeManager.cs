/*
 * Runs the on-screen countdown to the next free coffee refill and asks the server for the current
 * energy count when the countdown ends. InitRecoverTime builds the request, records refill moments
 * as absolute seconds in sendTimePoint, and starts the TimeCounter coroutine. That coroutine ticks
 * once a second, posts the request and passes the reply to ParseData, which either hides the panel
 * at full energy or starts another CircleTime countdown. On resume, OnApplicationPause stops the
 * coroutines, refreshes the count through getCoffeeBg and ParseDataSub, and restarts from the
 * nearest future refill moment. InitRecoverTime must run first, because it sets isBack,
 * requestData and sendTimePoint, which the resume path reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

/// <summary>
///免费咖啡恢复倒计时
/// </summary>
public class FreeCoffeeManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so Instance is null until this component has woken, and a later Awake on
    /// another copy replaces it.
    /// </summary>
    private static FreeCoffeeManager _instance;
    public static FreeCoffeeManager Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Becomes true only when FreeCoffeeCounting gets a positive time, and false again in
    /// ResetCountingPanel or when ParseData sees full energy; StartDefaultCircle checks it so it
    /// does not start a second countdown.
    /// </summary>
    public bool isCounting = false;
    /// <summary>
    /// Absolute refill moments in whole seconds: Ticks count 100 ns units, so Ticks / 10000000 is
    /// seconds.
    /// </summary>
    private  System.Collections.Generic.List<long> sendTimePoint = new List<long>();
    private long currentTime;
    public Dictionary<string, string> synCof = new Dictionary<string, string>();
     LitJson.JsonData requestData;
    LitJson.JsonData receiveData;
    /// <summary>
    /// 倒计时文本
    /// </summary>
    Text timeCounter;
    long recoverTime;


    public GameObject TimeCounterObj;
    /// <summary>
    /// 默认倒计时
    /// </summary>
    public long CircleTime = 60 * 2* 60;
    /// <summary>
    /// 自定义倒计时
    /// </summary>
    long circleTime;



    bool recover = false;

    /// <summary>
    /// 恢复时间
    /// </summary>
    public long minTime = 0;

    public int nextTime;
    /// <summary>
    /// 是否判断后台情况
    /// </summary>
    public bool isBack;



    private void Awake()
    {
        _instance = this;
        // GameObject.Find only returns active objects, so TimeContent and TimeCounter must be
        // active at load. Afterwards TimeCounterObj is only toggled with SetActive and is never
        // looked up again.
        timeCounter = GameObject.Find("TimeContent").GetComponent<Text>();
        TimeCounterObj = GameObject.Find("TimeCounter");
    }


    /// <summary>
    /// 初始化恢复时间
    /// </summary>
    public void InitRecoverTime(string reTime)
    {
        // Cleared first so a repeated call replaces the refill moments instead of appending to
        // them.
        sendTimePoint.Clear();
        isBack = true;
        GenerateJson();
        recover = true;
        // long.Parse throws on empty or non-numeric text, which happens before the panel is shown.
        recoverTime = long.Parse(reTime);

        circleTime = CircleTime;
        // With 0 the moments are now+7200, now+14400 and now+21600. With 600 they are now+600,
        // now+7200 and now+14400, because the later two also count from now.
        if (recoverTime == 0)
        {
            for (int j = 1; j < 4; j++)
            {
                sendTimePoint.Add(System.DateTime.Now.Ticks / 10000000 + CircleTime * j);
            }
        }
        else
        {
            sendTimePoint.Add(System.DateTime.Now.Ticks / 10000000 + recoverTime);
            for (int j = 1; j < 3; j++)
            {
                sendTimePoint.Add(System.DateTime.Now.Ticks / 10000000 + CircleTime * j);
            }
        }
        TimeCounterObj.SetActive(true);
        // A recoverTime of 0 leaves isCounting unchanged, and the coroutine posts the request at
        // once.
        FreeCoffeeCounting(recoverTime);
    }

    /// <summary>
    /// 停止倒计时并隐藏面板
    /// </summary>
    public void ResetCountingPanel()
    {
        // Stops every coroutine on this component, including a pending getCoffeeBg request, not
        // just the countdown.
        StopAllCoroutines();
        TimeCounterObj.SetActive(false);
        isCounting = false;  
    }


    /// <summary>
    /// Builds a new request each time from the stored IDInfo values, so a changed token is picked
    /// up on the next post.
    /// </summary>
    private void GenerateJson()
    {
        requestData = new JsonData();
        requestData["uid"] = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        requestData["tok"] = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        requestData["ttp"] = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        requestData["cmd"] = "attribute";
        requestData["_cmd"] = "update";
    }


    /// <summary>
    /// 开始默认倒计时
    /// </summary>
    public void StartDefaultCircle()
    {
        // Both checks keep a second TimeCounter coroutine from running alongside one that is
        // already running.
        if (!TimeCounterObj.activeSelf && !isCounting)
        {
            TimeCounterObj.SetActive(true);
            StartCoroutine(TimeCounter(CircleTime));
        }
    }


    /// <summary>
    /// 恢复体力时刻倒计时
    /// </summary>
    public void FreeCoffeeCounting(long time)
    {
        // A non-positive time still starts the coroutine, which skips the loop and requests the
        // count immediately.
        if (time>0)
        {
            TimeCounterObj.SetActive(true);
            isCounting = true;
        }
        StartCoroutine(TimeCounter(time));
    }

    /// <summary>
    /// 接受数据
    /// </summary>
    private void ParseData(string resultContent)
    {
        JsonData data = JsonMapper.ToObject(resultContent);

        // Expects attr.energy and attr.maxEnergy as integers. int.Parse throws on anything else,
        // which ends the calling coroutine without restarting the countdown.
        int nowCoffeNum = int.Parse(data["attr"]["energy"].ToString());
        int maxCoffeNum = int.Parse(data["attr"]["maxEnergy"].ToString());

        // At or above the maximum, the shown count is clamped to maxEnergy and the countdown ends.
        // Below it, a full CircleTime countdown starts, so the cycles chain one request per
        // refill.
        if (nowCoffeNum >= maxCoffeNum)
        {
            GetProperty.instatce.coffeNum = maxCoffeNum.ToString();
            TimeCounterObj.SetActive(false);
            isCounting = false;
        }
        else
        {
            GetProperty.instatce.coffeNum = nowCoffeNum.ToString();
            FreeCoffeeCounting(CircleTime);
        }
        RefreshCostUI.refreshAllCostUI();
    }


    // Resume原生调用Unity：OnApplicationPause(false)  
    // Pause原生调用Unity：OnApplicationPause(true)  
    void OnApplicationPause(bool pause)
    {
        // Handles only resume (pause false), and only after InitRecoverTime has set isBack.
        // Example: moments now0+600, now0+7200 and now0+14400, resumed at now0+1000, give restList
        // {6200, 13400} and a countdown of 6200.
        if (isBack && !pause)
        {
            // Stops the old countdown first; otherwise the new one would run alongside it.
            ResetCountingPanel();
            // The request runs as its own coroutine, so the countdown below starts without waiting
            // for its reply.
            GetCoffeeNum();
            List<long> restList = new List<long>();
            currentTime = System.DateTime.Now.Ticks / 10000000;
            foreach (long p in sendTimePoint)
            {
                if (p > currentTime)
                {
                    restList.Add(p - currentTime);
                }
            }
            GetMinSpan(restList);
            FreeCoffeeCounting(minTime);
        }
    }

    /// <summary>
    /// 倒计时主体
    /// </summary>
    IEnumerator TimeCounter(long remindsTime)
    {
        timeCounter.text = TimeFormater(remindsTime);
        while (remindsTime > 0)
        {
            // While the app is paused the coroutine does not advance, which is why resume
            // recomputes the remaining time from sendTimePoint.
            yield return new WaitForSeconds(1);
            remindsTime--;
            timeCounter.text = TimeFormater(remindsTime);
        }
        GenerateJson();
        // Passing a body makes WWW send a POST of the UTF-8 JSON request.
        WWW www = new WWW(WWWEX.URL, System.Text.Encoding.UTF8.GetBytes(requestData.ToJson().ToString()));
        yield return www;
        // On a network error the coroutine only logs and stops, and the panel stays showing
        // 00:00:00.
        if (www.error != null)
        {
            Debug.LogError("Error: " + www.error);
            yield break;
        }
        ParseData(www.text);
        yield break;
    }
    /// <summary>
    /// 将时间格式化
    /// </summary>

    private string TimeFormater(long leftTime)
    {
        // Example: 7325 gives 2 hours, 2 minutes and 5 seconds, shown as "02:02:05". D2 is a
        // minimum width, so 100 hours or more shows three digits.
        int hours = (int)(leftTime / 3600);
        int minutes = (int)(leftTime % 3600) / 60;
        int seconds = (int)(leftTime % 3600) % 60;

        return String.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);

    }

    /// <summary>
    /// 获得最接近现在的时间
    /// </summary>
    void GetMinSpan(List<long> difTime)
    {
        // An empty list leaves minTime unchanged.
        if (difTime.Count > 0)
        {
            minTime = difTime[0];
        }
        for (int j = 1; j < difTime.Count; j++)
        {
            if (minTime > difTime[j])
            {
                minTime = difTime[j];
                Debug.LogError(minTime);
            }                
        }
    }


    /// <summary>
    /// 回到前台请求CoffeNum
    /// </summary>
    void GetCoffeeNum()
    {
        StartCoroutine(getCoffeeBg());
    }

    /// <summary>
    /// Posts the same request as the countdown but routes the reply to ParseDataSub, which only
    /// updates the count and starts no countdown.
    /// </summary>
    IEnumerator getCoffeeBg()
    {
        GenerateJson();
        WWW www = new WWW(WWWEX.URL, System.Text.Encoding.UTF8.GetBytes(requestData.ToJson().ToString()));
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("Error: " + www.error);
            yield break;
        }
        ParseDataSub(www.text);
    }
    private void ParseDataSub(string resultContent)
    {
        JsonData data = JsonMapper.ToObject(resultContent);

        int nowCoffeNum = int.Parse(data["attr"]["energy"].ToString());
        int maxCoffeNum = int.Parse(data["attr"]["maxEnergy"].ToString());

        // Clamps the displayed count to maxEnergy.
        if (nowCoffeNum >= maxCoffeNum)
            GetProperty.instatce.coffeNum = maxCoffeNum.ToString();
        else
            GetProperty.instatce.coffeNum = nowCoffeNum.ToString();
        RefreshCostUI.refreshAllCostUI();
    }

}
