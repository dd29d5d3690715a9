/*
 * Downloads a named asset bundle from a remote folder chosen by the build platform and writes its
 * raw bytes under the persistent data folder. It then hands the loaded bundle to a callback.
 * loadBundle is a coroutine, so a caller must run it with StartCoroutine, and the callback runs
 * only after a download with no error. IsExistAB checks for the same local file layout that
 * loadBundle writes.
 */
using UnityEngine;
using System.Collections;
using Utage;
using System.IO;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using System;
using UnityEngine.UI;



public class CardLoadAsset : MonoBehaviour {
    /// <summary>
    /// Computed once, when the class is first used, so the download folder follows the platform of
    /// the running build.
    /// </summary>
    static string platform = AssetBundleHelper.RuntimeAssetBundleTarget().ToString();
     public static Dictionary<string,AssetBundle> imageABCache = new Dictionary<string, AssetBundle>();
     public static Dictionary<string, Image> imaggeCache = new Dictionary<string, Image>();

    [SerializeField] static string Path = "http://assets.example/Stories/client/versions/"+ platform +"/home";
    public void load(string name,int version)
    {
        
        if (!IsExistAB(name))
        {
           
        }
    }

    public static IEnumerator loadBundle(string name, int version ,System.Action<AssetBundle> onSuccess)
    {
        string path = "http://assets.example/Stories/client/versions/" + platform + "/home";

          // pathName is used as a directory, not a file: for name "bg" it ends in home/bg.asset,
          // and the bundle bytes are written to home/bg.asset/bg.asset inside it.
          string pathName = FilePathUtil.Combine(new string[] { Application.persistentDataPath, "home", name + ".asset" });
        Debug.LogError("loadBundle"+pathName);
        string filePathName = pathName + "/" + name + ".asset";
        string url = FilePathUtil.Combine(new string[] { path, name + ".asset" });
        Debug.LogError(url);
        using (WWW www = new WWW(url))
        {
            // Polls once per frame until the request reports it is done, before the result is
            // read.
            while (!www.isDone)
            {
                yield return null;
            }

           
            yield return www;

            if (www.error == null)
            {
                // File.Exists is false for a directory, so this removes only a plain file sitting
                // at the directory path, which lets CreateDirectory make the folder there.
                if (File.Exists(pathName))
                {
                    File.Delete(pathName);
                    Debug.Log("delete old version data succeed...");
                }   
              
				if (!File.Exists(pathName)) {
					if (!Directory.Exists (pathName)) {
						Directory.CreateDirectory (pathName);
					}
					File.WriteAllBytes(filePathName, www.bytes);
					Debug.Log("load bundle succeed,write file path:" + pathName);
				} else {
					Debug.Log ("write file error...");
				}


                // The bundle is taken from the downloaded bytes in memory, not from the file just
                // written.
                onSuccess(www.assetBundle);
            }
            else
            {
                // On a download error the exception ends the coroutine, and onSuccess is not
                // called.
                throw new Exception("WWW download had an error:" + www.error);
            }
        }
    }

    /// <summary>
    /// Checks the nested path home/&lt;name&gt;.asset/&lt;name&gt;.asset under the persistent data
    /// folder, the same shape loadBundle writes to.
    /// </summary>
    public static  bool IsExistAB(string name)
    {
        string path = Application.persistentDataPath + "/home/"+name+".asset";
        string pathName = path + "/"+name+".asset";
        if (!File.Exists(pathName))
        {
            return false;
        }
        return true;
    }
 }
