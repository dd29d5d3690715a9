/*
 * Drives the game's first scene against a stub server and checks startup end to end: the stored
 * database version and copied database, the managers filled from it, the repeating start check,
 * and the prompts shown when the server disagrees. Each test starts its server, loads the first
 * scene, then pumps EngineLoop until a condition holds or a time limit runs out, so every assert
 * depends on the loop having run long enough. Launch and StartWithPrompt bundle the relaunch and
 * prompt-finding steps that several tests share. Text and Lc read a panel's text and the localized
 * string it should equal.
 */
using System.IO;
using System.Linq;
using Manager;
using StandIn.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartupTests : GameFixture
{
    [Fact]
    public void StartupReadsVersionsCopiesTheDatabaseFillsTheManagersAndChecksTheServer()
    {
        StartServer();
        // hasEnter is static and may still be true from an earlier start, which would make every
        // later wait on it pass at once.
        SqliteDataManager.hasEnter = false;
        StartProgram.LoadFirstScene();

        // Waits up to 5 seconds for a request ending in " start". The extra second lets its reply
        // be handled before anything is checked.
        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith(" start")), 5));
        EngineLoop.Run(1);

        Assert.True(File.Exists(Path.Combine(DataDir, "stories_sqlite.db")));
        Assert.Equal("1", File.ReadAllText(Path.Combine(DataDir, "Sqlite_Version.txt")).Trim());
        // Each manager must already be filled when hasEnter turns true. The counts pin the rows
        // expected in the served database.
        Assert.Equal(3, StoryContentManager.Instance.storyContentList.Count);
        Assert.Equal(8, ShopDataManager.Instance.shopItemList.Count);
        Assert.Single(ShopDataManager.Instance.activityItemList);
        Assert.Equal(5, InviteDataManager.Instance.InviteDataList.Count);
        Assert.Contains("LC_UI_Relink", LanguageManager.Instance.localLanguageDict.Keys);
        Assert.True(SqliteDataManager.hasEnter);

        // The start check repeats: after 30 more seconds of loop time there must be more " start"
        // requests than counted here.
        int checks = Server.Requests().Count(r => r.EndsWith(" start"));
        EngineLoop.Run(30);
        Assert.True(Server.Requests().Count(r => r.EndsWith(" start")) > checks);
    }

    // A start of the game against the server at url (the app closed before, its data folder kept).
    static bool Launch(string url)
    {
        // Set before Relaunch so that the new start points at url. The result is whether hasEnter
        // turned true within 3 seconds.
        System.Environment.SetEnvironmentVariable("STUB_SERVER_URL", url);
        Relaunch();
        StartProgram.LoadFirstScene();
        return EngineLoop.RunUntil(() => SqliteDataManager.hasEnter, 3);
    }

    [Fact]
    public void TheDatabaseVersionIsKeptOnlyWithItsDatabaseAndFollowsTheServerEitherWay()
    {
        string version = Path.Combine(DataDir, "Sqlite_Version.txt");
        // An asset server without its version file and database.
        StubServer bare = StubServer.Start(0, Directory.CreateDirectory(Path.Combine(DataDir, "bare")).FullName);
        bare.GameVersionOverride = "1";
        // With the game version matched, the missing assets alone keep hasEnter false, and no
        // version file is written.
        Assert.False(Launch(bare.Url));
        Assert.False(File.Exists(version));

        StartServer();
        Assert.True(Launch(Server.Url));
        Assert.Equal("1", File.ReadAllText(version));
        // Version 2 whose download fails, then arrives; then a rollback to 1.
        bare.SqliteVersionOverride = "2";
        // A failed download of version 2 leaves the stored version at 1, so the version file never
        // runs ahead of the database it describes.
        Assert.False(Launch(bare.Url));
        Assert.Equal("1", File.ReadAllText(version));
        Server.SqliteVersionOverride = "2";
        Assert.True(Launch(Server.Url));
        Assert.Equal("2", File.ReadAllText(version));
        // With the override cleared the server reports 1 again, and the stored version follows it
        // down as well as up.
        Server.SqliteVersionOverride = null;
        Assert.True(Launch(Server.Url));
        Assert.Equal("1", File.ReadAllText(version));
        // Three launches reach Server, but only two of its requests name the database file.
        Assert.Equal(2, Server.Requests().Count(r => r.Contains("stories_sqlite.db")));
        bare.Stop();
    }

    [Fact]
    public void AStartCheckWithoutAnAnswerOffersRelinkWhichSendsItAgain()
    {
        // Registers the prefab that the slow-network notice is instantiated from.
        Resources.Prefabs["InfoPanel"] = SettingsUiTests.InfoPanelPrefab();
        int port = StartServer().Port;
        StartProgram.LoadFirstScene();
        // The server goes away once the versions are in, before the start check.
        Assert.True(EngineLoop.RunUntil(() => File.Exists(Path.Combine(DataDir, "Sqlite_Version.txt")), 5));
        // Stopping the server once the version file exists leaves the start check unanswered.
        // After 6 seconds the notice must be up.
        Server.Stop();
        EngineLoop.Run(6);
        InfoPanel notice = GameObject.Find("InfoContainer").GetComponentInChildren<InfoPanel>();
        Assert.Equal(Lc("LC_UI_Slow_network"), Text(notice, "Content"));
        // Restarted on the same port and asset folder so that the retry sent by Confirm reaches a
        // server again.
        Server = StubServer.Start(port, Path.Combine(Root, "StreamingAssets"));
        notice.transform.Find("BtnTypeOne/Confirm").GetComponent<Button>().onClick.Invoke();
        Assert.True(EngineLoop.RunUntil(() => SqliteDataManager.hasEnter, 5));
    }

    // The two-button prompt (InfoPanelSub) that startup puts under "ClosePanel".
    InfoPanel StartWithPrompt()
    {
        Resources.Prefabs["InfoPanelSub"] = SettingsUiTests.InfoPanelPrefab();
        SqliteDataManager.hasEnter = false;
        StartProgram.LoadFirstScene();
        // Waits until a panel exists under ClosePanel, then runs one more second so its texts are
        // set before it is returned.
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ClosePanel").GetComponentInChildren<InfoPanel>() != null, 5));
        EngineLoop.Run(1);
        return GameObject.Find("ClosePanel").GetComponentInChildren<InfoPanel>();
    }

    static string Text(InfoPanel panel, string path) { return panel.transform.Find(path).GetComponent<Text>().text; }

    static string Lc(string key) { return LanguageManager.Instance.localLanguageDict[key][LanguageManager.languageKind]; }

    [Fact]
    public void AnotherGameVersionOnTheServerPromptsTheUpdateWhichOpensTheStoreOrQuits()
    {
        // The server reports game version 2, which differs from the installed one, so the update
        // prompt appears.
        StartServer().GameVersionOverride = "2";
        InfoPanel prompt = StartWithPrompt();

        Assert.Equal(Lc("LC_UI_DownTips_gp"), Text(prompt, "Content"));
        prompt.transform.Find("BtnTypeTwo/Confirm").GetComponent<Button>().onClick.Invoke();
        // Confirm shows up as a startActivity call in the Android call log, and Back then requests
        // a quit.
        Assert.Contains(AndroidJavaObject.CallLog, c => c.method == "startActivity");
        prompt.transform.Find("BtnTypeTwo/Back").GetComponent<Button>().onClick.Invoke();
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void AStartCheckOtherThanOnePromptsMaintenanceAndOpensTheFanPage()
    {
        StartServer().Maintenance = true;
        InfoPanel prompt = StartWithPrompt();

        Assert.Equal(Lc("LC_UI_Maintain"), Text(prompt, "Content"));
        // While the maintenance prompt is up, startup does not finish.
        Assert.False(SqliteDataManager.hasEnter);
        prompt.transform.Find("BtnTypeTwo/Confirm").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("https://fanpage.example/", Application.OpenedURLs);
    }
}
