/*
 * Downloads one asset bundle from a fixed URL, loads the scene named in assetname from it
 * additively, and then unloads the bundle file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadAssetScence : MonoBehaviour {
    private string url;
    private string assetname;
     
	void Awake () {
        
	}

    void Start()
    {
        url = "http://203.0.113.10/AssetsBundles/test";
        Debug.Log(url);
        assetname = "test";
    }
	private void Download(params object [] obj)
    {
        StartCoroutine(ScenceDownload());
    }
    /// <summary>
    /// The scene loads only after the bundle is in memory, since the scene's assets come from it;
    /// Unload(false) frees the bundle data but keeps the loaded scene objects.
    /// </summary>
    IEnumerator ScenceDownload()
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            AssetBundle assetBundle = www.assetBundle;
            AsyncOperation loading = SceneManager.LoadSceneAsync(assetname,LoadSceneMode.Additive);
            yield return loading;
            if (loading.isDone)
            {
                assetBundle.Unload(false);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        www.Dispose();
    }

    void OnDestroy()
    {
        // Removes the Message_DownloadScence entry from the NotificationCentre singleton when this
        // object is destroyed.
        SingleTon<NotificationCentre>.GetInstance().RemoveMessage(MessageContent.Message_DownloadScence);
    }
}
