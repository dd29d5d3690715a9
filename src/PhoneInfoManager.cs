/*
 * Fills the status-bar texts with the clock, battery level and network type. Start launches a
 * separate coroutine for each: the time refreshes every minute, and battery and network every 300
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;

public class PhoneInfoManager : MonoBehaviour {
	[SerializeField]
	private Text timeText;
	[SerializeField]
	private Text batteryText;
	[SerializeField]
	private Text netText;
	// Use this for initialization
	void Start () {
		timeText.text = string.Empty;
		batteryText.text = string.Empty;
		netText.text = string.Empty;
		StartCoroutine (UpdataTime ());
		StartCoroutine (UpdataBattery ());
		StartCoroutine (UpdataNetWorker ());
	}

	//得到时间
	IEnumerator UpdataTime()
	{
		var nowTime = DateTime.Now;
		timeText.text =nowTime.ToShortTimeString();
		// Waits until the next whole minute before looping; at 10:15:42 it waits 18 seconds, so
		// later updates land on minute boundaries.
		yield return new WaitForSeconds (60-nowTime.Second);
		while (true) {
			timeText.text = string.Empty;
			nowTime = DateTime.Now;
			timeText.text = nowTime.ToShortTimeString ();
			yield return new WaitForSeconds (60);
		}
	}
	//电量信息
	IEnumerator UpdataBattery()
	{
		while (true) {
			var battery = GetBatteryLevel ().ToString ();
			batteryText.text = battery + "%";
			yield return new WaitForSeconds (300);

		}
	}

	//网络信息
	IEnumerator UpdataNetWorker()
	{
		while (true) {
			GetNetWoker ();
			yield return new WaitForSeconds (300);
		}
	}
	int GetBatteryLevel()
	{
		try{
		
			// Reads the battery percentage from the Linux sysfs file; any read or parse failure is
			// logged and gives -1, which the caller shows as -1%.
			string number = File.ReadAllText ("/sys/class/power_supply/battery/capacity");
			Debug.Log (number);
			return int.Parse(number);
		}catch(Exception e){
			Debug.LogError ("读取失败："+e.Message);
		}
		return -1;
	}

	void GetNetWoker()
	{
		// Only the two reachable cases change the text; when offline, the state is logged and the
		// previous text stays.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.LogError ("网络不可用");
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			netText.text = "无线网络";
			Debug.Log ("无线或网线");
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			netText.text = "移动网络";
			Debug.Log ("移动网络");
		}
	}

	string CheckSIM()
	{
		return string.Empty;
	}
}
