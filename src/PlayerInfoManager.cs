/*
 * Shared static state for login-type flags, display nickname and avatar texture.
 */
using UnityEngine;

public class PlayerInfoManager
{

    public static bool isFacebookLogin = false;
    public static bool isWechatLogin;
    public static bool isDefaultLogin;
    public static string NickName;
    public static Texture2D PlayerImage;
}
