using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 8, 9, 15 and 28: the home carousel, the story popup and chapter progress, the end of a chapter, the first-story screens.
public class StoryProgressTests : GameFixture
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    // The first scene against the server stand-in, until the database's tables are in their managers and the main canvas shows.
    void LoadHome()
    {
        StartServer();
        SqliteDataManager.hasEnter = false;
        LevelInfo.storyInfo.Clear();
        ChapterEventNew.StoryDataList.Clear();
        ChapterEventNew.StoryNameIndexDict.Clear();
        StartProgram.LoadFirstScene();
        Assert.True(EngineLoop.RunUntil(() => SqliteDataManager.hasEnter && Get<ScrollRect>(MainScripts.Instance, "scrollRect") != null, 8));
        StartProgram.Go("Root1/MainCanvas/ProgressItem", typeof(ChapterEventNew));
    }

    // The "StoryBaseItem" prefab: a card with its animators, buttons, texts, progress ring and counter.
    static GameObject CardPrefab()
    {
        GameObject holder = new GameObject("prefabs");
        holder.SetActive(false);
        GameObject card = Make<CanvasGroup>("StoryBaseItem", holder).gameObject;
        StoryItem item = card.AddComponent<StoryItem>();
        StoryItemPanel panel = card.AddComponent<StoryItemPanel>();
        StoryProgress ring = card.AddComponent<StoryProgress>();
        NumberChanged counter = card.AddComponent<NumberChanged>();
        Set(item, "storyItemAnimator", card.AddComponent<Animator>());
        Set(item, "processButton", Make<Transform>("Process", card).gameObject);
        foreach (string n in new[] { "Title", "Info", "Start", "End" })
        {
            Text text = Make<Text>(n, card);
            UIText ut = text.gameObject.AddComponent<UIText>();
            if (n == "Start" || n == "End")
            {
                Button b = text.gameObject.AddComponent<Button>();
                Set(item, n.ToLower() + "Button", b);
                Set(panel, n.ToLower() + "Btn", b);
                Set(panel, n.ToLower() + "BtnUT", ut);
            }
            else
            {
                Set(panel, "story" + n, text);
                Set(panel, "story" + n + "UT", ut);
            }
        }
        Set(panel, "storyBg", Make<Image>("Bg", card));
        Set(panel, "bgBtn", Make<Button>("Bg", card));
        ring.circle = Make<Image>("Circle", card);
        ring.handle = Make<Image>("Handle", card);
        ring.handleFix = Make<Image>("HandleFix", card);
        Set(ring, "pos", Make<Transform>("Pos", card).gameObject);
        Set(counter, "label", Make<Text>("Label", card));
        Set(counter, "totalNum", Make<Text>("Total", card));
        Resources.Prefabs["StoryBaseItem"] = card;
        return card;
    }

    [Fact]
    public void HomeCarouselBuildsACardPerStoryPagesOnDragAndPlaysTheProgress()
    {
        LoadHome();
        CardPrefab();
        LevelInfo.storyInfo["101"] = new LevelInfo(2, true, false);
        LevelInfo.storyInfo["102"] = new LevelInfo(3, true, false);
        LevelInfo.storyInfo["103"] = new LevelInfo(1, false, false);
        PlayerPrefs.SetInt("101OnReading", 1);
        PlayerPrefs.SetInt("102OnReading", 1);
        PlayerPrefs.SetInt("103ShowTypeOne", 1);

        const string carousel = "Root1/MainCanvas/MainScreen/StoryScrollRect/";
        StartProgram.Go(carousel + "storyContentParent").name = "StoryContent";
        RectTransform bottom = StartProgram.Go(carousel + "bottomBg", typeof(BottomBgController)).GetComponent<RectTransform>();

        MainScripts.Instance.InitMainPanel();
        EngineLoop.Run(2);

        StoryItem[] cards = Object.FindObjectsOfType<StoryItem>();
        Assert.Equal(new[] { "101", "102", "103" }, cards.Select(c => c.name).OrderBy(n => n));
        StoryItem first = cards.First(c => c.name == "101");
        Assert.Equal("咖啡店的約定", first.transform.Find("Title").GetComponent<Text>().text);
        Assert.Equal("2", first.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal("3", first.transform.Find("Total").GetComponent<Text>().text);
        Assert.Equal(0.5f, first.GetComponent<StoryProgress>().circle.fillAmount, 3);
        Assert.True(first.transform.Find("Process").gameObject.activeSelf);
        Assert.Equal(-3 * 1016 - 50, bottom.anchoredPosition.y, 1);

        // A drag upwards pages to the next story, whose ring and counter play on arrival.
        ScrollRect scroll = MainScripts.Instance.GetComponent<ScrollRect>();
        StoryItem second = cards.First(c => c.name == "102");
        Assert.Equal("", second.transform.Find("Label").GetComponent<Text>().text);
        MainScripts.Instance.OnBeginDrag(null);
        scroll.verticalNormalizedPosition = 0.4f;
        MainScripts.Instance.OnEndDrag(null);
        EngineLoop.Run(2);
        Assert.Equal(1, MainScripts.Instance.CurPageIndex);
        Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);
        Assert.Equal("3", second.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal(0.6f, second.GetComponent<StoryProgress>().circle.fillAmount, 3);
    }
}
