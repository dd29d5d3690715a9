/*
 * Downloads asset bundles, a SQLite stories database and version text files from rootPath on a
 * server, saving them under Application.persistentDataPath. Each transfer runs as a coroutine on
 * the single instance assigned in Awake. For bundles, load checks whether a local copy exists and
 * reads it from disk, and otherwise downloads, saves and loads it; both routes end in OnSuccess,
 * which forwards the bundle to the static refreshLoad delegate. Remote URLs are built from
 * rootPath, the runtime asset bundle platform name and a subfolder. Download progress is published
 * through the static progress field, and the version files fill ver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mono.Data.Sqlite;
using Manager;
using DalneRio;
using UnityEngine.UI;
using DG.Tweening;
using Utage;
using System.IO;

public class LoadAsset : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so static callers see the most recently awakened instance.
    /// </summary>
    public static LoadAsset instance;
    public GameObject tt;

    private static Hash128 hash;
    public delegate void LoadDelegate(AssetBundle ab);
    public delegate void ProgressDelegate(float progress);
    public Texture2D currentTexture;
    public static string suffix = ".asset";

    public string rootPath;
    /// <summary>
    /// Updated every frame while a bundle download is in progress; it is not reset afterwards.
    /// </summary>
    public static float progress;
    public static ProgressDelegate refreshProgress;
    /// <summary>
    /// Receives each loaded bundle from OnSuccess, so it must be assigned before any load
    /// completes.
    /// </summary>
    public static LoadDelegate refreshLoad;

    /// <summary>
    /// Folder for the current bundle, set by load before it calls IsExistAB, which depends on it.
    /// </summary>
    private string abPath;
    public string ver;
    public static List<AssetBundle> assetBundle = new List<AssetBundle>();
    public Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

    private void Awake()
    {
        instance = this;
    }

    public void load(string name,int version)
    {
        // Each bundle lives in a folder named after its file, so name "ch1" is stored at
        // persistentDataPath/home/ch1.asset/ch1.asset.
        abPath = Application.persistentDataPath + "/home/" + name + ".asset";
        if (!IsExistAB(name))
        {
            StartCoroutine(loadBundle(rootPath,name,hash,OnSuccess));
        }
        else
        {
            StartCoroutine(loadBundleFromLocal(name,version,OnSuccess));
        }
    }

    public void OnlyLoad(string name, int version)
    {
        StartCoroutine(OnlyloadBundle(rootPath, name, hash));
    }

    /// <summary>
    /// Downloads and saves a bundle without loading it and without calling any success callback.
    /// </summary>
    static IEnumerator OnlyloadBundle(string path, string name, Hash128 hash)
    {
        var pathName = FilePathUtil.Combine(Application.persistentDataPath, "home", name + ".asset");
        // pathName serves as the folder and filePathName as the bundle file inside it.
        var filePathName = pathName + "/" + name + ".asset";
        var targetPlatform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
        var url = FilePathUtil.Combine(path, targetPlatform, "home", name + ".asset");
        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                progress = www.progress;
                yield return null;
            }
            yield return www;

            if (www.error == null)
            {
                // Removes a plain file occupying the folder path before the folder is created
                // there.
                if (File.Exists(pathName))
                {
                    File.Delete(pathName);
                    Debug.Log("delete old version data succeed...");
                }
                if (!File.Exists(pathName))
                {
                    if (!Directory.Exists(pathName))
                    {
                        Directory.CreateDirectory(pathName);
                    }
                    File.WriteAllBytes(filePathName, www.bytes);
                    Debug.Log("load bundle succeed,write file path:" + pathName);
                }
                else
                {
                    Debug.Log("write file error...");
                }
            }
            else
            {
                // The exception ends the coroutine, so nothing is written for a failed download.
                throw new Exception("WWW download had an error:" + www.error);
            }
        }
    }
    
    /// <summary>
    /// Performs the same download and save as OnlyloadBundle, but adds a timestamp to the URL and
    /// passes the downloaded bundle to onSuccess.
    /// </summary>
    static IEnumerator loadBundle(string path, string name, Hash128 hash, Action<AssetBundle> onSuccess)
    {
        var pathName = FilePathUtil.Combine(Application.persistentDataPath, "home", name + ".asset");
        var filePathName = pathName + "/" + name + ".asset";
        var targetPlatform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
        // The current timestamp makes each request URL distinct, so a cache keyed on the URL
        // cannot return an earlier response.
        var url = FilePathUtil.Combine(path, targetPlatform, "home", name + ".asset")+ "?=ts" + GetTimeManager.GetCurrentTimeStamp();
        Debug.LogError(url);
        using (WWW www = new WWW(url))
        {
            while (!www.isDone)
            {
                progress = www.progress;
                yield return null;
            }
            yield return www;

            if (www.error == null)
            {
                if (File.Exists(pathName))
                {
                    File.Delete(pathName);
                    Debug.Log("delete old version data succeed...");
                }
                if (!File.Exists(pathName))
                {
                    if (!Directory.Exists(pathName))
                    {
                        Directory.CreateDirectory(pathName);
                    }
                    File.WriteAllBytes(filePathName, www.bytes);
                    Debug.Log("load bundle succeed,write file path:" + pathName);
                }
                else
                {
                    Debug.Log("write file error...");
                }
                // The bundle is taken from the response even if saving failed; on download errors
                // onSuccess is never reached because of the throw below.
                onSuccess(www.assetBundle);
            }
            else
            {
                throw new Exception("WWW download had an error:" + www.error);
            }
        }
    }

    IEnumerator loadBundleFromLocal(string name, int version, Action<AssetBundle> onSuccess)
    {
        var filePathName = abPath + "/" + name + ".asset";
        using (WWW www = new WWW("file://" + filePathName))
        {
            yield return www;
            if (www.error == null)
            {
                onSuccess(www.assetBundle);
                Debug.Log("load data frome local succeed...");
            }
            else
            {
                Debug.LogError("www is error: " + www.error);
            }
        }
    }

    public bool IsExistAB(string name)
    {
        // Returns true only when the bundle file exists inside its folder under abPath.
        var filePathName = abPath + "/" + name + ".asset";
        if (!File.Exists(filePathName))
        {
            return false;
        }
        return true;
    }

    void OnSuccess(AssetBundle ab)
    {
        refreshLoad(ab);
    }
    
    public void LoadSqliteVersion(Action onSuccess)
    {
        StartCoroutine(LoadSqliteVersion(rootPath, onSuccess));
    }

    IEnumerator LoadSqliteVersion(string path, Action onSuccess, string Version = null)
    {
        var pathName = FilePathUtil.Combine(Application.persistentDataPath, "Sqlite_Version.txt");
        var targetPlatform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
        // The timestamp makes the version check reach the server instead of a cached response.
        var urlVersion = FilePathUtil.Combine(path, targetPlatform, "Sqlite", "Sqlite_Version.txt") + "?=ts" + GetTimeManager.GetCurrentTimeStamp();
        using (WWW www = new WWW(urlVersion))
        {
            yield return www;
            if (www.error == null)
            {
                // An existing Sqlite_Version.txt is never overwritten, while ver always takes the
                // downloaded text; on a download error neither happens and onSuccess is not
                // called.
                if (!File.Exists(pathName))
                {
                    File.WriteAllBytes(pathName, www.bytes);
                }
                ver = www.text;
                onSuccess();
            }
        }
    }

    public void LoadSqlite(Action onSuccess)
    {
        StartCoroutine(LoadStoriesSqlite(rootPath, onSuccess));
    }
    
    /// <summary>
    /// Downloads the stories database and calls onSuccess once, either because a local
    /// stories_sqlite.db already exists or after writing the new one.
    /// </summary>
    IEnumerator LoadStoriesSqlite(string path, Action onSuccess, string Version = null)
    {
        var pathName = FilePathUtil.Combine(Application.persistentDataPath, "stories_sqlite.db");
        var targetPlatform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
        var url = FilePathUtil.Combine(path, targetPlatform, "Sqlite", "stories_sqlite.db") + "?=ts" + GetTimeManager.GetCurrentTimeStamp();
        using (WWW www = new WWW(url))
        {
            yield return www;

            if (www.error == null)
            {
                // With an existing database the downloaded bytes are discarded, onSuccess runs
                // here, and the else branch below logs its message.
                if (File.Exists(pathName))
                {
                    onSuccess();
                }
                if (!File.Exists(pathName))
                {
                    File.WriteAllBytes(pathName, www.bytes);
                    Debug.Log("load db succeed,write file path:" + pathName);
                    onSuccess();
                }
                else
                {
                    Debug.Log("load db error...");
                }

            }
            else
            {
                throw new Exception("WWW download had an error:" + www.error);
            }
        }
    }

    /// <summary>
    /// 获取游戏版本和
    /// </summary>
    /// <param name="onSuccess">响应函数</param>
    public void LoadGameVersion(Action<string> onSuccess)
    {
        StartCoroutine(GetGameVersion(rootPath, onSuccess));
    }

    /// <summary>
    /// Fetches Game_Version.txt into ver, the same field LoadSqliteVersion fills, so whichever
    /// finishes last sets its value; onSuccess gets the text only on success.
    /// </summary>
    IEnumerator GetGameVersion(string path, Action<string> onSuccess, string Version = null)
    {
        var pathName = Application.streamingAssetsPath + "/Game_Version.txt";
        var targetPlatform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
        var urlVersion = FilePathUtil.Combine(path, targetPlatform, "Sqlite", "Game_Version.txt") + "?=ts" + GetTimeManager.GetCurrentTimeStamp();
        
        using (WWW www = new WWW(urlVersion))
        {
            yield return www;
            if (www.error == null) {
                ver = www.text;
                onSuccess(ver);
            }
            else
            {
                Debug.Log("Load GameVersion Error...");
            }
        }
    }
}
