/*
 * Keeps the current sprite resource path for four avatar layers (body, clothe, hair, back hair) in
 * static fields, along with static lists of candidate paths and per-item data. The get...Sprite
 * methods load the sprite at an index of a candidate list and record that path as the current one,
 * so the ImgPath properties then report the last choice. GenerateSpritelist instead rebuilds the
 * four layers from paths saved in PlayerPrefs for the current story. All of this state is static,
 * so it is shared across instances and scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using Utage;
using UnityEngine.UI;
using LitJson;

public class AvatorController : MonoBehaviour
{
    /// <summary>
    /// Current path per layer. The ImgPath properties read and write these, and the get...Sprite
    /// methods overwrite them.
    /// </summary>
    static string bodyPath = "ChangeClotheOther/Actress/body/101nvzhubody1";
    static string clothePath = "ChangeClotheOther/Actress/body/101nvzhubody1";
    static string hairPath = "ChangeClotheOther/Actress/face/101nvzhuface1";
    static string backHairPath = "ChangeClothe/BackHair/Null";

    /// <summary>
    /// Created on first access, so callers never get null, and every later access returns the same
    /// list.
    /// </summary>
    private static  List<string> _bodyList = null;
    public static List<string> bodyList
    {
        get {

            if (_bodyList == null)
            {
                _bodyList = new List<string>();
            }
            

            return _bodyList;
        }
    }

    /// <summary>
    /// Candidate paths looked up by index in the get...Sprite methods. An index outside the list
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static List<string> clotheList = new List<string>();
    public static List<string> hairList = new List<string>();
    public static List<string> backHairList = new List<string>();

    private static List<bool> _isPaidList = null;

    public static List<bool> isPaidList
    {
        get {
            if (_isPaidList== null)
            {
                _isPaidList = new List<bool>();
            }
            
            return _isPaidList;
        }
    }

    private static List<int> _costNumList = null;

    public static List<int> costNumList
    {
        get {
            if (_costNumList == null)
            {
                _costNumList = new List<int>();
            }
           
            return _costNumList;
        }
    }

    private static List<string> _customName = null;

    public static List<string> customName
    {
        get {
            if (_customName == null)
            {
                _customName = new List<string>();
            }
           
            return _customName;
        }
    }
    

    /// <summary>
    /// Starts with three entries, so indices 0 and 1 read true and index 2 reads false until
    /// changed.
    /// </summary>
    public static List<bool> boughtList = new List<bool>() { true, true, false };

    public static string BodyImgPath
    {
        get
        {
            return bodyPath;
        }

        set
        {
            bodyPath = value;
        }
    }

    public static string ClotheImgPath
    {
        get
        {
            return clothePath;
        }

        set
        {
            clothePath = value;
        }
    }

    public static string HairImgPath
    {
        get
        {
            return hairPath;
        }

        set
        {
            hairPath = value;
        }
    }

    public static string BackHairImgPath
    {
        get
        {
            return backHairPath;
        }

        set
        {
            backHairPath = value;
        }
    }

    /// <summary>
    /// Loads first and then stores the path, so clothePath changes even when the load finds no
    /// sprite and returns null.
    /// </summary>
    public static Sprite getClothSprite(int index)
    {
        Sprite sp = Resources.Load<Sprite>(clotheList[index]);
        clothePath = clotheList[index];
        return sp;
    }

    public static Sprite getHairSprite(int index)
    {
        Sprite sp = Resources.Load<Sprite>(hairList[index]);
        hairPath = hairList[index];
        return sp;
    }

    public static Sprite getBackHairSprite(int index)
    {
        Sprite sp = Resources.Load<Sprite>(backHairList[index]);
        backHairPath = backHairList[index];
        return sp;
    }

    /// <summary>
    /// Each key is the story name plus the field name, e.g. story "S1" reads "S1bodyPath". The
    /// result always holds four entries, in the order back hair, body, clothe, hair. A path that
    /// resolves to no asset leaves null in its slot, so the positions stay fixed.
    /// </summary>
    public static List<Sprite> GenerateSpritelist()
    {
        List<Sprite> listOfSprite = new List<Sprite>();

        Sprite backHairsprite = Resources.Load<Sprite>(PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "backHairPath"));
        listOfSprite.Add(backHairsprite);
        Sprite bodysprite = Resources.Load<Sprite>(PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "bodyPath"));
        listOfSprite.Add(bodysprite);
        Sprite clothsprite = Resources.Load<Sprite>(PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "clothePath"));
        listOfSprite.Add(clothsprite);
        Sprite hairsprite = Resources.Load<Sprite>(PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "hairPath"));
        listOfSprite.Add(hairsprite);

        return listOfSprite;
    }



}
