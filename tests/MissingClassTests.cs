/*
 * Checks three small game components with no scene around them: the shop manager's level lookup by
 * store id, the story save helper that deletes one story's auto-save or the whole save folder, and
 * Utage setting sheets parsed from hand-built StringGrids. Each test builds its own objects on the
 * GameFixture base and asserts only on the state they end up in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Utage;
using Xunit;

public class MissingClassTests : GameFixture
{
    [Fact]
    public void ShopLevelLookupsFindThePackByStoreId()
    {
        GameObject text = new GameObject("Text");
        // The component goes on an object parented under one named LandStManager, and the test
        // then expects ShopDataManager.Instance to be this very component.
        text.transform.SetParent(new GameObject("LandStManager").transform, false);
        ShopDataManager shop = text.AddComponent<ShopDataManager>();
        shop.shopItemList.Add(new ShopItem(2, 1, "d10", "LC_D", 10, 0, "", "diamond010", 0, "", "0", 0));
        shop.shopItemList.Add(new ShopItem(5, 2, "c10", "LC_C", 0, 10, "", "coffee010", 1, "LC_F", "0", 0));
        shop.activityItemList.Add(new ActivityItem("IAP_9", 6, 1, "m", "LC_M", 200, 0, "package010", 0));

        Assert.Same(shop, ShopDataManager.Instance);
        // coffee010 is in the normal list with 5 as its first constructor argument. package010 is
        // only in the activity list, so the normal lookup is expected to give 0 rather than 6.
        Assert.Equal(5, ShopDataManager.Instance.GetLVbyIdNormal("coffee010"));
        Assert.Equal(6, ShopDataManager.Instance.GetLvByIdActivity("package010"));
        Assert.Equal(0, ShopDataManager.Instance.GetLVbyIdNormal("package010"));
    }

    [Fact]
    public void StorySaveProgressClearsOneStorysAutoSaveOrEverySave()
    {
        AdvEngine engine = Make<AdvEngine>("AdvEngine");
        AdvSaveManager saves = engine.GetComponent<AdvSaveManager>();
        // Each story gets an auto-save and slot 0, which makes four .save files. DirectoryName
        // picks the story's subfolder under DataDir/Save.
        foreach (string story in new[] { "101", "102" })
        {
            saves.DirectoryName = story;
            saves.SaveAutoSave();
            saves.Save(0);
        }
        string root = Path.Combine(DataDir, "Save");

        SingleTon<StorySaveProgress>.GetInstance().DeleSaveAuto("101");
        Assert.False(File.Exists(Path.Combine(root, "101", "Auto.save")));
        Assert.True(File.Exists(Path.Combine(root, "102", "Auto.save")));
        // Four files minus story 101's auto-save leaves three, so exactly that one file was
        // removed.
        Assert.Equal(3, Directory.GetFiles(root, "*.save", SearchOption.AllDirectories).Length);

        SingleTon<StorySaveProgress>.GetInstance().DeleSaveAll();
        Assert.False(Directory.Exists(root));
    }

    [Fact]
    public void UtageSettingsKeepEveryRowOfTheirSheets()
    {
        AdvSettingDataManager settings = new AdvSettingDataManager();
        StringGrid decorate = new StringGrid("Decorate", "DecorateName", "Type", "FileName", "CharacterName", "Pattern");
        decorate.AddRow("Frame", "Decorate", "frame1", "Hero", "1");
        // The blank name columns carry on the row above, so both file names are expected under the
        // single Frame entry.
        decorate.AddRow("", "", "frame2", "", "");      // a second graphic of the same decoration
        settings.DecorateSetting.ParseGrid(decorate);
        StringGrid tweens = new StringGrid("RoleTween", "TweenName", "CharacterName", "Arg1", "Arg2", "Arg3", "Arg6");
        tweens.AddRow("Shake", "Hero", "10", "0", "0.5", "Linear");
        settings.RoleTweenSetting.ParseGrid(tweens);
        StringGrid lips = new StringGrid("LipSynch", "Label", "ScaleVoiceVolume");
        // The label has a leading asterisk, yet the entry is read back below under plain Hero.
        lips.AddRow("*Hero", "1.5");
        settings.LipSynchSetting.ParseGrid(lips);

        Assert.Equal(new[] { "frame1", "frame2" }, settings.DecorateSetting.List.Single().Graphic.InfoList.Select(g => g.FileName));
        AdvRoleTweenSettingData shake = settings.RoleTweenSetting.GetRoleTweendata("Shake");
        Assert.Equal(new[] { "10", "0", "0.5", "Linear" }, new[] { shake.Arg1, shake.Arg2, shake.Arg3, shake.Arg6 });
        Assert.Equal(1.5f, settings.LipSynchSetting.Dictionary["Hero"].ScaleVoiceVolume);
    }
}
