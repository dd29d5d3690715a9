/*
 * Drives the startup hand-off from the teaching canvas to the main canvas, and the main screen's
 * pop-out function menu. Start finds UI objects by scene path, wires five menu buttons to panel
 * openers, and leaves the teaching canvas showing with the main canvas hidden. TweenShow fades in
 * the story image. Two seconds later it either shows MBG and the select panel, when the
 * IsFirstLoad preference is 0, or enables the login panel and logs in by a saved method. The isOut
 * flag records whether the menu is closed; OnOutMenuClick flips it, and each panel opener calls it
 * after opening its panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Manager;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class StoriesWindowCtr : MonoBehaviour
{

    #region 功能名稱 : StoriesWindowCtr
    private GameObject teachingCanvas;
    private GameObject mainCanvas;
    /// <summary>
    /// Assigned in the Inspector; its GameStartData runs the automatic login in TweenShow1.
    /// </summary>
    [SerializeField] CanvasGroup loginP;
    /// <summary>
    /// CanvasGroup of TeachingCanvas, faded out when handing over to the main canvas.
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Fetched again on every enable from a fixed path under TeachingCanvas; TweenShow fades it to
    /// full alpha.
    /// </summary>
    private CanvasGroup storiesImage;

    private GameObject firstStoryScreen;

    private CanvasGroup mainCanvasGroup;

    private Toggle homeBtn;
    private Toggle achievementBtn;
    private Toggle fansBtn;
    private Toggle setBtn;

    private GameObject content;
    /// <summary>
    /// Toggle state for OnPopClickBtn only, kept apart from isOut, which tracks the animated
    /// function menu.
    /// </summary>
    private bool isMenuOut;

    private GameObject storiesContent;
    private GameObject soonContent;

    private Button f1Btn;
    private Button f2Btn;
    private Button f3Btn;
    private Button m1Btn;
    private Button m2Btn;
    private Button m3Btn;
    private Button r1Btn;
    private Button r2Btn;
    private Button r3Btn;

    private Button r4Btn;

    private Button firstStoryBtn;

    private Button returnBtn2;
    /// <summary>
    /// Set in Awake, so other scripts reach the last controller to wake without a scene lookup.
    /// </summary>
    public static StoriesWindowCtr instance;

    /// <summary>
    /// True while the function menu is closed; starting true makes the first OnOutMenuClick open
    /// it.
    /// </summary>
    private bool isOut = true;
    private Button outMenuBtn;
    private Animator menuAnimator;
    /// <summary>
    /// Dimming layer behind the open menu; maskObject is its GameObject, kept inactive while the
    /// menu is closed.
    /// </summary>
    private CanvasGroup mask;
    private GameObject maskObject;
    private GameObject falseMenu;

    private GameObject MaskScreen;
    private GameObject contentItem;

    private Button btn1;
    private Button btn2;
    public Text coffe;
    private int coffeNum;

    public GameObject languagePanel;

    public GameObject loadTypeTwo;

    /// <summary>
    /// CanvasGroup of the menu buttons' container; alpha 0 hides them while the menu is closed.
    /// </summary>
    private CanvasGroup menuCg;

    private Button settingButton;
    private Button facebookButton;
    private Button profileButton;
    private Button inviteButton;
    private Button collectionButton;

    /// <summary>
    /// Refreshed through ShowInfoItem on each menu open and close, after the static
    /// InviteInfoManager.isOpen is updated.
    /// </summary>
    InviteInfoManager inviteInfoManager;
    
    
    
    

    void Awake()
    {
        instance = this;
        
    }

    void OnEnable()
    {
        // OnEnable runs before Start and again on each re-enable, so this lookup repeats every
        // time. If the path is missing, GetComponent on the null result throws.
        storiesImage = GameObject.Find("TeachingCanvas/TeachingScreen/BGIcon/Image").GetComponent<CanvasGroup>();
    }


    void Start()
    {
        isMenuOut = false;



        // Each lookup is guarded by a null check, so references that are already set are kept. The
        // Find paths must match the scene hierarchy exactly.
        if (teachingCanvas == null)
        {
            teachingCanvas = GameObject.Find("TeachingCanvas");
        }
        if (mainCanvas == null)
        {
            mainCanvas = GameObject.Find("MainCanvas");
        }


        if (this.canvasGroup == null)
        {
            canvasGroup = GameObject.Find("TeachingCanvas").GetComponent<CanvasGroup>();
        }


        if (this.mainCanvasGroup == null)
        {
            mainCanvasGroup = GameObject.Find("MainCanvas").GetComponent<CanvasGroup>();
        }

        if (outMenuBtn == null)
        {
            // Clicking the menu background toggles the menu. The animator beside it receives the
            // isON and isOFF triggers.
            outMenuBtn = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/Button/menu_BG").GetComponent<Button>();
            outMenuBtn.onClick.AddListener(OnOutMenuClick);
            menuAnimator = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/Button/menu_Animation001").GetComponent<Animator>();
        }

        MaskScreen = GameObject.Find("MainCanvas/MainScreen/MaskBg");

        if (mask == null)
        {
            mask = MaskScreen.transform.Find("Image").GetComponent<CanvasGroup>();
            maskObject = MaskScreen.transform.Find("Image").gameObject;
            // Starts hidden, to match isOut starting true.
            maskObject.SetActive(false);
        }

        falseMenu = GameObject.Find("MainCanvas/MainScreen/Mask/FalseMenu");

        contentItem = GameObject.Find("MainCanvas/MainScreen/ScrollPanel/ScrollRect/ViewPoint/Content");


        if (menuCg == null)
        {
            menuCg = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu").GetComponent<CanvasGroup>();
            // Menu buttons start invisible, matching the closed state.
            menuCg.alpha = 0;
        }

        // Each of the five menu buttons gets its panel-opening listener once, here.
        if (settingButton == null)
        {
            settingButton = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu/setting").GetComponent<Button>();
            settingButton.onClick.AddListener(ShowSettingPanel);
        }

        if (facebookButton == null)
        {
            facebookButton = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu/facebook").GetComponent<Button>();
            facebookButton.onClick.AddListener(ShowFacebookPage);
        }

        if (profileButton == null)
        {
            profileButton = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu/profile").GetComponent<Button>();
            profileButton.onClick.AddListener(ShowPlayerInfoPanel);
        }

        if (inviteButton == null)
        {
            inviteButton = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu/invite").GetComponent<Button>();
            inviteButton.onClick.AddListener(ShowInvitePanel);
        }

        if (collectionButton == null)
        {
            collectionButton = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/FalseMenu/collect").GetComponent<Button>();
            collectionButton.onClick.AddListener(ShowCollectionPanel);
        }

        if(inviteInfoManager == null)
        {
            inviteInfoManager = GameObject.Find("MainCanvas/MainScreen/Mask/FunctionBtn/HasNewGetInfo").GetComponent<InviteInfoManager>();
        }
        
        // Only the teaching canvas is left visible; TweenShow1 activates the main canvas later.
        teachingCanvas.SetActive(true);
        mainCanvas.SetActive(false);
    }

    /// <summary>
    /// Starts the intro: the story image fades in over 0.5 s, and after 2 s TweenShow1 picks the
    /// next screen. For a returning player (IsFirstLoad not 0) the loading panel is also scheduled
    /// at 2 s through Invoke, so the string must match the method name.
    /// </summary>
    public void TweenShow()
    {
        storiesImage.DOFade(1, 0.5f);
        if (PlayerPrefs.GetInt("IsFirstLoad") != 0)
        {
            this.Invoke("ShowLoadWaitPanel", 2);
        }

        StartCoroutine(TweenShow1());
    }

    IEnumerator TweenShow1()
    {
        // Waits the same 2 s as the Invoke in TweenShow, so both land at about the same moment.
        yield return new WaitForSeconds(2);

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install takes the first-load
        // branch.
        int isFirstLoad = PlayerPrefs.GetInt("IsFirstLoad");

        if (isFirstLoad == 0)
        {
            // Chained callbacks: the teaching canvas fades over 0.5 s, then the main group snaps
            // to alpha 1 (duration 0), and only then is the teaching canvas deactivated.
            canvasGroup.DOFade(0, 0.5f).onComplete = () =>
            {
                mainCanvasGroup.DOFade(1, 0).onComplete = () =>
                {
                    teachingCanvas.SetActive(false);
                };
            };
            
            // First load shows MBG and the select panel, with MBG blocking raycasts to what lies
            // beneath.
            MBG.gameObject.SetActive(true);
            MBG.alpha = 1;
            MBG.blocksRaycasts = true;
            selectPanel.gameObject.SetActive(true);
            selectPanel.alpha = 1;
        }
        else
        {
            MBG.gameObject.SetActive(false);
            if (loginP)
            {
                mainCanvas.gameObject.SetActive(true);
                loginP.gameObject.SetActive(true);
                loginP.alpha = 0;
                loginP.blocksRaycasts = false;
                loginP.interactable = false;
            }


            // FacebookLogin takes precedence over DefaultLogin. With neither set to 1, no login
            // starts here.
            if (PlayerPrefs.GetInt("FacebookLogin") == 1)
            {
                loginP.GetComponent<GameStartData>().LoginGame();
            }
            else if (PlayerPrefs.GetInt("DefaultLogin") == 1)
            {
                loginP.GetComponent<GameStartData>().LoginID();
            }
        }
        // Both branches end with the main canvas active at full alpha, even while the teaching
        // canvas is still fading out in the first-load branch.
        mainCanvasGroup.alpha = 1f;
        this.mainCanvas.SetActive(true);
    }


     /// <summary>
     /// Opens a window by name under MainCanvas and plays its pop-in animation, then calls
     /// OnOutMenuClick to toggle the function menu; the next two openers follow the same pattern.
     /// </summary>
     private void ShowSettingPanel()
    {
        GameObject settingPanel = WindowMgr.GetInstance().openWindow("MainCanvas", "ConfigMain");
        settingPanel.GetComponent<PopWindowAnimator>().ShowWindow();
        OnOutMenuClick();
    }
  private void ShowPlayerInfoPanel()
    {
        GameObject playerInfoPanel = WindowMgr.GetInstance().openWindow("MainCanvas", "PlayerInfo");
        playerInfoPanel.GetComponent<PopWindowAnimator>().ShowWindow();
        OnOutMenuClick();
    }
     private void ShowChangeLanguage()
    {
        GameObject changeLanguagePanel = WindowMgr.GetInstance().openWindow("MainCanvas", "LanguageSelectPanel");
        changeLanguagePanel.GetComponent<PopWindowAnimator>().ShowWindow();
        OnOutMenuClick();
    }

    /// <summary>
    /// The invite and collection panels open through their own static helpers instead of WindowMgr.
    /// </summary>
    private void ShowInvitePanel()
    {
        InviteFriendPanel.ShowInviteFriend();
        OnOutMenuClick();
    }

    private void ShowCollectionPanel()
    {
        CollectionPanel.ShowCollectionPanel();
        OnOutMenuClick();
    }

    /// <summary>
    /// Opens an external page in the platform browser before toggling the menu.
    /// </summary>
    private void ShowFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/Stories-The-Game-000000000000000/");
        OnOutMenuClick();
    }


    /// <summary>
    /// When isMenuOut is false, slides content 197 units right and raises falseMenu to y -288;
    /// otherwise returns them to x 0 and y -800. Each move takes 0.2 s.
    /// </summary>
    void OnPopClickBtn()
    {
        if (!isMenuOut)
        {
            content.transform.DOLocalMoveX(197, 0.2f);
            falseMenu.transform.DOLocalMoveY(-288, 0.2f);
            isMenuOut = true;
        }
        else
        {
            content.transform.DOLocalMoveX(0, 0.2f);
            falseMenu.transform.DOLocalMoveY(-800, 0.2f);
            isMenuOut = false;
        }
    }

    /// <summary>
    /// Toggles the function menu. On opening, all five buttons are stacked at y -264, then each
    /// rises by a relative amount with an OutBack ease over 0.3 s. For example, profile ends at
    /// -264 + 509 = 245, close to the 244.4 used as its open position when closing.
    /// </summary>
    public void OnOutMenuClick()
    {
        if (isOut)
        {
            // Animator.Update(0) evaluates the animator without advancing time, just before the
            // trigger is set.
            menuAnimator.Update(0);
            menuAnimator.SetTrigger("isON");
            // Positions are reset first, so the relative moves start from the same stacked point
            // on every open.
            collectionButton.transform.localPosition = new Vector3(0, -264f, 0);
            inviteButton.transform.localPosition = new Vector3(0, -264f, 0);
            settingButton.transform.localPosition = new Vector3(0, -264f, 0);
            facebookButton.transform.localPosition = new Vector3(0, -264f, 0);
            profileButton.transform.localPosition = new Vector3(0, -264f, 0);
            maskObject.SetActive(true);
            mask.DOFade(1, 0.3f);
            menuCg.alpha = 1f;
            //设定前与设定后的位置距离
            profileButton.transform.DOLocalMoveY(509, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
            collectionButton.transform.DOLocalMoveY(411, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
            inviteButton.transform.DOLocalMoveY(313, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
            facebookButton.transform.DOLocalMoveY(215, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
            settingButton.transform.DOLocalMoveY(122, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
            // The static isOpen flag is set before ShowInfoItem runs, so the refresh happens after
            // the flag reflects the new state.
            InviteInfoManager.isOpen = true;
            inviteInfoManager.ShowInfoItem();
            isOut = false;
        }
        else
        {
            if (!isOut)
            {
                menuAnimator.Update(0);
                menuAnimator.SetTrigger("isOFF");
                //设定后的第一个按钮位置
                profileButton.transform.localPosition = new Vector3(0, 244.4f, 0);
                collectionButton.transform.localPosition = new Vector3(0, 146.7f, 0);
                inviteButton.transform.localPosition = new Vector3(0, 49, 0);
                facebookButton.transform.localPosition = new Vector3(0, -48.7f, 0);
                settingButton.transform.localPosition = new Vector3(0, -141.7f, 0);

                Sequence sequence = DOTween.Sequence();
                // The sequence waits for the buttons' 0.3 s moves before fading the menu out over
                // 0.1 s.
                sequence.AppendInterval(0.3f);
                sequence.Append(menuCg.DOFade(0, 0.1f));
                // The mask fades over the same 0.3 s and is deactivated on completion, so it
                // disappears only after its fade.
                mask.DOFade(0, 0.3f).onComplete = () =>
                {
                    maskObject.SetActive(false);
                };

                //设定前与设定后的位置距离
                profileButton.transform.DOLocalMoveY(-509, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
                collectionButton.transform.DOLocalMoveY(-411, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
                inviteButton.transform.DOLocalMoveY(-313, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
                facebookButton.transform.DOLocalMoveY(-215, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
                settingButton.transform.DOLocalMoveY(-122, 0.3f, false).SetRelative().SetEase(Ease.OutBack);
                DOTween.Play(sequence);
                // isOut flips at once rather than after the animations, so a second click during
                // the 0.3 s reverses straight away.
                isOut = true;
                InviteInfoManager.isOpen = false;
                inviteInfoManager.ShowInfoItem();
            }
        }
    }

    /// <summary>
    /// Opens the First window under MainCanvas; unlike the menu openers, it plays no pop-in
    /// animation and leaves the menu as it is.
    /// </summary>
    public void OnFristStoryClickBtn()
    {
        WindowMgr.GetInstance().openWindow("MainCanvas", "First");


    }

    public void OnSecondStoryClickBtn()
    {
        WindowMgr.GetInstance().openWindow("MainCanvas", "Second");
    }

    /// <summary>
    /// Same fade sequence as the first-load branch of TweenShow1, for callers outside the intro.
    /// </summary>
    public void HideTeachingCanvas()
    {
        canvasGroup.DOFade(0, 0.5f).onComplete = () =>
        {
            mainCanvasGroup.DOFade(1, 0).onComplete = () =>
            {
                teachingCanvas.SetActive(false);
            };
        };
    }

    /// <summary>
    /// Reached through the Invoke string in TweenShow; the argument names the loading panel's
    /// parent.
    /// </summary>
    private void ShowLoadWaitPanel()
    {
        LoadWaitingPanel.ShowLoadWaitingPanel("LoadWaitPanelParent");
    }
    #endregion





	/// <summary>
	/// Inspector-assigned; MBG and selectPanel are shown on first load, and MBG is hidden
	/// otherwise.
	/// </summary>
	public CanvasGroup MBG;
    public CanvasGroup selectPanel;
    public CanvasGroup Logo;

}
