/*
 * Feeds one login JSON to LevelInfo.Level and ParameInfo.CreatParameDic and checks what each one
 * fills: the static storyInfo chapter table and PlayerPrefs flags, then ProgressManager's
 * per-story variables and diamond choices.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class PlayerDataTests : GameFixture
{
    /// <summary>
    /// The var value is itself a JSON string nested in the document, so it needs a second parse to
    /// yield love and name. story_02 has no lv record, only a diamond list.
    /// </summary>
    const string LvData = @"{""lv"":{""story_01"":{""id"":3,""unlock"":true,""com"":false}},
        ""expd"":{""story_01"":{""var"":""{\""love\"":\""5\"",\""name\"":\""Ann\""}"",""diamond_consume"":[""12"",""15""]},
            ""story_02"":{""diamond_consume"":[""20""]}}}";

    [Fact]
    public void LoginLvDataFillsChaptersAndStoryVariables()
    {
        StoryContentManager stories = Make<StoryContentManager>("Managers");
        stories.storyContentList.Add(new StoryContent(1, "story_01", "p1", "k1", "k2", 10, 3, "img1"));
        stories.storyContentList.Add(new StoryContent(2, "story_02", "p2", "k3", "k4", 8, 2, "img2"));
        // storyInfo is static, so it is emptied first to keep entries from earlier tests out.
        LevelInfo.storyInfo.Clear();

        JsonData lvData = JsonMapper.ToObject(LvData);
        new LevelInfo().Level(lvData);
        new ParameInfo().CreatParameDic(lvData);

        Assert.Equal(3, LevelInfo.storyInfo["story_01"].Id);
        Assert.True(LevelInfo.storyInfo["story_01"].IsLock);
        Assert.Equal(1, PlayerPrefs.GetInt("story_01OnReading"));
        // story_02 has no lv record, yet it is expected with Id 1 and with its ShowTypeOne flag
        // set.
        Assert.Equal(1, LevelInfo.storyInfo["story_02"].Id);
        Assert.Equal(1, PlayerPrefs.GetInt("story_02ShowTypeOne"));
        Assert.Equal("5", ProgressManager.parameArray["story_01"]["love"]);
        Assert.Equal("Ann", ProgressManager.parameArray["story_01"]["name"]);
        Assert.Equal(new List<string> { "12", "15" }, ProgressManager.selectionId["story_01"]);
        Assert.Equal(new List<string> { "20" }, ProgressManager.selectionId["story_02"]);
    }
}
