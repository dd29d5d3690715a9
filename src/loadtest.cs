/*
 * Downloads an asset bundle when the Message_DownloadScence notification arrives and additively
 * loads the scene named test from it. The handler is registered in Awake and removed in OnDestroy,
 * while url and assetname are set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class loadtest : MonoBehaviour
{
    string url;
    string assetname;
    void Awake()
    {
       
        SingleTon<NotificationCentre>.GetInstance().RegisterMessage(MessageContent.Message_DownloadScence, Download);
        
    }
    // Use this for initialization
    void Start()
    {
        url = "http://203.0.113.10/test_1";
        Debug.Log(url);
        assetname = "test";

    }

    void Download(params object[] obj)
    {
        StartCoroutine(ScenceDownload());
        
    }

    IEnumerator ScenceDownload()
    {
        WWW www = new WWW(url);
        yield return www;
        if(www.error==null)
        {
            AssetBundle bundle = www.assetBundle;
            // Additive mode keeps the currently loaded scenes open.
            AsyncOperation loading = SceneManager.LoadSceneAsync(assetname,LoadSceneMode.Additive);
            yield return loading;
            
            if(loading.isDone)
            {
                // Unload(false) frees the bundle's data but keeps objects already loaded from it.
                bundle.Unload(false);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        // Disposed on both paths to release the request.
        www.Dispose();
        
        
    }

    private void OnDestroy()
    {
        SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_DownloadScence);
    }
}
