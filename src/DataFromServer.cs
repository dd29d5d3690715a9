/*
 * Posts a dictionary as a UTF-8 JSON body to a fixed gateway from a coroutine, then parses the
 * reply into messageDic, which callers read after the coroutine finishes. On a transport error
 * messageDic is cleared and nothing is parsed, so an empty dictionary marks a failed request. The
 * private Save helper writes text to a file only when that file does not exist yet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class DataFromServer : SingleTon<DataFromServer> {

    string URL = "http://203.0.113.232/Stories/server/gateway.php";
    string folderName = "GameData";
    string playerInfo = "PlayerInfo";
    string gameData = "LoginInfo";
    string defaultUID = "1";

    public string text;
    public Dictionary<string, string> messageDic = new Dictionary<string, string>();

    public IEnumerator SendToServer(Dictionary<string, string> SendDic, string filename) {

        string filePath = Application.persistentDataPath + "/" + filename;

        JSONObject jsonRequest = new JSONObject(SendDic);
        string jsonStr = jsonRequest.ToString();
        // Passing a body makes WWW send a POST; yield return suspends the coroutine until the
        // response or an error arrives.
        WWW www = new WWW(URL, System.Text.Encoding.UTF8.GetBytes(jsonStr));
        yield return www;

        if (www.error != null) {
        Debug.Log("error is :" + www.error);
        messageDic.Clear();
        yield break;
        }
        else {
        Debug.Log("CreatPost request ok : " + www.text);

        text = www.text;
        }

        PaserJson(text);
    }

    /// <summary>
    /// The previous contents are discarded and messageDic becomes the top-level key/value pairs of
    /// the parsed text.
    /// </summary>
    public void PaserJson(string text) {
        messageDic.Clear();
        JSONObject json = new JSONObject(text);
        messageDic = json.ToDictionary();
    }

    void Save(string text, string filePath) {

        // An existing file is left unchanged and the new text is dropped.
        if (File.Exists(filePath))
        {
            return;
        }

        //保存
        FileInfo fi = new FileInfo(filePath);
        StreamWriter sw = fi.CreateText();
        sw.WriteLine(text);
        sw.Close();//关闭
        sw.Dispose();//释放
    }
}
