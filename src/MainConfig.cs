/*
 * Binds the settings panel's music, sound and notice toggles, plus two language toggles, to
 * PlayerPrefs keys. Each OnEnable runs Init, which reads the "bgm", "sound" and "notice" ints and
 * sets each toggle and its paired slider to on and 1 or off and 0. Start subscribes the handlers
 * afterwards, so the Init from the first OnEnable runs before any listener exists. Each handler
 * moves its slider and stores 1 or 0 under the same key. A language toggle that turns on pushes
 * its language to LanguageManager and stores it under "LanguageKind".
 */
using DG.Tweening;
using Facebook.Unity;
using LitJson;
using Manager;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class MainConfig : MonoBehaviour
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

    private Toggle toggleTW;

    private Toggle toggleCN;

    public Text GameVersion;

    public static int sendCtr;

    private Transform mCanvas;

    private GameObject NotificationPanel;

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    void Awake()
    {

    }

    void OnEnable()
    {
        Init();
    }

    // Use this for initialization
    void Start()
    {
        bgm.onValueChanged.AddListener(delegate (bool value) {
            OnBGMToggle(value);
        });

        sound.onValueChanged.AddListener(delegate (bool value) {
            OnSoundToggle(value);
        });

        notice.onValueChanged.AddListener(delegate (bool value) {
            OnNoticeToggle(value);
        });



        // GameObject.Find only returns active objects. If this path is inactive or missing, the
        // GetComponent call throws.
        toggleCN = GameObject.Find("LanguageToggle/Toggle-CN").GetComponent<Toggle>();
        toggleCN.onValueChanged.AddListener(delegate (bool value) {
            OnCNToggle(value);
        });
        toggleTW = GameObject.Find("LanguageToggle/Toggle-TW").GetComponent<Toggle>();
        toggleTW.onValueChanged.AddListener(delegate (bool value) {
            OnTWToggle(value);
        });
        // The listeners are already registered at this point. If the chosen toggle was off,
        // turning it on fires its handler, which reapplies and re-stores the saved language.
        RefreshLanguageToggle();


        mCanvas = GameObject.Find("MainCanvas").transform;
        // Transform.Find also searches inactive children, so the notice panel can start hidden.
        NotificationPanel = mCanvas.Find("NotificationNotice").gameObject;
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

    private void Init()
    {
        // GetInt returns 0 for a missing key, so on a first run all three settings load as off.
        int bgm  = PlayerPrefs.GetInt("bgm");
        int sound = PlayerPrefs.GetInt("sound");
        int notice = PlayerPrefs.GetInt("notice");
        if (bgm == 1)
        {

            this.bgm.isOn = true;
            slider_bgm.value = 1;
        }
        else
        {
            this.bgm.isOn = false;
            slider_bgm.value = 0;
        }
        if (sound == 1)
        {
            this.sound.isOn = true;
            slider_sound.value = 1;
        }
        else
        {

            this.sound.isOn = false;
            slider_sound.value = 0;
        }
        if (notice == 1)
        {
            this.notice.isOn = true;
            slider_notice.value = 1;
        }
        else
        {

            this.notice.isOn = false;
            slider_notice.value = 0;
        }
        if (GameVersion != null)
        {
            // The fixed ".17" is appended to the version text. If Version prints as 1.2, the label
            // reads 1.2.17.
            this.GameVersion.text = MainValue.Version + "." + 17;
        }
    }

    private void RefreshLanguageToggle()
    {
        // A missing key reads as 0. Any value other than ChineseT selects the simplified toggle.
        int languageKind = PlayerPrefs.GetInt("LanguageKind");
        if(languageKind == LanguageManager.Language.ChineseT)
        { 
            toggleTW.isOn = true;
        }
        else
        {
            toggleCN.isOn = true;
        }
    }
    /// <summary>
    /// Only the switch-on call acts. A call with false leaves the language and the stored key
    /// unchanged.
    /// </summary>
    private void OnCNToggle(bool value)
    {
        if (value)
        {
            LanguageManager.Instance.ChangeLanguage(LanguageManager.Language.ChineseS);
            PlayerPrefs.SetInt("LanguageKind", LanguageManager.Language.ChineseS);
        }
    }
    private void OnTWToggle(bool value)
    {
        if (value)
        {
            LanguageManager.Instance.ChangeLanguage(LanguageManager.Language.ChineseT);
            PlayerPrefs.SetInt("LanguageKind", LanguageManager.Language.ChineseT);
        }
    }
}
