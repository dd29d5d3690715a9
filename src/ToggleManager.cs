/*
 * Links bottom-panel toggles for music, sound effects and notices to the Utage config volumes and
 * to 0/1 values in PlayerPrefs. Awake sets the music and sound toggles from advConfig with their
 * listeners removed. Start adds the handlers afterwards, so that initial setup does not write
 * anything back. Open pushes the stored values into the engine config and the notice controls.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class ToggleManager : MonoBehaviour
{
    #region Toggle
    [SerializeField]
    protected AdvEngine engine;

    public AdvEngine Engine
    {
        // Searches the scene for an AdvEngine only while the field is null, and keeps the result.
        get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); }
    }

    public UtageUguiConfig config;
    public AdvConfig advConfig;

    public Toggle bgmToggle;
    public Toggle soundEffectToggle;
    public Toggle noticeToggle;

    public Slider noticeSlider;

    void OnEnable()
    {
        InitNoticeToggle();
    }

    void Awake()
    {
        InitToggle();
    }

    public static int sendPression;
    #endregion

    private Transform advui;

    //通知面板
    private GameObject NotificationPanel;

    public void Open()
    {
        int bgmValue = PlayerPrefs.GetInt("bgm");
        int soundValue = PlayerPrefs.GetInt("sound");

        int noticeValue = PlayerPrefs.GetInt("notice");


        // The stored 0 or 1 is used directly as the volume, so music and effects are either muted
        // or at full volume.
        engine.Config.BgmVolume = bgmValue;
        engine.Config.SeVolume = soundValue;

        if (noticeValue == 1)
        {
            noticeSlider.value = 1;
            noticeToggle.isOn = true;
            // Rewrites the notice value as exactly 0 or 1, e.g. a stored 2 becomes 0.
            PlayerPrefs.SetInt("notice", 1);
        }
        else
        {
            noticeSlider.value = 0;
            noticeToggle.isOn = false;
            PlayerPrefs.SetInt("notice", 0);
        }
    }

    void Start()
    {
        bgmToggle.onValueChanged.AddListener(value => OnBGMToggle(value));
        soundEffectToggle.onValueChanged.AddListener(value => OnSoundToggle(value));
        noticeToggle.onValueChanged.AddListener(value => OnNoticeToggle(value));

        advui = GameObject.Find("Canvas-AdvUI").transform;

        NotificationPanel = advui.Find("NotificationPanel").gameObject;
    }

    #region 底部面板的的开关

    public void OnBGMToggle(bool value)
    {
        Debug.LogError(value);
        if (value)
        {
            PlayerPrefs.SetInt("bgm", 1);
            engine.Config.BgmVolume = 1;
        }
        else
        {
            PlayerPrefs.SetInt("bgm", 0);
            engine.Config.BgmVolume = 0;
        }
    }

    /// <summary>
    /// Ambience follows the sound-effect toggle, and both are set together.
    /// </summary>
    public void OnSoundToggle(bool value)
    {
        if (value)
        {
            engine.Config.AmbienceVolume = 1;
            engine.Config.SeVolume = 1;

            PlayerPrefs.SetInt("sound", 1);
        }
        else
        {
            engine.Config.AmbienceVolume = 0;
            engine.Config.SeVolume = 0;
            PlayerPrefs.SetInt("sound", 0);
        }

    }

    public void OnNoticeToggle(bool value)
    {
        if (value)
        {
            noticeSlider.value = 1;
            PlayerPrefs.SetInt("notice", 1);
        }
        else
        {
            noticeSlider.value = 0;
            PlayerPrefs.SetInt("notice", 0);
        }
    }


    #endregion


    #region Init

    public void InitToggle()
    {
        // Clearing the listeners before setting isOn keeps these initial values from running
        // handlers; Start adds the handlers after Awake.
        bgmToggle.onValueChanged.RemoveAllListeners();

        Debug.LogError("advConfig.BgmVolume   " + advConfig.BgmVolume);
        // The comparison is exact, so a volume of 0.5 shows as off.
        if (advConfig.BgmVolume == 1f)
        {
            bgmToggle.isOn = true;
        }
        else
        {
            bgmToggle.isOn = false;
        }

        soundEffectToggle.onValueChanged.RemoveAllListeners();

        if (advConfig.SeVolume == 1f)
        {
            soundEffectToggle.isOn = true;
        }
        else
        {
            soundEffectToggle.isOn = false;
        }
    }


    private void InitNoticeToggle()
    {
    }


    #endregion
}
