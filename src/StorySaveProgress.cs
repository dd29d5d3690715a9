using UnityEngine;
using System.IO;

/// <summary>
/// Clears the Utage saves from the home screen, where no AdvEngine is loaded. Each story's engine
/// keeps its saves in Save/[story name]/ under persistentDataPath, the automatic one in Auto.save.
/// </summary>
public class StorySaveProgress : SingleTon<StorySaveProgress>
{
    public const string SaveRoot = "Save";
    public const string AutoSaveFile = "Auto.save";

    public static string SaveDir(string storyName)
    {
        return Application.persistentDataPath + "/" + SaveRoot + "/" + storyName;
    }

    public void DeleSaveAuto(string storyName)
    {
        string path = SaveDir(storyName) + "/" + AutoSaveFile;
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public void DeleSaveAll()
    {
        string dir = Application.persistentDataPath + "/" + SaveRoot;
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
    }
}
