/*
 * Registers this device's push token with the game server. NotificationInfo stores the session
 * values and starts token retrieval through AndroidHelp, and GetToken then posts the token along
 * with them.
 */
using UnityEngine;
using System.Collections.Generic;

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
	/// Callback for AndroidHelp.InitRemoteNotification, so it may run later, after a token refresh.
	/// </summary>
	void GetToken(string pushToken)
	{
		Dictionary<string,string> post=new Dictionary<string, string> ();
		var plateformName = Utage.AssetBundleHelper.RuntimeAssetBundleTarget ().ToString ();
		Debug.LogError ("平台：" +plateformName +">>>"+ token);
		// Android maps to Google and iOS to ios; on any other platform, plateform keeps its
		// previous value, initially null.
		if (plateformName== "Android") {
			plateform = "Google";//Android遵循Google
		} else if (plateformName == "iOS") {
			plateform = "ios";
		} 
		// tok carries the session token from NotificationInfo, while token carries the push token
		// received here.
		post.Add ("tok" , token);
		post.Add ("ttp",ttp);
		post.Add ("uid",uid);
		post.Add ("cmd","giveToken");
		post.Add ("_cmd", plateform);
		post.Add ("token",pushToken);
		StartCoroutine (WWWEX.WaitForResponse (WWWEX.URL, post, ReturnInfo, null));
	}
}
