/*
 * Shows one collected card in a popup with its title and subtitle, and shares it as an image.
 * InitCardItem fills the popup, keeps the card texture and its name, and wires the close and share
 * buttons; both share paths depend on that stored texture. Sharing stacks the card above a bottom
 * strip loaded from Resources into a 629×759 texture. It then either saves the result as a JPG and
 * sends it through an Android ACTION_SEND chooser, or hands it to GJCNativeShare after the frame
 * ends.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class CardItem : MonoBehaviour {
    [SerializeField]
    private Image contentImg;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Button closeBg;
    [SerializeField]
    private Button shareBtn;

    [SerializeField]
    private string cardName;

    string savePath;
    LoadAsset loadAB;
    Texture2D textureTemp;
    [SerializeField]
    ContentImmediate ci;

    /// <summary>
    /// The close and share listeners are cleared first, so a reused popup keeps one of each.
    /// </summary>
    public void InitCardItem (Texture2D texture, string str, string strSub) {
        // The texture and its name are stored only when contentImg is assigned; the save path and
        // both share methods read them later.
        if (contentImg) {
            cardName = texture.name;
            textureTemp = texture;
            contentImg.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
        }
        if (closeBg) {
            closeBg.onClick.RemoveAllListeners ();
            closeBg.onClick.AddListener (() => { HideCardItem (); });
        }
        if (title) {
            // The story title is wrapped in 《》 book-title brackets.
            title.text = "《" + str + "》";
        }
        if (Name) {
            Name.text = strSub;
        }
        if (shareBtn) {
            shareBtn.onClick.RemoveAllListeners ();
            shareBtn.onClick.AddListener (() => {
                ShareCard ();
            });
        }
        ShowCardItem ();
        ci.GetPreferredSize ();
    }

    public void ShowCardItem () {
        this.GetComponent<PopWindowAnimator> ().ShowWithoutCreate ();
    }

    void HideCardItem () {
        this.GetComponent<PopWindowAnimator> ().HideWithoutDes ();
    }

    void ShareCard () {
        MergerTextureAndSave ();
    }

    /// <summary>
    /// The strip fills rows from y 0 and the card fills rows from y 130 upward, so the card must
    /// fit within 629×629 and the strip within 629×759. SetPixels32 uses each source's own size as
    /// the block size.
    /// </summary>
    void MergerTextureAndSave () {
        Texture2D[] textures = new Texture2D[] {
            textureTemp,
            Resources.Load<Texture2D>("CardCombine/combinePart")
        };
        //合并后的图片的宽度
        int width = 629;
        //合并后的图片的高度
        int height = 759;
        //新建一个Texture2D
        Texture2D newTexture = new Texture2D (width, height);
        //以下为具体的实现，通过颜色的方式实现
        //首先得到材质的颜色列表
        Color32[] color = textures[0].GetPixels32 (0);
        //首先我们将整个第一个材质放置在新合成的材质的0，130位置
        newTexture.SetPixels32 (0, 130, textures[0].width, textures[0].height, color);
        //接下来我们将同样的得到第二个材质的列表
        Color32[] colorSub = textures[1].GetPixels32 ();
        //然后我们将整个插入到材质0，0的位置
        newTexture.SetPixels32 (0, 0, textures[1].width, textures[1].height, colorSub);
        //最后我们应用改变
        newTexture.Apply ();

        //接下来是如何保存texture到本地，
        //这个也是一种从图返回字节流的形式
        //再以字节流的格式保存即可
        savePath = Application.persistentDataPath + "/" + cardName + ".jpg";
        //创建一个文件
        FileStream fs = new FileStream (savePath, FileMode.Create, FileAccess.Write);
        //转换成jpg的byte[]的版本
        byte[] content = newTexture.EncodeToJPG ();
        // The JPG bytes are already in content, so the merged texture is freed before the file
        // write.
        Destroy (newTexture);
        //写入文件流
        fs.Write (content, 0, content.Length);
        //关闭文件流
        fs.Close ();
        //释放内存
        fs.Dispose ();
        // ShareImg reads savePath, so it has to run after the file is written.
        ShareImg ();
    }

    void ShareImg () {
        AndroidJavaClass strictMode = new AndroidJavaClass ("android.os.StrictMode");
        AndroidJavaObject vmPolicyBuilder = new AndroidJavaObject ("android.os.StrictMode$VmPolicy$Builder");
        strictMode.CallStatic ("setVmPolicy", vmPolicyBuilder.Call<AndroidJavaObject> ("build"));

        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaClass intentCls = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
        intent.Call<AndroidJavaObject> ("setAction", intentCls.GetStatic<string> ("ACTION_SEND"));
        AndroidJavaClass uriCls = new AndroidJavaClass ("android.net.Uri");
        AndroidJavaObject imgFile = new AndroidJavaObject ("java.io.File", savePath);
        AndroidJavaObject uri = uriCls.CallStatic<AndroidJavaObject> ("fromFile", imgFile);
        intent.Call<AndroidJavaObject> ("putExtra", intentCls.GetStatic<string> ("EXTRA_STREAM"), uri);
        intent.Call<AndroidJavaObject> ("putExtra", intentCls.GetStatic<string> ("EXTRA_TEXT"), "www.stories-share.example");
        intent.Call<AndroidJavaObject> ("setType", "image/jpeg");
        // createChooser wraps the send intent so the user picks the target app; the extra text
        // doubles as the chooser title.
        AndroidJavaObject chooser = intentCls.CallStatic<AndroidJavaObject> ("createChooser", intent, "www.stories-share.example");
        currentActivity.Call ("startActivity", chooser);
    }
    public void ShareWithNative () {
        StartCoroutine (TakeScreenshot ());

    }

    IEnumerator TakeScreenshot () {
        // Waits for rendering to finish, then builds the same composite as MergerTextureAndSave
        // but passes it to the native share plugin instead of writing a file.
        yield return new WaitForEndOfFrame ();
        Texture2D[] textures = new Texture2D[] {
            textureTemp,
            Resources.Load<Texture2D>("CardCombine/combinePart")
        };
        //合并后的图片的宽度
        int width = 629;
        //合并后的图片的高度
        int height = 759;
        //新建一个Texture2D
        Texture2D newTexture = new Texture2D (width, height);
        //以下为具体的实现，通过颜色的方式实现
        //首先得到材质的颜色列表
        Color32[] color = textures[0].GetPixels32 (0);
        //首先我们将整个第一个材质放置在新合成的材质的0，130位置
        newTexture.SetPixels32 (0, 130, textures[0].width, textures[0].height, color);
        //接下来我们将同样的得到第二个材质的列表
        Color32[] colorSub = textures[1].GetPixels32 ();
        //然后我们将整个插入到材质0，0的位置
        newTexture.SetPixels32 (0, 0, textures[1].width, textures[1].height, colorSub);
        //最后我们应用改变
        newTexture.Apply ();
        GJCNativeShare.Instance.NativeShare ("#Stories#", newTexture);
        // The texture is destroyed right after NativeShare returns, so the plugin must take what
        // it needs during that call.
        Object.Destroy (newTexture);
    }

}
