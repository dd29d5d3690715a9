using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends the push token together with the stored token, ttp and uid to the game server.
/// </summary>
public class RemoteNotification : MonoBehaviour {
    string plateform;
	public string token;
	public string ttp;
	public string uid;
	public void NotificationInfo(string _token,string _ttp,string _uid)
	{
		token =_token;
		ttp = _ttp;
		uid = _uid;
		GetTokenOfSend ();
	}
	 void ReturnInfo(string text)
	{
		Debug.LogError ("Send Return Info: " + text);
	}
	void GetTokenOfSend()
	{
		AndroidHelp.InitRemoteNotification (this.GetToken);
	}
	/// <summary>
	/// plateform stays unset on platforms other than Android and iOS, and "_cmd" is then sent as
	/// null.
	/// </summary>
	void GetToken(string str)
	{
		Dictionary<string,string> dic=new Dictionary<string, string> ();
		var plateformName = Utage.AssetBundleHelper.RuntimeAssetBundleTarget ().ToString ();
		Debug.LogError ("平台：" +plateformName +">>>"+ token);
		if (plateformName== "Android") {
			plateform = "Google";//Android遵循Google
		} else if (plateformName == "iOS") {
			plateform = "ios";
		} 
		dic.Add ("tok" , token);
		dic.Add ("ttp",ttp);
		dic.Add ("uid",uid);
		dic.Add ("cmd","giveToken");
		dic.Add ("_cmd", plateform);
		dic.Add ("token",str);
		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, dic, ReturnInfo, null));
	}
}
