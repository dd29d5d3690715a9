/*
 * Loads the game's startup data and decides whether the game may start. It first gets the server
 * game version, then the server database version, and uses the second to keep or replace the local
 * SQLite file. It then opens the database once and fills several singleton managers with story,
 * text, shop, card, activity, invitation, push and price data. After closing the database it
 * starts the third-party services and compares the bundled game version with the server's. A
 * matching build asks the server for a start status: code 1 shows the story window and starts a
 * 30-second recheck loop, while any other code shows a maintenance panel.
 */
using LitJson;
using DG.Tweening;
using DalneRio;
using Manager;
using Utage;
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SqliteDataManager : MonoBehaviour{
    //程式的主判斷
    /**** public static members ****/
    public static bool hasEnter = false;
    /**** public members ****/
    public SqliteHelper sh;
    public Text temp;
    /// <summary>
    /// Server build number stored by GetGameVersion; IsDownGame compares it with the bundled
    /// Game_Version text.
    /// </summary>
    private int serverGameVersion;
    /// <summary>
    /// Handle of the running TimeCounter loop, kept so CheckResult can stop it once the server
    /// stops answering with code 1; null while no loop runs.
    /// </summary>
    private Coroutine timeCounterRoutine;
    void Start(){   
        // Starts the callback chain: GetGameVersion, then CompareSqliteVersion, then Load or
        // CopyDbFile, then CheckVersion, CheckServer and CheckResult; nothing else in this class
        // runs before LoadGameVersion calls back.
        LoadAsset.instance.LoadGameVersion(GetGameVersion);
        Debug.LogError("SqliteCommand");
    }

    /// <summary>
    /// 判斷sqlite是否需要更新
    /// </summary>
    private void CompareSqliteVersion()
    {        
        string dirPath = Application.persistentDataPath;
        string localPath = FilePathUtil.Combine(dirPath, "Sqlite_Version.txt");
        string filePath=FilePathUtil.Combine(dirPath,"stories_sqlite.db");
        // ver is read inside the LoadSqliteVersion callback started in GetGameVersion; int.Parse
        // throws if it is not a whole number.
        int serverVersion = int.Parse(LoadAsset.instance.ver);

        // Any difference counts as a change: a local 5 with a server 5 keeps the file, while 5
        // against 6 (or 6 against 5) deletes it and downloads again.
        if (FileManager.ReadSqliteVersion(localPath) == serverVersion)
        {
            StartCoroutine(CopyDbFile());
        }
        else
        {
            // Another server version (newer, or older after a rollback) closes any open connection
            // before deleting the file, since an open handle could keep the old database in use.
            SqliteHelper helper = GetComponent<SqliteHelper>();
            helper.CloseDataBase();
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }           
            // LoadAsset calls Load when the fetch completes, so CopyDbFile runs only after the new
            // database is available.
            LoadAsset.instance.LoadSqlite(Load);
        } 
    }

    private void Load()
    {        
        // The version file is written once the downloaded database is on disk, so a failed or
        // cut-off download is fetched again on the next start.
        FileManager.WriteSqliteVersion(FilePathUtil.Combine(Application.persistentDataPath, "Sqlite_Version.txt"), LoadAsset.instance.ver);
        StartCoroutine(CopyDbFile());
    }

    /// <summary>
    /// 複製sqlite到持久性資料夾
    /// </summary>
    IEnumerator CopyDbFile() {
        string filePath = Application.persistentDataPath + "/stories_sqlite.db";
        string newPath = Application.streamingAssetsPath + "/stories_sqlite.db";
        // Only when no database exists in the persistent folder is the copy bundled with the build
        // read, through WWW, which unlike File can read streaming assets packed inside an Android
        // package.
        if (!File.Exists(filePath)){
            WWW loadDB = new WWW(newPath);
            yield return loadDB;
            // Once written, the file exists, so later starts skip this copy and open the
            // persistent file directly.
            File.WriteAllBytes(filePath, loadDB.bytes);
        }
        // Requires a SqliteHelper on the same GameObject; the one connection opened below serves
        // every Read method that follows.
        sh = GetComponent<SqliteHelper>();
        temp = GetComponent<Text>();
        sh.OpenDB(filePath);
        // Order matters: ReadStoryConfig walks storyContentList, so ReadStoryContent must run
        // first, and the language dictionary must be filled before CheckVersion and CheckResult
        // look up their panel texts.
        ReadStoryContent();
        ReadLocalLanguageText();
        ReadStoryConfig();
        ReadShopData();
        PushNotification();
        ReadCardCollection();
        ReadActivityData();
        InviteRewardData();
        ReadPriceLv();
        // All tables are read synchronously within this frame, so the connection can be closed
        // before any later coroutine or callback runs.
        sh.CloseDataBase();

        SWAccessManager.Instance.setCustomUserId(LANRENOCore.GetVID());
        Debug.LogError("----------Start");
        HelpShiftHelper.InitHelpShift("HELPSHIFT_API_KEY", "HELPSHIFT_DOMAIN", "HELPSHIFT_APP_ID");
        HelpShiftHelper.SetHelpShiftLanguage("zh_TW");
        Debug.LogError("----------End");

        TalkingDataGA.OnStart("TALKINGDATA_APP_ID", "TalkingData");
        // Runs only after the text dictionary is loaded, since both branches of CheckVersion and
        // CheckResult read panel texts from it.
        CheckVersion();
    }
    void CheckVersion() {
        Debug.LogError("qwww");
        // A matching build goes on to the server status check; a different build gets a panel
        // whose first button opens the store page and whose close button quits.
        if (IsDownGame()) {
            Debug.LogError("IsDownGame");
            CheckServer();
        } else {
            // The inner list holds one string per language, and languageKind picks the entry; a
            // missing key throws KeyNotFoundException.
            string textDown = LanguageManager.Instance.localLanguageDict["LC_UI_DownTips_gp"][LanguageManager.languageKind];
            InfoPanel.ShowPanelSub(textDown, 2, LanguageManager.Instance.localLanguageDict["LC_UI_Goto"][LanguageManager.languageKind], delegate ()
            {
                OpenGooglePlayStore();
            }, "ClosePanel", delegate ()
            {
                Application.Quit();
            });
        }
    }

    public static string PackageName {
        get { return GetPackageName(); }
    }
    private static string cachePackageName = null;
    public static string GetPackageName() {
        // The JNI lookup runs once per process; later calls return the cached string.
        if (cachePackageName == null) {
            cachePackageName = InternalGetPackageName();
        }
        return cachePackageName;
    }
    private static string InternalGetPackageName() {
        // Asks the current Android activity for its application id through JNI.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        return activity.Call<string>("getPackageName");
    }

    static public void OpenGooglePlayStore() {
        Debug.LogError("OpenGooglePlayStore");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // 在主線程中組出 Google Play 商店的網址並開啟
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // Runs on the Android UI thread, so errors are caught and logged here rather than
            // reaching Unity code.
            try
            {
                Debug.LogError("OpenGooglePlayStore - runOnUiThread ");
                AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
                String actionView = intentClass.GetStatic<string>("ACTION_VIEW");
                // The store details page address is built from the cached package name, so it
                // opens this app's own listing.
                string url = "https://play.google.com/store/apps/details?id=" + PackageName;
                AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", url);
                AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", actionView, uri);
                activity.Call("startActivity", intent);
            }
            catch (Exception e)
            {
                Debug.LogError("OpenGooglePlayStore : " + e);
            }
        }));
    }
    /// <summary> 連線server </summary>
    private void CheckServer() {
        JsonData requestData = new JsonData();
        // The request always sends uid "-1"; only the device id from GetGUDID tells callers apart.
        requestData["uid"] = "-1"; //user id
        Debug.LogError("hhhhhhhh : "+LANRENOCore.GetGUDID());
        requestData["udid"] = LANRENOCore.GetGUDID();
        requestData["cmd"] = "start";
        // WWWEX.WaitForResponse is given CheckResult as the callback for the server's reply text.
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, requestData.ToJson(), CheckResult));
    }
    void CheckResult(string text) {
        Debug.LogError("====CheckResult: " + text);
        JsonData result = JsonMapper.ToObject(text);
        string code = result["code"].ToString();
        // Code 1 on the first success shows the story window and starts the recheck loop; hasEnter
        // is static, so this happens once per run even when later rechecks also return 1.
        if (int.Parse(code) == 1&&!hasEnter) {
            GameObject.Find("TeachingCanvas").GetComponent<StoriesWindowCtr>().TweenShow();
            timeCounterRoutine = StartCoroutine(TimeCounter(30));
            hasEnter = true;
        }
        else if (int.Parse(code) != 1 && hasEnter) {

            if (timeCounterRoutine != null) {
                StopCoroutine(timeCounterRoutine);
                timeCounterRoutine = null;
            }

            string textDown = LanguageManager.Instance.localLanguageDict["LC_UI_Maintain"][LanguageManager.languageKind];

            InfoPanel.ShowPanelSub(textDown, 2, LanguageManager.Instance.localLanguageDict["LC_UI_Goto"][LanguageManager.languageKind], delegate ()
            {
                // The Goto button opens the fan page, and the close button quits the game.
                Application.OpenURL("https://fanpage.example/");
            }, "ClosePanel", delegate ()
            {
                Application.Quit();
            });
        }
        else if (int.Parse(code) != 1 && !hasEnter) {

            string textDown = LanguageManager.Instance.localLanguageDict["LC_UI_Maintain"][LanguageManager.languageKind];

            InfoPanel.ShowPanelSub(textDown, 2, LanguageManager.Instance.localLanguageDict["LC_UI_Goto"][LanguageManager.languageKind], delegate ()
            {
                Application.OpenURL("https://fanpage.example/");
            }, "ClosePanel", delegate ()
            {
                Application.Quit();
            });
        }
    }

    #region NEW IO
    /// <summary>
    /// 讀取StoryContent
    /// </summary>
    private void ReadStoryContent() {
        SqliteDataReader reader = sh.ReadFullTableData("Story_table");
        while (reader.Read()) {
            // These columns are read with GetByte, so ids and totals are byte values; the story id
            // is turned into a string such as "3" so ReadStoryConfig can match it against Config's
            // text column.
            StoryContent content = new StoryContent(reader.GetByte(reader.GetOrdinal("INT_ID")),
                reader.GetByte(reader.GetOrdinal("INT_StoryID")).ToString(),
                reader.GetString(reader.GetOrdinal("STR_Image")),
                reader.GetString(reader.GetOrdinal("STR_TitleKey")),
                reader.GetString(reader.GetOrdinal("STR_IntroduceKey")),
                reader.GetByte(reader.GetOrdinal("INT_ChTotal")),
                reader.GetByte(reader.GetOrdinal("INT_CardTotal")),
                reader.GetString(reader.GetOrdinal("STR_Card_Image"))
                );
            StoryContentManager.Instance.storyContentList.Add(content);
        }


    }

    /// <summary>
    /// 讀取本機文字資料
    /// </summary>
    private void ReadLocalLanguageText() {
        SqliteDataReader reader = sh.ReadFullTableData("Text_localizations");
        while (reader.Read()) {
            // Each key gets a fresh list with zhTW at index 0 and zhCN at index 1; a duplicate key
            // replaces the earlier row's list.
            LanguageManager.Instance.localLanguageDict[reader.GetString(reader.GetOrdinal("STR_Key"))] = new List<string>();
            LanguageManager.Instance.localLanguageDict[reader.GetString(reader.GetOrdinal("STR_Key"))].Add(reader.GetString(reader.GetOrdinal("STR_zhTW")));
            LanguageManager.Instance.localLanguageDict[reader.GetString(reader.GetOrdinal("STR_Key"))].Add(reader.GetString(reader.GetOrdinal("STR_zhCN")));
        }
    }
    /// <summary>
    /// 讀取我是商店區塊 IAP_recharge
    /// ShopItemNumber,INT_Price,INT_Diamond,MoreDiamond
    /// </summary>
    private void ReadShopData() {
        SqliteDataReader reader = sh.ReadFullTableData("IAP_recharge");
        int i = 0;
        while (reader.Read()) {
            // The row at i == 0 produces no item; only rows from the second on become ShopItem or
            // ActivityItem objects.
            if (i == 0) {
                reader.GetString(0);
                reader.GetString(1);
                reader.GetString(2);
                reader.GetString(3);
                reader.GetString(4);
                reader.GetString(5);
                reader.GetString(6);
                reader.GetString(7);
                reader.GetString(8);
                reader.GetString(9);
                reader.GetString(10);
                reader.GetString(11);
                reader.GetString(12);
                reader.GetString(13);
            }
            else {
                string rowId = reader.GetString(0);
                int rowType = int.Parse(reader.GetString(3));
                // Column 3 decides the row's kind: "1" builds a shop item, "2" builds an activity
                // item that keeps the row id from column 0, and any other value is dropped.
                if (rowType == 1) {
                    ShopItem shopItem = new ShopItem(int.Parse(reader.GetString(1)), int.Parse(reader.GetString(2)), reader.GetString(4), reader.GetString(5), int.Parse(reader.GetString(6)), int.Parse(reader.GetString(7)), reader.GetString(8), reader.GetString(9), int.Parse(reader.GetString(10)), reader.GetString(11), reader.GetString(12), int.Parse(reader.GetString(13)));
                    ShopDataManager.Instance.shopItemList.Add(shopItem);
                }
                else if (rowType == 2) {
                    ActivityItem activityItem = new ActivityItem(rowId, int.Parse(reader.GetString(1)), int.Parse(reader.GetString(2)), reader.GetString(4), reader.GetString(5), int.Parse(reader.GetString(6)), int.Parse(reader.GetString(7)), reader.GetString(9), int.Parse(reader.GetString(13)));
                    reader.GetString(8);
                    reader.GetString(10);
                    reader.GetString(11);
                    reader.GetString(12);
                    ShopDataManager.Instance.activityItemList.Add(activityItem);
                }
            }
            i++;
        }
    }
    /// <summary>
    /// 讀取收藏區塊 Card_collection
    /// </summary>
    private void ReadCardCollection() {

        SqliteDataReader reader = sh.ReadFullTableData("Card_collection");
        int i = 0;
        while (reader.Read()) {
            // As in the other tables, the first row is passed over and cards start from the second
            // row; columns 3 and 4 must hold whole numbers or int.Parse throws.
            if (i == 0) {
                reader.GetString(1);
                reader.GetString(2);
                reader.GetString(3);
                reader.GetString(4);
                reader.GetString(5);
                reader.GetString(6);
                reader.GetString(7);
            }
            else {
                CardData cardData = new CardData(reader.GetString(1),
                    reader.GetString(2),
                    int.Parse(reader.GetString(3)),
                    int.Parse(reader.GetString(4)),
                    reader.GetString(5),
                    reader.GetString(6),
                    reader.GetString(7));
                CollectionDataManager.Instance.CardDataList.Add(cardData);
            }
            i++;
        }
    }
    /// <summary>
    /// 讀取(好友邀請)區塊
    /// </summary>
    private void InviteRewardData() {
        SqliteDataReader reader = sh.ReadFullTableData("Invitation");
        int i = 0;
        while (reader.Read()) {
            // Rows after the first give two whole numbers from columns 1 and 2 for each InviteData
            // entry.
            if (i == 0) {
                reader.GetString(1);
                reader.GetString(2);
            }
            else {

                InviteData invitation = new InviteData(int.Parse(reader.GetString(1)), int.Parse(reader.GetString(2)));
                InviteDataManager.Instance.InviteDataList.Add(invitation);
            }
            i++;
        }
    }

    /// <summary>
    /// 讀取活動卡包資訊
    /// </summary>
    private void ReadActivityData() {

        SqliteDataReader reader = sh.ReadFullTableData("IPA_30Dcard");
        int i = 0;
        while (reader.Read()) {
            // The first row is skipped; later rows must hold whole numbers in columns 1 to 3.
            if (i == 0) {
                reader.GetString(0);
                reader.GetString(1);
                reader.GetString(2);
                reader.GetString(3);
            }
            else {
                ActivityData activityData = new ActivityData(reader.GetString(0),
                    int.Parse(reader.GetString(1)),
                    int.Parse(reader.GetString(2)),
                    int.Parse(reader.GetString(3)));

                ActivityManager.Instance.ActivityDataList.Add(activityData);
            }
            i++;
        }
    }

    /// <summary>
    /// 讀取故事本區塊
    ///  -Story2課程類別,Item課程編號,Chapter章節,ChapterCost章節花費
    /// </summary>
    private void ReadStoryConfig() {
        SqliteDataReader reader = sh.ReadFullTableData("Config");
        int i = 0;
        while (reader.Read()) {
            if (i == 0) {
                reader.GetString(1);
                reader.GetString(2);
                reader.GetString(3);
                reader.GetString(4);
            }
            else {
                // Each later row becomes a TempClass whose StoryID, Chapter and ChapterCost the
                // loop below reads; column 3 is not passed on.
                TempClass tempClass = new TempClass(reader.GetString(1),
                    int.Parse(reader.GetString(2)),
                    int.Parse(reader.GetString(4)));
                ProgressDataManager.Instance.TempClassList.Add(tempClass);
            }
            i++;
        }
        // For each story one ProgressData is built and filled from every matching config row, so
        // three stories and forty config rows mean 120 comparisons.
        for (int j = 0; j < StoryContentManager.Instance.storyContentList.Count; j++) {
            ProgressData progressData = new ProgressData(StoryContentManager.Instance.storyContentList[j].StoryId);
            for (int k = 0; k < ProgressDataManager.Instance.TempClassList.Count; k++) {
                if (ProgressDataManager.Instance.TempClassList[k].StoryID.Equals(StoryContentManager.Instance.storyContentList[j].StoryId)) {
                    // A config row with story id "3" and chapter 2 sets chapterCost[2] for story
                    // "3"; a later row with the same chapter overwrites it.
                    progressData.chapterCost[ProgressDataManager.Instance.TempClassList[k].Chapter] = ProgressDataManager.Instance.TempClassList[k].ChapterCost;
                }
            }
            ProgressDataManager.Instance.ProgressDataList.Add(progressData);
        }
    }

    /// <summary>
    /// 讀取Push推播
    /// </summary>
    private void PushNotification() {

        SqliteDataReader reader = sh.ReadFullTableData("Push");
        int i = 0;
        while (reader.Read()) {
            // The first row is skipped; columns 0 to 4 of later rows must be whole numbers for
            // PushItem.
            if (i == 0) {
                reader.GetString(0);
                reader.GetString(1);
                reader.GetString(2);
                reader.GetString(3);
                reader.GetString(4);
                reader.GetString(5);
            }
            else {
                PushItem pushItem = new PushItem(int.Parse(reader.GetString(0)),
                    int.Parse(reader.GetString(1)),
                    int.Parse(reader.GetString(2)),
                    int.Parse(reader.GetString(3)),
                    int.Parse(reader.GetString(4)),
                    reader.GetString(5));

                NotificationMessage.Instance.PushList.Add(pushItem);
            }
            i++;
        }
    }
    /// <summary>
    /// 讀取價錢
    /// </summary>
    private void ReadPriceLv() {
        // Every row is used here, with none skipped.
        SqliteDataReader reader = sh.ReadFullTableData("price");
        while (reader.Read()) {
            PriceLevelClass priceLevel = new PriceLevelClass(reader.GetByte(reader.GetOrdinal("INT_Level")),
                (reader.GetInt32(reader.GetOrdinal("INT_USD")) / 100f));
            PriceLvManager.Instance.PriceLevelList.Add(priceLevel);
        }
    }
    #endregion

    // 判斷 Server 版本與現有版本差異
    #region GameVersion
    /// <summary> 判斷Server 版本和現行版相同 </summary>
    private bool IsDownGame() {
        Debug.LogError("///isdowngame");

        // The Game_Version text resource shipped in the build must hold a plain whole number, or
        // int.Parse throws.
        string localVersionText = Resources.Load("Game_Version").ToString();
        int localVersion = int.Parse(localVersionText);
        Debug.LogError("LocalGame" + localVersion);
        Debug.LogError("Sever:" + serverGameVersion);
        // Only an exact match passes; a server version that is higher or lower both lead to the
        // store prompt.
        if (serverGameVersion == localVersion) {
            Debug.LogError("True");
            return true;
        }
        else{
            Debug.LogError("false");
            return false;
        }
    }
    private void GetGameVersion(string ver) {
        Debug.LogError("?????:" + ver);
        // The server game version is stored for IsDownGame before the database version is
        // requested, since CheckVersion runs only at the end of that chain.
        serverGameVersion = int.Parse(ver);
        LoadAsset.instance.LoadSqliteVersion(CompareSqliteVersion);
    }
    
    #region TimeCounter - 

    /// <summary>
    /// 每隔 intervalSeconds 秒重新連線檢查 server
    /// </summary>
    /// <param name="intervalSeconds"></param>
    /// <returns></returns>
    private IEnumerator TimeCounter(long intervalSeconds)
    {
        // With intervalSeconds 30, the loop waits thirty one-second steps, calls CheckServer,
        // resets to 30 and repeats until CheckResult stops it.
        long secondsLeft = intervalSeconds;

        while (true)
        {
            while (secondsLeft > 0)
            {
                // WaitForSeconds follows Time.timeScale, so a slowed or paused time scale
                // stretches or halts the countdown.
                yield return new WaitForSeconds(1);
                secondsLeft--;
            }
            if (secondsLeft <= 0)
            {
                secondsLeft = intervalSeconds;
                // CheckResult handles each reply; while the server keeps returning 1, hasEnter
                // stays true and nothing else happens.
                CheckServer();
            }
        }
    }
    #endregion
    #endregion
}
