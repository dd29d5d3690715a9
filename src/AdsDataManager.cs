using UnityEngine;

/// <summary>
/// Shared ad state; leftTimes is set from the server reply after each watched video.
/// </summary>
public class AdsDataManager
{
    /// <summary>
    /// 当天可观看广告次数
    /// </summary>
    public static int leftTimes = 0;

    /// <summary>
    /// 当其玩一次广告临时加的钻石数
    /// </summary>
    public static int tempAddDiamonds;
}
