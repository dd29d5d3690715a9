/*
 * Coroutines that POST to a URL with WWW, report the result through callbacks, and let the player
 * retry after a failure. On success the body is kept in the static text field and passed to
 * onSuccess. On an error the coroutine counts frame time until timeOut passes, calls onFail, hides
 * the loading panel and shows a localized slow-network panel whose button runs OnRetry. The
 * coroutine polls the static retry flag that OnRetry sets, clears it, and yields the same request
 * again as a nested coroutine.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Manager;
using UnityEngine.Events;

//依赖本地化语言Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Slow_network"]
public class WWWEX
{
    /// <summary>
    /// Last successful response body, written by both overloads.
    /// </summary>
    private static string text;
    private static bool retry;
    public static string URL= "https://game-server.example/server/gateway.php";
    /// <summary>
    /// Seconds to wait after an error before prompting; at 60 frames per second, 5 takes about 300
    /// frames.
    /// </summary>
    private static float timeOut=5f;
    public static IEnumerator WaitForResponse(
                string url, 
          Dictionary<string, string> post, 
                Action<string> onSuccess, 
                Action onFail = null)
    {
        
        float time = 0f;
        bool isTimeOut = false;

        // The dictionary is serialized to JSON and sent as the UTF-8 POST body.
        JSONObject json = new JSONObject(post);
        string postString = json.ToString();
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(postString));
        yield return www;

        if (www.error == null)
        {
            text = www.text;
            onSuccess(text);
        }
        else
        {
            while (!isTimeOut)
            {
                if (timeOut > 0)
                {
                    time += Time.deltaTime;
                    if (time > timeOut)
                    {
                        isTimeOut = true;
                    }
                }

                yield return null;
            }
            if (onFail != null)
                onFail();
        }
        // Only the error branch sets this, so a successful request ends here.
        if (isTimeOut)
        {
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
            string infoText = Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Slow_network"][Manager.LanguageManager.languageKind];
            string retryConnect = Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Relink"][Manager.LanguageManager.languageKind];
            InfoPanel.ShowPanel(infoText, 1, retryConnect, OnRetry, "InfoPanelParent", null);
            while (!retry) yield return null;
            Debug.LogError("isTimeOut: " + retry);
            if (retry)
            {
                Debug.LogError("断线重连");
                retry = false;
                // Yielding the nested coroutine makes this one finish only after the retried
                // request does, and each further failure prompts again.
                yield return WWWEX.WaitForResponse(url, post, onSuccess, onFail);
                
            }
        }
    }

    /// <summary>
    /// Same flow, but sends postData unchanged, hands the failed WWW to onFail and parents the
    /// panel under InfoContainer.
    /// </summary>
    public static IEnumerator WaitForResponse(
        string url,
        string postData,
        Action<string> onSuccess,
        Action<WWW> onFail =null)
    {
        float time = 0f;
        bool isTimeOut = false;

        WWW www = new WWW(url, Encoding.UTF8.GetBytes(postData));
        yield return www;
        if (www.error == null)
        {
            text = www.text;
            onSuccess(text);
        }
        else
        {
            while (!isTimeOut)
            {
                if (timeOut > 0)
                {
                    time += Time.deltaTime;
                    if (time > timeOut)
                    {
                        isTimeOut = true;
                    }
                }
                yield return null;
            }
            if (onFail != null)
                onFail(www);
        }
        if (isTimeOut)
        {
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
            string infoText = Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Slow_network"][Manager.LanguageManager.languageKind];
            string retryConnect = Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Relink"][Manager.LanguageManager.languageKind];
            InfoPanel.ShowPanel(infoText, 1, retryConnect, OnRetry, "InfoContainer", null);
            while (!retry) yield return null;
            Debug.LogError("isTimeOut: " + retry);
            if (retry)
            {
                retry = false;
                yield return WWWEX.WaitForResponse(url, postData, onSuccess, onFail);
            }

        }

    }
    /// <summary>
    /// Button callback that releases the coroutine waiting on retry.
    /// </summary>
    private static void OnRetry()
    {
        retry = true;
    }

    void LocalLanguage()
    {
    }
}
