/*
 * Drives Facebook sign-in through the Facebook Unity SDK. InitFB initializes the SDK if needed and
 * then requests read permissions, and callback either hands off to account binding or completes a
 * game login. On a full login it records the login type in PlayerPrefs, fetches the name and a
 * 128-pixel avatar through two Graph API calls, and pushes the results to the UI through the
 * RefreshPlayerInfo delegates. The avatar is cached as a PNG under
 * persistentDataPath/facebookCache, which FBLogOut deletes. needToBind must be set before InitFB,
 * because callback reads it to choose the path.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using System.IO;
using DalneRio;

public class FacebookLogin
{
    /// <summary>
    /// When true, a successful login binds the Facebook account to the current game account instead
    /// of starting a new game login.
    /// </summary>
    public static bool needToBind;

    public static string userId;

    public static string nameUrl = "/me?fields=first_name,last_name";

    public static string headUrl = "/me/picture?type=square&height=128&width=128";
    public static string FaceBookCachePath { get { return Application.persistentDataPath + "/facebookCache/";} }
    /// <summary>
    /// Creates the avatar cache folder if it is absent; it always returns true.
    /// </summary>
    public static bool Init()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/facebookCache/"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/facebookCache/");
        }
        return true;
    }

    public static void InitFB()
    {
        Init();
        // FB.Init takes FBLogin as its completion callback, so login starts only after the SDK is
        // ready; an SDK that is already initialized logs in at once.
        if (!FB.IsInitialized)
        {
            FB.Init(FBLogin);
        }
        else
        {
            FB.ActivateApp();
            FBLogin();
        }
    }

    public static void FBLogin()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");

        permissions.Add("email");
        FB.LogInWithReadPermissions(permissions, callback);
    }

    public static void callback(IResult result)
    {
        // Failed or cancelled logins fall through silently, leaving PlayerPrefs and needToBind
        // unchanged.
        if (result.Error == null && FB.IsLoggedIn)
        {
            userId = AccessToken.CurrentAccessToken.UserId;
            PlayerPrefs.SetString("FacebookUserId", userId);
            SWRestApiHelper.LogFacebookId(userId);
          
            if (needToBind)
            {
                GameStartData.Instance.CheckAccountBindFB();
            }
            else
            {
                getUserInfo();
                // Exactly one of the three login-type flags is set to 1;
                // PlayerInfoPanel.RefreshPanelUI checks them in the order Facebook, WeChat,
                // default to choose its layout.
                PlayerPrefs.SetInt("FacebookLogin", 1);
                PlayerPrefs.SetInt("WechatLogin", 0);
                PlayerPrefs.SetInt("DefaultLogin", 0);
                RefreshPlayerInfo.HidePanel();
                GameStartData.Instance.LoginGame();
            }
        }
    }

    public static void FBLogOut()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        PlayerPrefs.SetInt("FacebookLogin", 0);
        if (Directory.Exists(Application.persistentDataPath + "/facebookCache/"))
        {
            // The recursive delete removes the cached avatar; Init recreates the empty folder on
            // the next InitFB.
            Directory.Delete(Application.persistentDataPath + "/facebookCache/", true);
        }
    }
    
    public static void getUserInfo()
    {
        // The waiting panel is hidden only from display_image, either directly when no texture
        // arrives or through RefreshPlayerImage.
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
        FB.API(nameUrl ,HttpMethod.GET, display_name);
        FB.API(headUrl ,HttpMethod.GET, display_image);
    }

    public static void display_name(IResult result)
    {
        if (result.Error != null)
        {
            return;
        }
        // First and last names are joined with no separator, so "Ann" and "Lee" become "AnnLee".
        PlayerInfoManager.NickName = result.ResultDictionary["first_name"].ToString() + result.ResultDictionary["last_name"].ToString();
        PlayerPrefs.SetString("FacebookNickName", result.ResultDictionary["first_name"].ToString() + result.ResultDictionary["last_name"].ToString());
        RefreshPlayerInfo.RefreshPlayerName();
    }

    public static void display_image(IGraphResult result)
    {
        if (result.Texture == null)
        {
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
            return;
        }
        PlayerInfoManager.PlayerImage = result.Texture;
        byte[] bytes = result.Texture.EncodeToPNG();
        // The file name is the hash code of headUrl, the same name PlayerInfoPanel computes to
        // find the cached avatar.
        File.WriteAllBytes(FaceBookCachePath + headUrl.GetHashCode(), bytes);
        RefreshPlayerInfo.RefreshPlayerImage();
        RefreshPlayerInfo.RefeshPlayerInfoType();
    }

    public static string GetFBUserId()
    {
        // Returns null when no user is logged in.
        if (FB.IsLoggedIn)
        {
            return AccessToken.CurrentAccessToken.UserId;
        }
        return null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() =>
                {
                    FB.ActivateApp();
                });
            }
        }
    }

}
