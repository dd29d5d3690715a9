/*
 * Displays one card tile on the collection screen and opens its full card popup on click.
 * InitDetailItem sets the localized text. An unlocked tile shows a progress bar and loads its
 * image from an asset bundle, downloaded from the server and saved under persistentDataPath/home
 * when no local copy exists, and otherwise read from that saved file. Either path ends in
 * OnSussess and LoadAB, which set the sprite, keep the texture for the popup and unload the
 * bundle. A locked tile shows a story-specific locked background instead. Only a downloaded image
 * fades in, because loadBundle alone sets isDoFade.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CollectionDetailItem.为收集详情界面的item
/// </summary>
public class CollectionDetailItem : MonoBehaviour {
    [SerializeField]
    private Text itemContent;
    [SerializeField]
    private Button itemBtn;
    [SerializeField]
    private Image contentImage;
    private GameObject cardParent;
    [SerializeField]
    private Image cardBg;
    [SerializeField]
    private GameObject lockImg;
    [SerializeField]
    private GameObject progressContent;
    [SerializeField]
    public Image progressImg;

    private int version;
    private Texture2D CardItemTexture;

    void Start () {
        // CardParent is looked up in Start, so ShowDetail only finds it once Start has run; before
        // that, it logs an error.
        cardParent = GameObject.Find ("CardParent");
    }

    bool isDoFade = false;


    public void InitDetailItem (string content, string image, bool isLocked, string title, string storyName) {
        // content is a key into the localization table, not display text; the result is also
        // reused as the popup subtitle.
        string contentStr = LanguageManager.Instance.localLanguageDict[content][LanguageManager.languageKind];
        if (itemContent) {
            itemContent.text = contentStr;
        }
        if (contentImage) {
            if (!isLocked) {
                //在此处加载收集界面的图片
                bool isCached = IsExistAB (image);
                contentImage.gameObject.SetActive (true);
                // Both branches show the progress bar and call load, which repeats the cache check
                // to pick either the download or the local file.
                if (isCached) {
                    progressContent.SetActive (true);
                    load (image, version);
                } else {
                    progressContent.SetActive (true);
                    load (image, version);
                }
                cardBg.sprite = Resources.Load<Sprite> ("CardCollection/unlockedBg");
                lockImg.SetActive (false);
            } else {
                contentImage.gameObject.SetActive (false);
                // Locked backgrounds are named by story id; for example, id 100 loads
                // CardCollection/img_100_locked.
                cardBg.sprite = Resources.Load<Sprite> ("CardCollection/img_" + StoryContentManager.Instance.GetStoryId (storyName) + "_locked");
                lockImg.SetActive (true);
            }

        }
        if (itemBtn) {
            itemBtn.onClick.AddListener (() => {
                // CardItemTexture is read at click time, so it is null until LoadAB has finished
                // for this tile.
                ShowDetail (image, storyName, contentStr);
            });
        }
    }

    public void ShowDetail (string img, string str, string strSub) {
        if (cardParent) {
            // One popup is reused: if CardParent already has a child, its CardItem is refilled
            // instead of a new one being created.
            if (cardParent.transform.childCount != 0) {
                cardParent.transform.GetChild (0).GetComponent<CardItem> ().InitCardItem (CardItemTexture, str, strSub);
            } else {
                GameObject cardItemPrefab = Resources.Load ("CardItem") as GameObject;
                GameObject cardItem = Instantiate (cardItemPrefab);
                cardItem.transform.SetParent (cardParent.transform);
                cardItem.transform.localScale = Vector3.one;
                cardItem.transform.localPosition = Vector3.zero;
                cardItem.GetComponent<CardItem> ().InitCardItem (CardItemTexture, str, strSub);
            }
        } else {
            Debug.LogError ("cardParent is null");
        }
    }

    /// <summary>
    /// A static variant that always instantiates a new popup under PreludeCardParent, using a fixed
    /// card texture from Resources and fixed localized texts.
    /// </summary>
    public static void ShowCardAlone () {
        GameObject cardParent = GameObject.Find ("PreludeCardParent");
        GameObject cardItemPrefab = Resources.Load ("CardItem") as GameObject;
        GameObject cardItem = Instantiate (cardItemPrefab);
        cardItem.transform.SetParent (cardParent.transform);
        cardItem.transform.localScale = Vector3.one;
        cardItem.transform.localPosition = Vector3.zero;
        Texture2D tempTexture = Resources.Load<Texture2D> ("Card/img_100_card_1");
        cardItem.GetComponent<CardItem> ().InitCardItem (tempTexture,
            LanguageManager.Instance.localLanguageDict["LC_STORY_100_Title"][LanguageManager.languageKind],
            LanguageManager.Instance.localLanguageDict["LC_CARD_Content_100_1"][LanguageManager.languageKind]);
    }

    public void refreshProgress (float progress) {
        progressImg.fillAmount = progress;
    }

    public void LoadAB (AssetBundle ab) {
        //在此处加载收集界面的图片
        string assetName = Path.GetFileNameWithoutExtension (ab.name);
        // The asset inside a bundle shares the bundle's base name; for example, a bundle named
        // img_1.asset yields the asset img_1.
        Texture2D tempTexture = ab.LoadAsset (assetName) as Texture2D;
        if (isDoFade) {
            // A new CanvasGroup starts transparent and tweens to opaque over 0.5 s.
            CanvasGroup cg = contentImage.gameObject.AddComponent<CanvasGroup> ();
            cg.alpha = 0f;
            cg.DOFade (1, 0.5f);
        }
        contentImage.sprite = Sprite.Create (tempTexture, new Rect (0, 0, tempTexture.width, tempTexture.height), new Vector2 (0.5f, 0.5f));
        CardItemTexture = tempTexture;
        progressContent.SetActive (false);
        // Unload(false) frees the bundle but keeps the loaded texture, so the sprite and
        // CardItemTexture stay valid.
        ab.Unload (false);
    }

    Hash128 hash;
    public static LoadAsset instance;
    string rootPath = "https://img.stories.example/update/";
    public static string suffix = ".asset";
    public Texture2D currentTexture;
    public float progress;
    public Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D> ();
    public List<AssetBundle> assetBundle = new List<AssetBundle> ();
    string path;
    public GameObject tt;
    void load (string name, int version) {
        string abName = Utage.AssetBundleHelper.RuntimeAssetBundleTarget ().ToString ();
        // The remote folder is rootPath/<runtime bundle target>/home, and the file is <name>.asset
        // inside it.
        path = Utage.FilePathUtil.Combine (rootPath, abName);
        path = Utage.FilePathUtil.Combine (path, "home");
        string abFilePath = Utage.FilePathUtil.Combine (path, name + suffix);
        //首先进行本地判断(以马甲包为例).
        if (!IsExistAB (name)) {
            //无本地数据.
            StartCoroutine (loadBundle (path, name, hash, (AssetBundle ab) => { OnSussess (ab); }));
        } else {
            //有本地数据.loadBundleFromLocal
            StartCoroutine (loadBundleFromLocal (path, name, version, (AssetBundle ab) => { OnSussess (ab); }));
        }
    }

    IEnumerator loadBundle (string path, string name, Hash128 hash, System.Action<AssetBundle> onSuccess) {
        if (itemBtn) {
            // The tile's button is off while downloading, so the popup cannot open before the
            // texture exists. It is re-enabled once the request finishes, with or without an
            // error.
            itemBtn.enabled = false;
        }

        isDoFade = true;
        string pathName = Utage.FilePathUtil.Combine (Application.persistentDataPath, "home", name + suffix);
        // The saved layout nests a file inside a folder of the same name: for card x, the path is
        // persistentDataPath/home/x.asset/x.asset. IsExistAB and loadBundleFromLocal read the same
        // path.
        string filePathName = pathName + "/" + name + suffix;
        // Appending the current timestamp makes every request URL distinct.
        string url = Utage.FilePathUtil.Combine (path, name + suffix) + "?=ts" + GetTimeManager.GetCurrentTimeStamp ();
        using (WWW www = new WWW (url)) {
            while (!www.isDone) {
                // Progress is copied to the fill image once per frame while the request runs.
                progress = www.progress;
                refreshProgress (progress);
                yield return null;
            }
            if (itemBtn) {
                itemBtn.enabled = true;
            }
            yield return www;
            if (www.error == null) {
                if (File.Exists (pathName)) {
                    File.Delete (pathName);
                    Debug.Log ("delete old version data succeed...");
                }
                if (!File.Exists (pathName)) {
                    if (!Directory.Exists (pathName)) {
                        Directory.CreateDirectory (pathName);
                    }
                    File.WriteAllBytes (filePathName, www.bytes);
                    Debug.Log ("load bundle succeed,write file path:" + filePathName);
                } else {
                    Debug.Log ("write file error...");
                }
                AssetBundle assetBundle = www.assetBundle;
                progressContent.SetActive (false);
                onSuccess (assetBundle);
            } else {
                Debug.LogError (url);
                // Throwing ends this coroutine without calling onSuccess, so the tile keeps its
                // progress bar.
                throw new System.Exception ("WWW download had an error:" + www.error);

            }
        }
    }

    IEnumerator loadBundleFromLocal (string path, string name, int version, System.Action<AssetBundle> onSuccess) {
        string abPath = Application.persistentDataPath + "/" + "home" + "/" + name + suffix;
        string filePathName = abPath + "/" + name + suffix;
        using (WWW www = new WWW ("file://" + filePathName)) {
            yield return www;
            if (www.error == null) {
                AssetBundle assetBundle = www.assetBundle;
                onSuccess (assetBundle);
                Debug.Log ("load data frome local succeed...");
            } else {
                // A failed local read is only logged; onSuccess is not called and the tile keeps
                // its progress bar.
                Debug.LogError ("www is error: " + www.error);
            }

        }
    }

    public bool IsExistAB (string name) {
        string localPath = Application.persistentDataPath + "/" + "home";
        string pathName = localPath + "/" + name + suffix;
        string filePathName = pathName + "/" + name + suffix;
        // Checks the nested file rather than the folder, matching where loadBundle writes.
        if (File.Exists (filePathName))
            return true;
        else
            return false;
    }

    private void OnSussess (AssetBundle ab) {
        LoadAB (ab);
    }
}
