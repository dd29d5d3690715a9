/*
 * Keeps three settings toggles, for music, sound and notices, in step with matching sliders and
 * with 0/1 values stored in PlayerPrefs under bgm, sound and notice. Each enable reloads the UI
 * from the stored values, and each toggle change writes the slider and the stored value back.
 * Start adds the listeners after the first OnEnable, so the first Init does not trigger the
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class MainConfigToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle bgm;

    [SerializeField]
    private Toggle sound;

    [SerializeField]
    private Toggle notice;

    [SerializeField]
    private Slider slider_bgm;

    [SerializeField]
    private Slider slider_sound;

    [SerializeField]
    private Slider slider_notice;

    [SerializeField]
    private AdvConfigSaveData adv;

    private SoundManager soundManager;

    /// <summary>
    /// On later enables the listeners already exist, so setting isOn to a different value runs its
    /// handler, which rewrites the same stored value.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    void Start()
    {
        bgm.onValueChanged.AddListener(value => OnBGMToggle(value));
        sound.onValueChanged.AddListener(value => OnSoundToggle(value));
        notice.onValueChanged.AddListener(value => OnNoticeToggle(value));
    }

    public void OnBGMToggle(bool value)
    {
        Debug.Log(value);

        if (value)
        {
            slider_bgm.value = 1;
            PlayerPrefs.SetInt("bgm", 1);
        }
        else
        {
            Debug.LogError(slider_bgm.value);
            slider_bgm.value = 0;
            PlayerPrefs.SetInt("bgm", 0);
        }
    }

    public void OnSoundToggle(bool value)
    {
        if (value)
        {
            slider_sound.value = 1;
            PlayerPrefs.SetInt("sound", 1);
        }
        else
        {
            slider_sound.value = 0;
            PlayerPrefs.SetInt("sound", 0);
        }

    }

    public void OnNoticeToggle(bool value)
    {
        if (value)
        {
            slider_notice.value = 1;
            PlayerPrefs.SetInt("notice", 1);
        }
        else
        {
            slider_notice.value = 0;
            PlayerPrefs.SetInt("notice", 0);
        }
    }

    void Init()
    {
        // GetInt returns 0 for a missing key, so on a first run all three toggles and sliders
        // start off.
        int bgmValue = PlayerPrefs.GetInt("bgm");
        int soundValue = PlayerPrefs.GetInt("sound");
        int noticeValue = PlayerPrefs.GetInt("notice");

        // Only exactly 1 counts as on; any other stored number turns the setting off.
        if (bgmValue == 1)
        {
            bgm.isOn = true;
            slider_bgm.value = 1;
        }
        else
        {
            bgm.isOn = false;
            slider_bgm.value = 0;
        }

        if (soundValue == 1)
        {
            sound.isOn = true;
            slider_sound.value = 1;
        }
        else
        {
            sound.isOn = false;
            slider_sound.value = 0;
        }

        if (noticeValue == 1)
        {
            notice.isOn = true;
            slider_notice.value = 1;
        }
        else
        {
            notice.isOn = false;
            slider_notice.value = 0;
        }
    }


}
