/*
 * Holds version values: the lowest image-set version required, the game version string and a
 * bundle version code.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
    /// 这里记录当前游戏最低需求的图片集版本，当我们使用LC修改图片集的时候同步更新这里
    /// 当我们需要LC必须使用新的图片集的时候，也需要变更这里
    public static readonly string version = "1.0";
}


public class MainValue {
    public static string Version = "1.1";
    public const int BundelVersionCode = 17;
}
