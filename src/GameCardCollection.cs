/*
 * Shows a collectible card when the story script sends a command, and shares the card image.
 * ShowCollectionCard holds the command waiting and checks the card against the story's lock list,
 * fetching that list from the server first when needed; the prelude skips this check. If
 * LocalCardManager reports the card locked, the command is released and nothing is shown.
 * Otherwise the titles are filled and the image loads either from Resources, for names containing
 * 100, or through LoadAsset, whose refreshLoad event calls LoadAB. SendCollectionId then reports
 * the card, and HideCollectionCard releases the command. Sharing merges the card with a footer
 * texture and hands the result to the platform.
 */
using LitJson;
using Manager;
using DalneRio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class GameCardCollection : MonoBehaviour
{
    #region 属性
    [SerializeField]
    private Text storyName;

    [SerializeField]
    private Text cardTitle;

    [SerializeField]
    private Button shareBtn;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private GameObject cardItemGameObject;

    [SerializeField]
    private Image contentImg;

    [SerializeField]
    private ContentImmediate ci;

    string _cardName;       //卡片名称

    private CanvasGroup cg;

    /// <summary>
    /// Card id read from Arg3 of the script command; used for the lock check and sent in the
    /// card_collection request.
    /// </summary>
    private string collectionCardId;

    /// <summary>
    /// Raised just before LoadAsset is asked for a card image. LoadAB acts only while it is true,
    /// so bundles loaded for other listeners are ignored, and it clears the flag after one image.
    /// </summary>
    private bool isLoad;
    #endregion
    /// <summary>
    /// Last card texture taken from a bundle by LoadAB; both share paths use it for card names
    /// without 100.
    /// </summary>
    public Texture2D textureTemp;
    AssetBundle abTemp;
    /// <summary>
    /// Written by MergerTextureAndSave and read by ShareImg, so the file must be saved before
    /// ShareImg runs.
    /// </summary>
    string savePath;
    #region 生命周期
    void Awake()
    {
    }

    void Start()
    {
        shareBtn.onClick.AddListener(this.ShareContent);
        // refreshLoad is a static event, so OnDestroy removes LoadAB again to stop calls reaching
        // a destroyed object.
        LoadAsset.refreshLoad += LoadAB;
    }
    #endregion
    /// <summary>
    /// 分享图片到平台
    /// </summary>
    public void ShareWithNative()
    {
        StartCoroutine(TakeScreenshot());
    }
    /// <summary>
    /// 截屏
    /// </summary>
    /// <returns></returns>
    IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();
        Texture2D texture;
        // Names containing 100 are stored in Resources under Card/; other cards come from an asset
        // bundle, already held in textureTemp.
        if (_cardName.Contains("100"))
        {
            texture = Resources.Load<Texture2D>("Card/" + _cardName);
        }
        else
        {
            texture = textureTemp;
        }
        Texture2D[] textures = {
            texture,
            Resources.Load<Texture2D>("CardCombine/combinePart")
        };
        // Builds a 629×759 image: the card's pixels go from row 130 upward and the footer part
        // from row 0, so the card sits above a 130-pixel strip. A 629×629 card fills rows 130 to
        // 758 exactly. The footer is written second, so it wins where the two overlap.
        int nWidth = 629;
        int nHeight = 759;
        Texture2D newTexture = new Texture2D(nWidth, nHeight);
        Color32[] color = textures[0].GetPixels32(0);
        newTexture.SetPixels32(0, 130, textures[0].width, textures[0].height, color);
        Color32[] colorSub = textures[1].GetPixels32();
        newTexture.SetPixels32(0, 0, textures[1].width, textures[1].height, colorSub);
        // Apply commits the SetPixels32 writes before the texture is handed to the share call.
        newTexture.Apply();
        GJCNativeShare.Instance.NativeShare("#Stories#", newTexture);        
        Destroy(newTexture);
    }

    /// <summary>
    /// 合成卡牌图片分享
    /// </summary>
    private void ShareContent()
    {
        MergerTextureAndSave();
    }
    /// <summary>
    /// 合成图片并保存
    /// </summary>
    private void MergerTextureAndSave()
    {
        Texture2D texture;
        if (_cardName.Contains("100"))
        {
            texture = Resources.Load<Texture2D>("Card/" + _cardName);
            Debug.LogError("MergerTextureAndSave:" + texture);
        }
        else
        {
            texture = textureTemp;
        }
        Debug.LogError("MergerTextureAndSave"+texture.name);
        Texture2D[] textures = {
            texture,
            Resources.Load<Texture2D>("CardCombine/combinePart")
        };
        int nWidth = 629;
        int nHeight = 759;
        Texture2D newTexture = new Texture2D(nWidth, nHeight);
        Color32[] color = textures[0].GetPixels32(0);
        newTexture.SetPixels32(0, 130, textures[0].width, textures[0].height, color);
        Color32[] colorSub = textures[1].GetPixels32();
        newTexture.SetPixels32(0, 0, textures[1].width, textures[1].height, colorSub);
        newTexture.Apply();
        // The file is named after the card, and FileMode.Create truncates an existing file, so
        // sharing the same card again overwrites it.
        savePath = Application.persistentDataPath + "/" + _cardName + ".jpg";
        FileStream fs = new FileStream(savePath, FileMode.Create, FileAccess.Write);
        byte[] bytes = newTexture.EncodeToJPG();
        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
        fs.Dispose();
        ShareImg();
    }

    /// <summary>
    /// 卡牌分享
    /// </summary>
    private void ShareImg()
    {
        AndroidJavaClass strictModeClass = new AndroidJavaClass("android.os.StrictMode");
        AndroidJavaObject builder = new AndroidJavaObject("android.os.StrictMode$VmPolicy$Builder");
        strictModeClass.CallStatic("setVmPolicy", builder.Call<AndroidJavaObject>("build"));

        //分享图片
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Builds an ACTION_SEND intent that carries the saved JPEG as EXTRA_STREAM through a file
        // URI, plus a text extra, with type image/jpeg.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", savePath);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "www.storypublisher.example");
        intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        // Wraps the intent in a chooser so the user picks the target app, and starts it from
        // Unity's current activity.
        AndroidJavaObject chooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "www.storypublisher.example");
        currentActivity.Call("startActivity", chooserIntent);
    }

    #region 展示卡牌
    /// <summary>
    /// Kept so HideCollectionCard and the server callbacks clear IsWait on the same command that
    /// started the display.
    /// </summary>
    private Utage.AdvCommandSendMessageByName _command;
    /// <summary>
    /// 展示收集卡牌
    /// </summary>
    public void ShowCollectionCard(Utage.AdvCommandSendMessageByName command)
    {
        //以下请求过程中保持UI等待
        _command = command;//保存引用
        // While IsWait is true the script does not advance. Each branch below clears it at once
        // when no card will be shown, or leaves it for HideCollectionCard.
        command.IsWait = true;
        // A missing Arg3 cell yields a single space as the id.
        this.collectionCardId = command.ParseCellOptional<string>(Utage.AdvColumnName.Arg3, " ");
        // Outside the prelude the card's lock state for the current story is needed first. The
        // list is requested from the server unless CheckHasApply reports it is already held, and
        // the request's callback finishes the display.
        if (!ChapterEventNew.isPrelude)
        {
            if (!LocalCardManager.CheckHasApply(ChapterEventNew.CurStoryName))
            {
                ApplyCardLockInfo(ChapterEventNew.CurStoryName);
            }
            else
            {
                // A locked card is skipped: the command is released and nothing is shown.
                if (LocalCardManager.isCardLockedById(ChapterEventNew.CurStoryName, this.collectionCardId))
                {
                    command.IsWait = false;
                    return;
                }
                CardData cardData = CollectionDataManager.Instance.SelectCardDataById(this.collectionCardId);
                string secondTitle = StoryContentManager.Instance.GetStoryName(cardData.StoryId);
                storyName.text = "《" + LanguageManager.Instance.localLanguageDict[secondTitle][LanguageManager.languageKind] + "》";   //标题二
                cardTitle.text = LanguageManager.Instance.localLanguageDict[cardData.Content][LanguageManager.languageKind];
                ci.GetPreferredSize();
                //加载卡牌图片资源
                this._cardName = cardData.ImageName;
                // Names without 100 come from an asset bundle: isLoad is raised and the card and
                // close button appear later, when LoadAB runs. Names with 100 are set from
                // Resources and shown at once.
                if (!_cardName.Contains("100"))
                {
                    isLoad = true;
                    LoadAsset.instance.load(cardData.ImageName, 1);
                }
                else
                {
                    contentImg.sprite = Resources.Load<Sprite>("Card/" + cardData.ImageName);
                    cardItemGameObject.SetActive(true);
                    closeBtn.gameObject.SetActive(true);
                }
                // The collection is reported right away, even before a bundle image has arrived.
                SendCollectionId();
            }
        }
        else
        {
            // The prelude skips the lock check and uses fixed title and content keys instead of
            // the card's own story and content.
            SWRestApiHelper.LogFtue(4);
            CardData cardData = CollectionDataManager.Instance.SelectCardDataById(this.collectionCardId);
            storyName.text = "《" + LanguageManager.Instance.localLanguageDict["LC_STORY_100_Title"][LanguageManager.languageKind] + "》";   //标题二
            cardTitle.text = LanguageManager.Instance.localLanguageDict["LC_CARD_Content_100_1"][LanguageManager.languageKind];
            ci.GetPreferredSize();
            //加载卡牌图片资源
            this._cardName = cardData.ImageName;
            Debug.LogError("////" + !_cardName.Contains("100"));
            if (!_cardName.Contains("100"))
            {
                isLoad = true;
                LoadAsset.instance.load(cardData.ImageName, 1);
            }
            else
            {
                contentImg.sprite = Resources.Load<Sprite>("Card/" + cardData.ImageName);
                cardItemGameObject.SetActive(true);
                closeBtn.gameObject.SetActive(true);
            }
            SendCollectionId();
        }
    }

    public void HideCollectionCard()
    {
        // Releases the command held since ShowCollectionCard so the script continues, and hides
        // the card and close button.
        _command.IsWait = false;
        this.cardItemGameObject.SetActive(false);
        this.closeBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// 获取收集卡牌解锁信息
    /// </summary>
    private void ApplyCardLockInfo(string storyId)
    {
        // The request carries the stored uid, ttp and tok, with cmd game and _cmd card_list for
        // the given story; CardLockInfo handles the reply.
        string tok = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        JsonData jsonData = new JsonData();
        jsonData["uid"] = uid;
        jsonData["ttp"] = ttp;
        jsonData["tok"] = tok;
        jsonData["cmd"] = "game";
        jsonData["_cmd"] = "card_list";
        jsonData["story"] = storyId;
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonData.ToJson(), CardLockInfo));
    }

    private void CardLockInfo(string text)
    {
        Debug.LogError("====CardLockInfo: "+text);
        JsonData data = JsonMapper.ToObject(text);
        // code is read with int.Parse, so a reply whose code is not numeric throws here.
        string code = data["code"].ToString();
        // Only code 1 counts as success; any other code shows a failure popup, and the story goes
        // on without the card.
        if (int.Parse(code) == 1)
        {
            Debug.LogError("查询卡牌解锁信息成功！");
            // Stores the returned list under the current story; the check right after reads it.
            LocalCardManager.initCardLockedList(ChapterEventNew.CurStoryName, data["list"]);
            if (LocalCardManager.isCardLockedById(ChapterEventNew.CurStoryName, this.collectionCardId))
            {
                _command.IsWait = false;
                return;
            }
            CardData cardData = CollectionDataManager.Instance.SelectCardDataById(this.collectionCardId);
            string secondTitle = StoryContentManager.Instance.GetStoryName(cardData.StoryId);
            storyName.text = "《" + LanguageManager.Instance.localLanguageDict[secondTitle][LanguageManager.languageKind] + "》";   //标题二
            cardTitle.text = LanguageManager.Instance.localLanguageDict[cardData.Content][LanguageManager.languageKind];
            ci.GetPreferredSize();
            //加载卡牌图片资源
            this._cardName = cardData.ImageName;
            Debug.LogError(_cardName);
            if (!_cardName.Contains("100"))
            {
                isLoad = true;
                LoadAsset.instance.load(this._cardName, 1);
            }
            else
            {
                contentImg.sprite = Resources.Load <Sprite>("Card/" + cardData.ImageName);
                cardItemGameObject.SetActive(true);
                closeBtn.gameObject.SetActive(true);
            }
            SendCollectionId();

        }
        else
        {
            // The command is released before the popup so the story is not left waiting behind it.
            _command.IsWait = false;
            InfoPanel.ShowPanel("查询卡牌解锁信息失败", 1, "确定");
        }
    }
    /// <summary>
    /// 发送收集卡牌id
    /// </summary>
    private void SendCollectionId()
    {
        // Same identity fields as the lock-list request, with _cmd card_collection and the card
        // id; ResponseCollectionCard handles the reply.
        string tok = GameStartData.LoadJsonFromFile("IDInfo", "tok");
        string ttp = GameStartData.LoadJsonFromFile("IDInfo", "ttp");
        string uid = GameStartData.LoadJsonFromFile("IDInfo", "uid");
        JsonData jsonData = new JsonData();
        jsonData["uid"] = uid;
        jsonData["ttp"] = ttp;
        jsonData["tok"] = tok;
        jsonData["cmd"] = "game";
        jsonData["_cmd"] = "card_collection";
        jsonData["card_id"] = collectionCardId;
        StartCoroutine(WWWEX.WaitForResponse(WWWEX.URL, jsonData.ToJson(), ResponseCollectionCard));
    }

    private void ResponseCollectionCard(string text)
    {
        JsonData data = JsonMapper.ToObject(text);
        string code = data["code"].ToString();
        if (int.Parse(code) == 1)
        {
            // On success LocalCardManager records the card against the current story.
            LocalCardManager.lockCard(ChapterEventNew.CurStoryName, collectionCardId);
        }
        else
        {
            // Failure is only logged; the card stays on screen and the command stays held.
            Debug.LogError("卡牌收集申请失败");
        }
    }

    private void LoadAB(AssetBundle ab)
    {
        if (isLoad)
        {
            // The texture is looked up by the bundle's file name without extension; a bundle named
            // cards/abc.unity3d yields abc.
            string assetName = System.IO.Path.GetFileNameWithoutExtension(ab.name);
            Texture2D tex = ab.LoadAsset(assetName) as Texture2D;
            textureTemp = tex;
            if (contentImg != null)
            {
                contentImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            // Unload(false) frees the bundle but keeps the texture that was loaded from it, which
            // textureTemp and the sprite still use.
            ab.Unload(false);
            isLoad = false;
            cardItemGameObject.SetActive(true);
            closeBtn.gameObject.SetActive(true);
        }
    }
    #endregion
    private void OnDestroy()
    {
        LoadAsset.refreshLoad -= LoadAB;
    }
}
