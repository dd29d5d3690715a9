using System.IO;
using System.Linq;
using Manager;
using UnityEngine;
using Xunit;

public class StartupTests : GameFixture
{
    [Fact]
    public void StartupReadsVersionsCopiesTheDatabaseFillsTheManagersAndChecksTheServer()
    {
        StartServer();
        SqliteDataManager.hasEnter = false;
        StartProgram.LoadFirstScene();

        Assert.True(EngineLoop.RunUntil(() => Server.Requests().Any(r => r.EndsWith(" start")), 5));
        EngineLoop.Run(1);

        Assert.True(File.Exists(Path.Combine(DataDir, "stories_sqlite.db")));
        Assert.Equal("1", File.ReadAllText(Path.Combine(DataDir, "Sqlite_Version.txt")).Trim());
        Assert.Equal(3, StoryContentManager.Instance.storyContentList.Count);
        Assert.Equal(8, ShopDataManager.Instance.shopItemList.Count);
        Assert.Single(ShopDataManager.Instance.activityItemList);
        Assert.Equal(5, InviteDataManager.Instance.InviteDataList.Count);
        Assert.Contains("LC_UI_Relink", LanguageManager.Instance.localLanguageDict.Keys);
        Assert.True(SqliteDataManager.hasEnter);

        int checks = Server.Requests().Count(r => r.EndsWith(" start"));
        EngineLoop.Run(30);
        Assert.True(Server.Requests().Count(r => r.EndsWith(" start")) > checks);
    }
}
