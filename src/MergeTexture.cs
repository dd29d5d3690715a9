using UnityEngine;
using UnityEngine.UI;

public class MergeTexture : MonoBehaviour
{
    
    public MergeTexture()
    {
    }

    private void Start()
    {
        // Load order decides which texture is the base (index 0) and which is the overlay (index
        // 1).
        Texture2D[] textures = Resources.LoadAll<Texture2D>("textures");

        Texture2D sheet = Merge(textures);
        Sprite sprite = Sprite.Create(sheet, new Rect(0, 0, sheet.width, sheet.height), new Vector2(0.5f, 0.5f));
        GetComponent<Image>().sprite = sprite;
    }

    public enum InertType
    {
        //                上左
        UpLeft = 1,
        //                上中
        UpCenter = 2,
        //                上右
        UpRight = 3,
        //                矩左
        MiddleLeft = 4,
        //                中心
        MiddleCenter = 5,
        //                矩右
        MiddleRight = 6,
        //                底左
        BottomLeft = 7,
        //                底中
        BottomCenter = 8,
        //                底右
        BottomRight = 9
    }

    private Texture2D Merge(Texture2D[] texture)
    {
        // An empty array gives null, which Start then passes to Sprite.Create; with a single
        // texture, texture[1] throws.
        if (texture.Length <= 0)
        {
            return null;
        }

        // The canvas is fixed at 960x1560; the base texture is copied in at the origin and is
        // expected to fit.
        int width = 960;
        int height = 1560;
        Texture2D tex = new Texture2D(width, height);

        Color32[] basePixels = texture[0].GetPixels32(0);
        tex.SetPixels32(0, 0, texture[0].width, texture[0].height, basePixels);

        Color32[] overlayPixels = texture[1].GetPixels32();
        for (var i = 0; i < texture[1].height; i++)
        {
            for (var j = 0; j < texture[1].width; j++)
            {
                // Overlay pixels with alpha under 200 are replaced by the base pixel under them (640
                // rows up and 360 columns across), so blending uses the base picture instead of
                // transparency.
                if (overlayPixels[i * texture[1].width + j].a < 200)
                    overlayPixels[i * texture[1].width + j] = basePixels[(i + 640) * texture[0].width + 360 +j];
            }
        }
        // The overlay is written at x 360, y 640, where its fill pixels were sampled from.
        tex.SetPixels32(360, 640, texture[1].width, texture[1].height, overlayPixels);


        // Apply uploads the SetPixels32 changes to the GPU; without it the sprite would show the
        // old texture data.
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// 截屏存储图片
    /// </summary>
    /// <param name="temp"></param>
    /// <param name="pic_fileName"></param>
    private void StoreImg(Texture temp, string pic_fileName)
    {
        byte[] bytes;
        string filename = null;
        filename = Application.persistentDataPath + "/" + pic_fileName + ".jpg";
        Texture2D tempT2D = temp as Texture2D;

        using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            // The bytes are PNG-encoded although the file name ends in .jpg.
            bytes = tempT2D.EncodeToPNG();
            fs.Write(bytes, 0, bytes.Length);
        }

    }
}
