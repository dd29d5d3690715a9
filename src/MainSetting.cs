/*
 * Holds bgm, sound and notice flags, each defaulting to 1.
 */
using UnityEngine;

public class MainSetting : SingleTon<MainSetting>
{
    public int bgm = 1;
    public int sound = 1;
    public int notice = 1;
}
