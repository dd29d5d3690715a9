/*
 * A dress-up screen. The left and right buttons step a shared index around coatCache and load the
 * coat or hair sprites from Resources for each part whose toggle is on. The toggles only set
 * isCoatChange and isHairChange, so with both off the buttons move the index without changing any
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectRoleCtr : MonoBehaviour 
{
    Button leftButton;
    Button rightButton;
    int index = 0;
    Image coat;
    Image hairFront;
    Image hairBack;
    Toggle hairToggle;
    Toggle coatToggle;

    bool isHairChange = false;
    bool isCoatChange = false;

    /// <summary>
    /// Codes used in the sprite file names; index picks one and stays between 0 and Length - 1.
    /// </summary>
    string[] coatCache = new string[]{ "1", "2", "3" };
 

	// Use this for initialization
	void Start () 
    {
        // These private fields are not serialized, so they are null here and the lookup and
        // listener registration run in Start.
        if (leftButton == null)
        {
            leftButton = GameObject.Find("LeftBtn").GetComponent<Button>();
            leftButton.onClick.AddListener(OnLeftClickBtn);
        }
        if (rightButton == null)
        {
            rightButton = GameObject.Find("RightBtn").GetComponent<Button>();
            rightButton.onClick.AddListener(OnRightClickBtn);
        }
        if (hairToggle == null)
        {
            hairToggle = GameObject.Find("ToggleGroup/HairToggle").GetComponent<Toggle>();
            hairToggle.onValueChanged.AddListener(delegate(bool value) { OnHairToggleClick(); });
        }
        if (coatToggle == null)
        {
            coatToggle = GameObject.Find("ToggleGroup/CoatToggle").GetComponent<Toggle>();
            coatToggle.onValueChanged.AddListener(delegate(bool value) { OnCoatToggleClick(); });
        }
        coat = GameObject.Find("BackHair/Body/Cloth").GetComponent<Image>();
        hairFront = GameObject.Find("BackHair/Body/Hair").GetComponent<Image>();
        hairBack = GameObject.Find("BackHair").GetComponent<Image>();
        hairToggle = GameObject.Find("ToggleGroup/HairToggle").GetComponent<Toggle>();
        coatToggle = GameObject.Find("ToggleGroup/CoatToggle").GetComponent<Toggle>();
	}

    public void OnHairToggleClick()
    {
        isHairChange = hairToggle.isOn;
    }

    public void OnCoatToggleClick()
    {
        isCoatChange = coatToggle.isOn;
    }

    public void OnLeftClickBtn()
    {
        index++;
        // Wraps forward: from index 2 a click gives 3, which resets to 0, so the code goes from
        // "3" to "1".
        if (index >= coatCache.Length)
        {
            index = 0;
        }
        if (isCoatChange)
        {
            // Index 1 loads "test/Texture/Decorate/Coat/Ami_coat_2". A missing asset yields null
            // through the as cast, and a null overrideSprite lets the Image show its own sprite.
            coat.overrideSprite = Resources.Load("test/Texture/Decorate/Coat/Ami_coat_" + coatCache[index], typeof(Sprite)) as Sprite;
        }
        if (isHairChange)
        {
            // Front and back hair share the code and differ only by the "_a" and "_b" suffixes.
            hairFront.overrideSprite = Resources.Load("test/Texture/Decorate/Hair/Ami_hair_" + coatCache[index] + "_a", typeof(Sprite)) as Sprite;
            hairBack.overrideSprite = Resources.Load("test/Texture/Decorate/Hair/Ami_hair_" + coatCache[index] + "_b", typeof(Sprite)) as Sprite;
        }

    }

	public void OnRightClickBtn()
    {
        index--;
        // Wraps backward: from index 0 a click gives -1, which resets to Length - 1 = 2, code "3".
        if (index < 0)
        {
            index = coatCache.Length -1;
        }
        if (isCoatChange)
        {
            coat.overrideSprite = Resources.Load("test/Texture/Decorate/Coat/Ami_coat_" + coatCache[index], typeof(Sprite)) as Sprite;
        }
        if (isHairChange)
        {
            hairFront.overrideSprite = Resources.Load("test/Texture/Decorate/Hair/Ami_hair_" + coatCache[index] + "_a", typeof(Sprite)) as Sprite;
            hairBack.overrideSprite = Resources.Load("test/Texture/Decorate/Hair/Ami_hair_" + coatCache[index] + "_b", typeof(Sprite)) as Sprite;
        }
        

    }
}
