/*
 * Shows the player's profile panel with avatar, nickname, ID and login or logout buttons, laid out
 * according to the login flag FacebookLogin stored in PlayerPrefs. In Awake it installs its own
 * methods as the RefreshPlayerInfo delegates, so Facebook responses that arrive later update this
 * panel. The Facebook avatar is read back from the PNG cached by FacebookLogin.display_image. The
 * buttons start Facebook binding, log out and reset the game, or open a HelpShift support
 * conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Manager;
using Utage;

public class PlayerInfoPanel : MonoBehaviour
{

    [SerializeField]
    private Image PlayerHead;
    [SerializeField]
    private Text NickName;
    [SerializeField]
    private Image LogoutImage;
    [SerializeField]
    private Text LogoutInfo;
    [SerializeField]
    private Button ContractService;
    [SerializeField]
    private Button LogoutBtn;
    [SerializeField]
    private Button FBLogin;
    [SerializeField]
    private Button WechatLogin;
    [SerializeField]
    private Text playerId;

    void Awake()
    {
        // Each button is optional; a missing reference just leaves it without a listener.
        if (FBLogin)
        {
            FBLogin.onClick.AddListener(FBLoginBtn);
        }
        if (LogoutBtn)
        {
            LogoutBtn.onClick.AddListener(FBLogoutBtn);
        }
        if (ContractService)
        {
            ContractService.onClick.AddListener(ContractServiceBtn);
        }
        // Assignment replaces any earlier delegate, so only the most recently awakened panel
        // receives refreshes.
        RefreshPlayerInfo.refreshName = refreshNameInfo;
        RefreshPlayerInfo.refreshImage = refreshImageInfo;
        RefreshPlayerInfo.refreshPanelType = RefreshPanelUI;
        SetPanel();
    }

    void SetPanel()
    {
        NickName.text = PlayerInfoManager.NickName;
        // The 128 by 128 rectangle matches the avatar size requested by FacebookLogin.headUrl.
        PlayerHead.sprite = Sprite.Create(PlayerInfoManager.PlayerImage, new Rect(0, 0, 128, 128), new Vector2());
        RefreshPanelUI();
    }

    public void RefreshPanelUI()
    {
        // Facebook is checked first, then WeChat, then guest; with no flag set, the panel keeps
        // its current content.
        if (PlayerPrefs.GetInt("FacebookLogin") == 1)
        {
            playerId.gameObject.SetActive(true);
            playerId.text = "ID : " + GameStartData.LoadJsonFromFile("IDInfo", "uid");
            NickName.text = PlayerPrefs.GetString("FacebookNickName");
            // Once loaded, the cached avatar file replaces the sprite set in SetPanel.
            refreshImageInfoLocal();
            LogoutBtn.gameObject.SetActive(true);
            LogoutImage.sprite = Resources.Load<Sprite>("Login/fb_login");
            LogoutInfo.text = "登出facebook账号";
            // The localized entry replaces the literal assigned just above.
            LogoutInfo.text = LanguageManager.Instance.localLanguageDict["LC_UI_FB_Logout"][LanguageManager.languageKind];
            FBLogin.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("WechatLogin") == 1)
        {
            playerId.gameObject.SetActive(true);
            playerId.text = GameStartData.LoadJsonFromFile("IDInfo", "uid");
            LogoutBtn.gameObject.SetActive(true);
            LogoutImage.sprite = Resources.Load<Sprite>("Login/wechat_login");
            LogoutInfo.text = "登出wechat账号";
            LogoutInfo.text = LanguageManager.Instance.localLanguageDict["LC_UI_We_Logout"][LanguageManager.languageKind];
            FBLogin.gameObject.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("DefaultLogin") == 1)
        {
            playerId.gameObject.SetActive(false);
            FBLogin.gameObject.SetActive(true);
            // The guest name is the localized label followed by the stored id.
            NickName.text =LanguageManager.Instance.localLanguageDict["LC_UI_GuestID"][LanguageManager.languageKind] + PlayerPrefs.GetString("id");
            PlayerHead.sprite = Resources.Load<Sprite>("Login/default");
            LogoutImage.gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        SetPanel();
    }

    void FBLoginBtn()
    {
        // Setting needToBind first makes FacebookLogin.callback bind the account rather than start
        // a new game login.
        FacebookLogin.needToBind = true;
        FacebookLogin.InitFB();
    }
    void FBLogoutBtn()
    {
        // Logs out of Facebook and deletes the avatar cache before resetting the game.
        FacebookLogin.FBLogOut();
        AccountLogout();
    }
    void WechatLoginBtn()
    {

    }

    void ContractServiceBtn()
    {
        Dictionary<string, string> config = new Dictionary<string, string>();
        config.Add("serverId", string.Empty);
        // The uid is passed as both user ID and user name; the other fields are sent empty.
        config.Add("userId", GameStartData.LoadJsonFromFile("IDInfo", "uid"));
        config.Add("userName", GameStartData.LoadJsonFromFile("IDInfo", "uid"));
        config.Add("userLevel", string.Empty);
        config.Add("userVIPLevel", string.Empty);
        config.Add("userCreationDate", string.Empty);
        config.Add("userGuildName", string.Empty);
        HelpShiftHelper.ShowHelpShiftConversation(config);
    }
    void AccountLogout()
    {
        GameStartData.Instance.ResetGame();
    }

    public void refreshNameInfo()
    {
        if (NickName)
        {
            NickName.text = PlayerInfoManager.NickName;
        }
    }
    public void refreshImageInfo()
    {
        if (PlayerHead)
        {
            PlayerHead.sprite = Sprite.Create(PlayerInfoManager.PlayerImage, new Rect(0, 0, 128, 128), new Vector2());
        }
    }
    public void refreshImageInfoLocal()
    {
        // Skips loading when no cached avatar file exists under the hashed name.
        if (!File.Exists(FacebookLogin.FaceBookCachePath + FacebookLogin.headUrl.GetHashCode()))
        {
            return;
        }
        StartCoroutine(LoadLocalImage(FacebookLogin.headUrl, PlayerHead));
    }

    IEnumerator LoadLocalImage(string url, Image image)
    {
        // Uses the same hashed name that FacebookLogin.display_image writes.
        string filePath = "file:///" + FacebookLogin.FaceBookCachePath + url.GetHashCode();
        Debug.Log("getting local image:" + filePath);
        WWW www = new WWW(filePath);
        yield return www;
        Texture2D texture = www.texture;
        www.Dispose();
        // A pivot of (0,0) places the sprite origin at its bottom-left corner.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 128, 128), new Vector2(0f, 0f));
        image.sprite = sprite;
    }
}
