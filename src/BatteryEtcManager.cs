/*
 * Drives a status bar with a clock, a battery fill bar and a network indicator, each refreshed by
 * its own endless coroutine started in Start. The clock updates on minute boundaries, the battery
 * every 120 seconds and the network every 2 seconds. Battery level and Wi-Fi strength are read
 * through Android Java interop from the current Unity activity, and the no-connection label comes
 * from the LanguageManager dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BatteryEtcManager : MonoBehaviour {
    [SerializeField]
    private Text CurTime;

    void Start () {
        // Switching the object off and back on runs OnDisable and OnEnable on its components
        // before the coroutines below are started.
        gameObject.SetActive (false);
        gameObject.SetActive (true);
        StartCoroutine (UpdateTime ());
        StartCoroutine (UpDateBattery ());
        StartCoroutine (UpDateNetWork ());
    }
    IEnumerator UpdateTime () {

        System.DateTime now = System.DateTime.Now;
        CurTime.text = string.Format ("{0:D2}:{1:D2}{2}", now.Hour, now.Minute, AorP (now.Hour));
        // Sleeps only until the next whole minute so that later ticks land on :00; at 10:04:45
        // this waits 15 s, and then the loop repeats every 60 s.
        yield return new WaitForSeconds (60f - now.Second);
        while (true) {
            now = System.DateTime.Now;
            CurTime.text = string.Format ("{0:D2}:{1:D2}{2}", now.Hour, now.Minute, AorP (now.Hour));
            yield return new WaitForSeconds (60f);
        }

    }

    private string AorP (int hour) {
        // The hour stays in 24-hour form and only gets a suffix: hours 12 to 23 give PM and 0 to
        // 11 give AM, so 15:05 shows as 15:05PM.
        if (hour >= 12 && hour <= 24) {
            return "PM";
        } else {
            return "AM";
        }

    }

    [SerializeField]
    private Image BatteryInner;
    IEnumerator UpDateBattery () {
        while (true) {
            // GetBatteryLevel returns a percent or -1; 90 becomes a fill of 0.9, and -1 becomes
            // -0.01, which the Image clamps to an empty bar.
            BatteryInner.fillAmount = GetBatteryLevel () / 100f;
            yield return new WaitForSeconds (120f);
        }
    }

    [SerializeField]
    private Image WifiIcon;
    [SerializeField]
    private Text NetworkStr;
    IEnumerator UpDateNetWork () {
        while (true) {
            GetNetWoker ();
            yield return new WaitForSeconds (2f);
        }
    }
    private void GetNetWoker () {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            WifiIcon.gameObject.SetActive (false);
            NetworkStr.gameObject.SetActive (true);
            NetworkStr.text = Manager.LanguageManager.Instance.localLanguageDict["LC_UI_Link_not"][Manager.LanguageManager.languageKind];
        } else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
            WifiIcon.gameObject.SetActive (true);
            NetworkStr.gameObject.SetActive (false);
            // Only the LAN/Wi-Fi case shows the icon, so only this case refreshes the signal
            // sprite.
            GetWifiLv ();
        } else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
            WifiIcon.gameObject.SetActive (false);
            NetworkStr.gameObject.SetActive (true);
            NetworkStr.text = "4G";

        }

    }

    private void GetWifiLv () {
        int level = 0;
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaObject wifiMgr = currentActivity.Call<AndroidJavaObject> ("getSystemService", "wifi");
        AndroidJavaObject info = wifiMgr.Call<AndroidJavaObject> ("getConnectionInfo");
        string bssid = info.Call<string> ("getBSSID");

        if (bssid != null) {
            int rssi = info.Call<int> ("getRssi");
            AndroidJavaClass wifiManager = new AndroidJavaClass ("android.net.wifi.WifiManager");
            // calculateSignalLevel maps the RSSI onto 5 buckets, 0 to 4; when there is no BSSID,
            // the level stays 0.
            level = wifiManager.CallStatic<int> ("calculateSignalLevel", rssi, 5);

        }
        // Levels 1 and 2 share one sprite; level 0 reaches the error log and leaves the previous
        // sprite in place.
        if (level == 1) {
            WifiIcon.sprite = Resources.Load<Sprite> ("BatteryAndEtc/Wifi_1");
        } else if (level == 2) {
            WifiIcon.sprite = Resources.Load<Sprite> ("BatteryAndEtc/Wifi_1");

        } else if (level == 3) {
            WifiIcon.sprite = Resources.Load<Sprite> ("BatteryAndEtc/Wifi_2");
        } else if (level == 4) {
            WifiIcon.sprite = Resources.Load<Sprite> ("BatteryAndEtc/Wifi");
        } else {
            Debug.LogError ("unknow lv : " + level);
        }
    }

    private int GetBatteryLevel () {
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
        int level = -1;

        AndroidJavaObject context = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
        AndroidJavaObject batteryFilter = new AndroidJavaObject (
            "android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED"
        );
        // Registering a null receiver for BATTERY_CHANGED returns the last sticky broadcast
        // without subscribing, so this reads the current state once per call.
        AndroidJavaObject intent = context.Call<AndroidJavaObject> (
            "registerReceiver", null, batteryFilter
        );
        int intLevel = intent.Call<int> ("getIntExtra", "level", 0);
        int intScale = intent.Call<int> ("getIntExtra", "scale", 0);
        if (intLevel > 0 && intScale > 0) {
            // This is an integer percent: level 45 on scale 50 gives 4500 / 50 = 90; a zero level
            // or scale returns -1 instead of dividing.
            level = intLevel * 100 / intScale;
        } else {
            level = -1;
        }

        return level;
    }
}
