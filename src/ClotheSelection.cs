/*
 * Drives an outfit-picking window for the current story. Three character roots form a carousel,
 * and each forward or backward step loads the current look into the next root, swaps in the chosen
 * hair or clothe sprite, slides that root in and makes it the current one. Choices live in
 * hairIndex and clotheIndex, which are read modulo the AvatorController lists. The chosen image
 * paths are kept in AvatorController statics and in PlayerPrefs keys prefixed with
 * ChapterEventNew.CurStoryName. Start must run first, since it finds the scene objects, lays out
 * the roots and restores the saved outfit; ShowClotheSelection then opens the window, and
 * HideWindow or ConfirmBtn closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class ClotheSelection : MonoBehaviour {
    private Canvas mainCanvas;
    /// <summary>
    /// face and cloth are reassigned by GetTargetSprite and ReviveClothe, so they point at the
    /// images of whichever root was last prepared, not at a fixed root.
    /// </summary>
    private Image face;
    private Image cloth;
    private Button forwardBtn;
    private Button backwardBtn;
    private Button sureBtn;
    private Image sureBtnImg;
    private Text sureBtnText;
    private CanvasGroup sureBtnCg;
    private Button closeBtn;
    private Toggle hairBtn;
    private Toggle clothBtn;
    /// <summary>
    /// 当前部件的类型
    /// </summary>
    private string typeName;
    /// <summary>
    /// 自身canvasGroup
    /// </summary>
    private CanvasGroup cg;
    /// <summary>
    /// 当前布局父物体
    /// </summary>
    [SerializeField]
    private List<GameObject> characterRootList;

    /// <summary>
    /// 当前的角色展示根节点
    /// </summary>
    private int curRootIndex;

    /// <summary>
    /// 左位置
    /// </summary>
    private Transform leftPos;
    /// <summary>
    /// 右位置
    /// </summary>
    private Transform rightPos;

    /// <summary>
    /// 实际序列号
    /// </summary>
    private int hairIndex;
    /// <summary>
    /// Both indexes grow without limit on forward steps and are reduced modulo the AvatorController
    /// list sizes only when read; a backward step from 0 jumps to the last entry.
    /// </summary>
    private int clotheIndex;

    [SerializeField]
    private GameObject instructPanel;

    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private Toggle[] toggleArray;

    /// <summary>
    /// 闪光特效背景
    /// </summary>
    private CanvasGroup effectImgCanvas;

    private GameObject diamondCost;

    private GameObject BgEffect;

    private GameObject PaidClotheEffect;

    private GameObject PaidClotheEffectTwo;

    /// <summary>
    /// Select clears this and ResetPress sets it again at the end of the slide tween, so one
    /// carousel move must finish before another can start.
    /// </summary>
    private bool canPress = true;

    [SerializeField]
    private ConsumeDiaTweenManager Cdtm;

    private GraphicRaycaster graphicRaycaster;

    [SerializeField]
    private Text DiamondCost; // 消耗的钻石数量

    [SerializeField]
    private Text DiamondInfo; // 本地钻石数量

    [SerializeField]
    private RechangeCtr notEnough;

    [SerializeField]
    private Transform consumeDia;

    [SerializeField]
    private GameObject childUI;

    private GameObject uiBtn;

    private GameObject childEffect;

    public Text AllDia;

    /// <summary>
    /// Static, so other scripts can read the root that MoveCharacterRoot last made current.
    /// </summary>
    public static Transform nextSprite;

    [SerializeField]
    private ParticleSystem paidEffectOne;

    [SerializeField]
    private ParticleSystem paidEffectTwo;

    /// <summary>
    /// Sizes each root to 1.67 times the root canvas width and puts the left and right slots 1.03
    /// widths off center. With a 1000-wide canvas, each root is 1670 wide and the slots sit at x
    /// -1030 and 1030. Roots 0 and 2 start in those slots and root 1 stays where it is. It needs
    /// leftPos and rightPos, so Start calls it only after finding them.
    /// </summary>
    private void InitClothItemSize()
    {
        for (int i = 0; i < characterRootList.Count; i++)
        {
            RectTransform rt = characterRootList[i].GetComponent<RectTransform>();
            // 注意宽屏为4:3  比例为1.6:1 缩放宽高比
            rt.sizeDelta = new Vector2((CanvasTool.RootCanvas.sizeDelta.x) * 1.67f, rt.sizeDelta.y);
        }

        leftPos.localPosition = new Vector2(-(CanvasTool.RootCanvas.sizeDelta.x) * 1.03f, leftPos.localPosition.y);
        rightPos.localPosition = new Vector2((CanvasTool.RootCanvas.sizeDelta.x) * 1.03f, rightPos.localPosition.y);

        // Only the x comes from the slots; both side roots get the same y of 18.2.
        characterRootList[0].transform.localPosition = new Vector2(leftPos.localPosition.x, 18.2f);
        characterRootList[2].transform.localPosition = new Vector2(rightPos.localPosition.x, 18.2f);
    }

    /// <summary>
    /// Distance of one relative DOMoveX slide, set in Start.
    /// </summary>
    float moveLength;

    private ParameManager pm;

	// Use this for initialization
    void Start()
    {
        ClotheDataManager.InitListData();

        // The slot offset divided by 100, used as a relative world-space move; a 1000-wide canvas
        // gives 10.3.
        moveLength = (CanvasTool.RootCanvas.sizeDelta.x) * 1.03f/100;

        childUI = GameObject.Find("UIContent");
        uiBtn = GameObject.Find("UI-Btn");
        childEffect = GameObject.Find("Effect");

        // AllDia is looked up only when the Tutorials flag is not 1; otherwise it keeps its
        // serialized value.
        if (PlayerPrefs.GetInt("Tutorials") != 1)
        {
            AllDia = GameObject.Find("MainGame/Dia/Text").GetComponent<Text>();
        }

        // Saved indexes are per story; a missing key yields 0, the first entry.
        hairIndex = PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "hairIndex");
        clotheIndex = PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "clotheIndex");

        typeName = "Clothe";

        // These start on root 1, the center root, and are replaced later by GetTargetSprite and
        // ReviveClothe.
        face = GameObject.Find("UIContent/ScrollRect/Content/CharacterRoot1/Face").GetComponent<Image>();
        cloth = GameObject.Find("UIContent/ScrollRect/Content/CharacterRoot1/Body").GetComponent<Image>();

        forwardBtn = GameObject.Find("UIContent/SelectBtn/Right").GetComponent<Button>();
        backwardBtn = GameObject.Find("UIContent/SelectBtn/Left").GetComponent<Button>();


        sureBtn = GameObject.Find("UI-Btn/SureBtn").GetComponent<Button>();
        sureBtn.onClick.AddListener(ConfirmBtn);
        sureBtnImg = sureBtn.gameObject.GetComponent<Image>();

        diamondCost = GameObject.Find("UI-Btn/SureBtn/DiamondCost");

        sureBtnText = GameObject.Find("UI-Btn/SureBtn/Text").GetComponent<Text>();
        sureBtnCg = sureBtn.gameObject.GetComponent<CanvasGroup>();


        closeBtn = GameObject.Find("UI-Btn/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(HideWindow);
        cg = this.GetComponent<CanvasGroup>();

        leftPos = GameObject.Find("UIContent/LeftPos").GetComponent<Transform>();
        rightPos = GameObject.Find("UIContent/RightPos").GetComponent<Transform>();

        // Must follow the leftPos and rightPos lookups above.
        InitClothItemSize();


        effectImgCanvas = GameObject.Find("UIContent/EffectBg").GetComponent<CanvasGroup>();


        // This raycaster is switched on and off with the window, so the hidden UI takes no clicks.
        graphicRaycaster = GameObject.Find("UIContent").GetComponent<GraphicRaycaster>();
        BgEffect = GameObject.Find("Effect/BgEffect");

        PaidClotheEffect = GameObject.Find("Effect/PaidClotheEffect");

        PaidClotheEffectTwo = GameObject.Find("Effect/PaidClotheEffectTwo");

        // The canvas stays disabled until ShowClotheSelection turns it on.
        mainCanvas = this.GetComponent<Canvas>();
        mainCanvas.enabled = false;

        // Root 1 is the center one after InitClothItemSize, and ReviveClothe uses this index to
        // pick which root to dress.
        curRootIndex = 1;
        // InitClothe writes default paths on a story's first visit, so it must come before
        // ReviveClothe, which reads the saved clothe path.
        InitClothe();

        ReviveClothe();

        ShutEffect();

        // Start leaves the window hidden; ShowClotheSelection reverses these three calls.
        childUI.SetActive(false);
        childEffect.SetActive(false);
        uiBtn.SetActive(false);
        // pm is used only by SendConsumeInfo to charge diamonds.
        pm = GameObject.Find("LevelManager").GetComponent<ParameManager>();
    }

    /// <summary>
    /// 打开界面特效
    /// </summary>
    void OpenEffect()
    {
        // The background effect always turns on. The paid effects start looping only when the
        // current outfit (clotheIndex modulo the clothe list size) is paid and not yet in
        // boughtList. With 4 outfits and clotheIndex 5, entry 1 is checked.
        BgEffect.SetActive(true);

        if (AvatorController.isPaidList[clotheIndex %
            AvatorController.clotheList.Count] == true && AvatorController.boughtList[clotheIndex %
            AvatorController.clotheList.Count] == false)
        {
            PaidClotheEffect.SetActive(true);
            PaidClotheEffectTwo.SetActive(true);

            paidEffectOne.loop = true;
            paidEffectTwo.loop = true;

            paidEffectOne.Play();
            paidEffectTwo.Play();
        }
        else
        {
            paidEffectOne.loop = false;
            paidEffectTwo.loop = false;
        }
    }

    /// <summary>
    /// 关闭界面特效
    /// </summary>
    void ShutEffect()
    {
        // Each effect is switched off only if it is active; the particle loop flags are left as
        // they are.
        if (BgEffect.activeSelf) BgEffect.SetActive(false);

        if (PaidClotheEffect.activeSelf) PaidClotheEffect.SetActive(false);

        if (PaidClotheEffectTwo.activeSelf) PaidClotheEffectTwo.SetActive(false);
    }

    private void InitClothe()
    {
        // A zero flag means this story was never set up: default image paths are stored, the flag
        // is raised and the instruction panel is shown. Otherwise the saved paths are copied into
        // the AvatorController statics and the panel is hidden.
        if (PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "InitCloth") == 0)
        {
            PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "backHairPath", "ChangeClothe/BackHair/Null");
            PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "bodyPath", "ChangeClothe/Body/Ami_body");
            PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "clothePath", "ChangeClotheOther/Actress/body/101nvzhubody1");
            PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "hairPath", "ChangeClotheOther/Actress/face/101nvzhuface1");
            PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "InitCloth", 1);

            instructPanel.GetComponent<CompleteBg>().OnInitComBg();

            instructPanel.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            instructPanel.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

        }

        else
        {
            AvatorController.BackHairImgPath = PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "backHairPath");
            AvatorController.BodyImgPath = PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "bodyPath");
            AvatorController.ClotheImgPath = PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "clothePath");
            AvatorController.HairImgPath = PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "hairPath");

            instructPanel.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            instructPanel.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // 路线3的套装费钻
        if (AvatorController.isPaidList[clotheIndex %
            AvatorController.clotheList.Count] == true && AvatorController.boughtList[clotheIndex %
            AvatorController.clotheList.Count] == false)
        {
            // Paid and not yet bought: the button switches to the paid look and both particle
            // systems loop. Otherwise the plain look is set and looping stops.
            ChangeConfirmBtnImg(true);

            paidEffectOne.loop = true;
            paidEffectTwo.loop = true;

            paidEffectOne.Play();
            paidEffectTwo.Play();
        }
        else
        {
            ChangeConfirmBtnImg(false);

            paidEffectOne.loop = false;
            paidEffectTwo.loop = false;
        }
    }

    public void HideInstructPanel()
    {
        // Unity's object test skips a destroyed panel. Raycasts go off at once, so the panel stops
        // catching clicks while it is still fading out over 0.3 seconds.
        if (instructPanel)
        {
            instructPanel.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
            instructPanel.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    #region Init

    /// <summary>
    /// Toggle handler. When on, edits go to hair and the toggle gets the highlighted sprite at
    /// scale 1.2; when off, typeName falls back to Clothe and the toggle returns to normal.
    /// </summary>
    private void hairChange(bool value)
    {
        if(value)
        {
            typeName = "Hair";
            hairBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("popWindow/purple_button");
            hairBtn.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        else
        {
            typeName = "Clothe";
            hairBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("progress_card/button");
            hairBtn.gameObject.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Mirror of hairChange: when on, edits go to clothes; when off, typeName falls back to Hair.
    /// </summary>
    private void clothChange(bool value)
    {
        if(value)
        {
            typeName = "Clothe";
            clothBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("popWindow/purple_button");
            clothBtn.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        else
        {
            typeName = "Hair";
            clothBtn.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("progress_card/button");
            clothBtn.gameObject.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 重置可以点击的状态
    /// </summary>
    private void ResetPress()
    {
        canPress = true;
    }

    #endregion

    #region RotateCharacter

    /// <summary>
    /// GetTargetSprite first copies the current look into the next root and points face and cloth
    /// at it. Only the chosen part is then replaced, so the other part keeps its current image.
    /// After that the root slides in and the confirm button refreshes. A call while a slide is
    /// running returns at once, and callBack runs only after the slide ends.
    /// </summary>
    public void Select(bool isForward, TweenCallback callBack)
    {
        if (!canPress) return;

        canPress = false;

        //根据根物体进行索引的移动找到下一个物体的图片

        GetTargetSprite(isForward);

        //设置实际值
        if (typeName.Equals("Hair"))
        {
            // Forward example with 3 hair entries and hairIndex 2: the sprite for (2+1)%3 = 0 is
            // shown and hairIndex becomes 3.
            if (isForward)
            {
                face.sprite = AvatorController.getHairSprite((hairIndex + 1) % AvatorController.hairList.Count);
                hairIndex = hairIndex + 1;
            }
            else
            {
                // Backward from 0 wraps to the last entry. Otherwise the index drops by one and
                // the modulo maps large values back into range: 4 with 3 entries shows entry 0.
                if (hairIndex == 0)
                {
                    face.sprite = AvatorController.getHairSprite(AvatorController.hairList.Count - 1);
                    hairIndex = AvatorController.hairList.Count - 1;
                }

                else
                {
                    face.sprite = AvatorController.getHairSprite((hairIndex - 1) % AvatorController.hairList.Count);
                    hairIndex = hairIndex - 1;
                }
            }
        }
        else if (typeName.Equals("Clothe"))
        {
            // Same stepping as for hair, on clotheIndex and the clothe list.
            if (isForward)
            {
                cloth.sprite = AvatorController.getClothSprite((clotheIndex + 1) % AvatorController.clotheList.Count);
                clotheIndex = clotheIndex + 1;
            }
            else
            {
                if (clotheIndex == 0)
                {
                    cloth.sprite = AvatorController.getClothSprite(AvatorController.clotheList.Count - 1);
                    clotheIndex = AvatorController.clotheList.Count - 1;
                }

                else
                {
                    cloth.sprite = AvatorController.getClothSprite((clotheIndex - 1) % AvatorController.clotheList.Count);
                    clotheIndex = clotheIndex - 1;
                }
            }
        }

        // ResetPress and callBack are queued on this slide, so canPress comes back only when the
        // slide ends.
        MoveCharacterRoot(isForward, callBack);

        SureBtnMotion();
    }

    /// <summary>
    /// Fades out in 0.25 s, holds at zero for 0.2 s, then snaps back in 0.05 s.
    /// </summary>
    private void MoveAni(CanvasGroup canvasGroup)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(canvasGroup.DOFade(0, 0.25f));
        seq.Append(canvasGroup.DOFade(0, 0.2f));
        seq.Append(canvasGroup.DOFade(1, 0.05f));
    }

    /// <summary>
    /// Same as the paid branch of ChangeInfo but with no else, so a free or bought outfit leaves
    /// the effects as they are. The 2-second lifetime restores the long emission that
    /// ShutDowPaidEffect shortened.
    /// </summary>
    public void OpenPaidEffect()
    {
        if (AvatorController.isPaidList[clotheIndex %
            AvatorController.clotheList.Count] == true && AvatorController.boughtList[clotheIndex %
            AvatorController.clotheList.Count] == false)
        {
            ChangeConfirmBtnImg(true);

            PaidClotheEffect.SetActive(true);
            PaidClotheEffectTwo.SetActive(true);

            paidEffectOne.loop = true;
            paidEffectTwo.loop = true;

            paidEffectOne.startLifetime = 2f;
            paidEffectTwo.startLifetime = 2f;

            paidEffectOne.Play();
            paidEffectTwo.Play();
        }
    }

    public void ShutDowPaidEffect()
    {
        // Returns if neither system loops, meaning they are already shut down. Otherwise looping
        // stops and each system restarts once with a 0.1-second lifetime, so the last burst dies
        // out almost at once.
        if (!paidEffectOne.loop && !paidEffectTwo.loop) return;

        paidEffectOne.loop = false;
        paidEffectTwo.loop = false;

        paidEffectOne.startLifetime = 0.1f;
        paidEffectTwo.startLifetime = 0.1f;
        
        paidEffectOne.Play();
        paidEffectTwo.Play();
    }

    /// <summary>
    /// 改变确定按钮的显示
    /// </summary>
    private void ChangeInfo()
    {
        // SureBtnMotion calls this while the button is faded out, so the sprite, label and effects
        // change unseen. The toggle for the clothe slot is then switched on; toggleArray needs at
        // least as many entries as the clothe list.
        if (AvatorController.isPaidList[clotheIndex %
            AvatorController.clotheList.Count] == true && AvatorController.boughtList[clotheIndex %
            AvatorController.clotheList.Count] == false)
        {
            ChangeConfirmBtnImg(true);

            PaidClotheEffect.SetActive(true);
            PaidClotheEffectTwo.SetActive(true);

            paidEffectOne.loop = true;
            paidEffectTwo.loop = true;

            paidEffectOne.startLifetime = 2f;
            paidEffectTwo.startLifetime = 2f;

            paidEffectOne.Play();
            paidEffectTwo.Play();
        }

        else
        {
            ChangeConfirmBtnImg(false);

            paidEffectOne.loop = false;
            paidEffectTwo.loop = false;
        }

        toggleArray[clotheIndex % AvatorController.clotheList.Count].isOn = true; 
    }

    /// <summary>
    /// 确认目标物体
    /// </summary>
    /// <param name="isForward"></param>

    private void GetTargetSprite(bool isForward)
    {
        // step is the direction through the root list: a forward move goes to the lower index.
        int step = 0, nextIndex = 0;

        //按移动方向确定符号位
        if (isForward)
        {
            step = -1;
        }
        else
        {
            step = 1;
        }
        //得到变化后的下标
        if (curRootIndex + step < 0)
        {
            // Indexes wrap across the three roots: 0 going forward gives 2, 2 going backward gives
            // 0, and 1 gives 0 or 2.
            nextIndex = 2;
        }
        else if (curRootIndex + step > 2)
        {
            nextIndex = 0;
        }
        else
        {
            nextIndex = curRootIndex + step;
        }

        // Both images of the target root first get the current hair and clothe paths; Select then
        // overwrites the part being changed.
        string basicInfo = string.Format("UIContent/ScrollRect/Content/CharacterRoot{0}/", nextIndex);
        //确定从属root的图片组件
        face = GameObject.Find(basicInfo + "Face").GetComponent<Image>();
        face.sprite = Resources.Load<Sprite>(AvatorController.HairImgPath);
        cloth = GameObject.Find(basicInfo + "Body").GetComponent<Image>();
        cloth.sprite = Resources.Load<Sprite>(AvatorController.ClotheImgPath);
    }

    /// <summary>
    /// 根物体进行移动
    /// </summary>
    /// <param name="isForward"></param>
    private void MoveCharacterRoot(bool isForward, TweenCallback callBack)
    {
        // Forward: the current root snaps to the right slot and ResetRootPos parks the third root
        // at the left slot. The target (one index lower, 0 wrapping to 2) restores X scale 1 in
        // 0.1 s, then slides right by moveLength over moveSpeed seconds. With curRootIndex 1, the
        // target is root 0, which starts in the left slot. Backward mirrors this with the left
        // slot and a leftward slide.
        if (isForward)
        {
            characterRootList[curRootIndex].transform.position = rightPos.position;
            characterRootList[curRootIndex].GetComponent<CanvasGroup>().alpha = 1;
            ResetRootPos(isForward);
            if (curRootIndex == 0)
            {
                Sequence sq = DOTween.Sequence();
                sq.Append(characterRootList[2].transform.DOScaleX(1,0.1f));
                sq.Append(characterRootList[2].transform.DOMoveX(moveLength, moveSpeed).SetRelative().SetEase(Ease.OutQuint));
                sq.AppendCallback(ResetPress);
                sq.AppendCallback(callBack);
                sq.Play();
                // curRootIndex changes at once, before the tween runs; canPress blocks another
                // step until the tween ends.
                curRootIndex = 2;
            }
            else
            {
                Sequence sq = DOTween.Sequence();
                sq.Append(characterRootList[curRootIndex - 1].transform.DOScaleX(1, 0.1f));
                sq.Append(characterRootList[curRootIndex - 1].transform.DOMoveX(moveLength, moveSpeed).SetRelative().SetEase(Ease.OutQuint));
                sq.AppendCallback(ResetPress);
                sq.AppendCallback(callBack);
                sq.Play();
                curRootIndex -= 1;
            }
        }
        else
        {
            characterRootList[curRootIndex].transform.position = leftPos.position;
            characterRootList[curRootIndex].GetComponent<CanvasGroup>().alpha = 1;
            ResetRootPos(isForward);
            if (curRootIndex == 2)
            {
                Sequence sq = DOTween.Sequence();
                sq.Append(characterRootList[0].transform.DOScaleX(1, 0.1f));
                sq.Append(characterRootList[0].transform.DOMoveX(-moveLength, moveSpeed).SetRelative().SetEase(Ease.OutQuint));
                sq.AppendCallback(ResetPress);
                sq.AppendCallback(callBack);
                sq.Play();
                curRootIndex = 0;
            }
            else
            {
                Sequence sq = DOTween.Sequence();
                sq.Append(characterRootList[curRootIndex + 1].transform.DOScaleX(1, 0.1f));
                sq.Append(characterRootList[curRootIndex + 1].transform.DOMoveX(-moveLength, moveSpeed).SetRelative().SetEase(Ease.OutQuint));
                sq.AppendCallback(ResetPress);
                sq.AppendCallback(callBack);
                sq.Play();
                curRootIndex += 1;
            }
        }
        // Set after curRootIndex changes, so it is the root now sliding in.
        nextSprite = characterRootList[curRootIndex].transform;
    }

    /// <summary>
    /// Moves the button to y = -(h-250)/100 and then to -(h-145)/100, where h is half the root
    /// canvas height; a 1920-high canvas gives -7.1 then -8.15. At the same time it fades out over
    /// 0.3 s, runs ChangeInfo while invisible and fades back in.
    /// </summary>
    private void SureBtnMotion()
    {
        Sequence sq = DOTween.Sequence();
        float height = CanvasTool.RootCanvas.sizeDelta.y/2;
        // 验证后的测试值
        sq.Append(sureBtn.transform.DOMoveY(-(height - 250) / 100, 0.3f));
        sq.Append(sureBtn.transform.DOMoveY(-(height - 145) / 100, 0.3f));
        sq.Play();
        Sequence sq2 = DOTween.Sequence();
        sq2.Append(sureBtnCg.DOFade(0, 0.3f));
        sq2.AppendCallback(ChangeInfo);
        sq2.Append(sureBtnCg.DOFade(1, 0.3f));
        sq2.Play();
    }

    /// <summary>
    /// Fixed-position form of the same motion: up to -3.9 while fading out.
    /// </summary>
    private void MoveUp()
    {
        // 验证后的测试值
        sureBtn.transform.DOMoveY(-3.9f, 0.3f);
        sureBtnCg.DOFade(0, 0.3f);
    }

    /// <summary>
    /// Fixed-position form: down to -4.945 while fading in.
    /// </summary>
    private void MoveDown()
    {
        // 验证后的测试值
        sureBtn.transform.DOMoveY(-4.945f, 0.3f);
        sureBtnCg.DOFade(1, 0.3f);
    }

    /// <summary>
    /// Parks the root that is neither current nor target: forward puts index+1 (2 wraps to 0) at
    /// the left slot, and backward puts index-1 (0 wraps to 2) at the right slot. It is called with
    /// the old curRootIndex, before MoveCharacterRoot changes it.
    /// </summary>
    private void ResetRootPos(bool isForward)
    {
        if (isForward)
        {
            if (curRootIndex == 2)
            {
                characterRootList[0].transform.position = leftPos.position;
            }
            else
            {
                characterRootList[curRootIndex + 1].transform.position = leftPos.position;
            }
        }
        else
        {
            if (curRootIndex == 0)
            {
                characterRootList[2].transform.position = rightPos.position;
            }
            else
            {
                characterRootList[curRootIndex - 1].transform.position = rightPos.position;
            }
        }
    }

    #endregion

    #region Confirm

    public void ConfirmBtn()
    {
        // Whether to charge is read from the button sprite's name, which ChangeConfirmBtnImg sets,
        // so it follows the paid look rather than the lists. The shown diamond count drops by 150
        // locally; int.Parse throws if DiamondInfo does not hold an integer.
        if(sureBtnImg.sprite.name == "outfit_paid_option")
        {
            SendConsumeInfo();

            consumeDia.gameObject.SetActive(true);
            consumeDia.gameObject.GetComponent<ConsumeDiaTweenManager>().ShowDiaNum(DiamondCost.text, 1, null);

            DiamondInfo.text = (int.Parse(DiamondInfo.text) - 150).ToString();
        }

        ShowEffectImg();

        // The current paths and the raw clotheIndex are saved for this story; readers take the
        // index modulo the list size.
        PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "backHairPath", AvatorController.BackHairImgPath);
        PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "bodyPath", AvatorController.BodyImgPath);
        PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "clothePath", AvatorController.ClotheImgPath);
        PlayerPrefs.SetString(ChapterEventNew.CurStoryName + "hairPath", AvatorController.HairImgPath);

        PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "clotheIndex", clotheIndex);

        GameObject.Find("Nvzhu").GetComponentInChildren<Utage.AvatarImage>().HasChanged = true;

        // A paid outfit not yet bought is marked bought, and the window stays open with the plain
        // button and the paid effects off. Any other outfit closes the window.
        if (AvatorController.isPaidList[clotheIndex %
            AvatorController.clotheList.Count] == true && AvatorController.boughtList[clotheIndex %
            AvatorController.boughtList.Count] == false)
        {
            ChangeConfirmBtnImg(false);
            AvatorController.boughtList[clotheIndex % AvatorController.clotheList.Count] = true;
            PaidClotheEffect.SetActive(false);
            PaidClotheEffectTwo.SetActive(false);
        }
        else
        {
            ShutEffect();
            HideWindow();
        }
    }

    #endregion

    /// <summary>
    /// Hides the child objects and effects and turns off raycasts and the canvas right away, while
    /// the canvas group's alpha fades to 0 over 0.5 s.
    /// </summary>
    private void HideWindow()
    {
        childUI.SetActive(false);
        childEffect.SetActive(false);
        uiBtn.SetActive(false);
        ShutEffect();

        cg.DOFade(0, 0.5f);
        cg.blocksRaycasts = false;
        graphicRaycaster.enabled = false;
        mainCanvas.enabled = false;
        closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示闪光背景图片特效
    /// </summary>
    public void ShowEffectImg()
    {
        // Flashes the effect background in over 0.1 s, then fades it out over 0.4 s.
        Sequence sq = DOTween.Sequence();
        sq.Append(effectImgCanvas.DOFade(1, 0.1f));
        sq.Append(effectImgCanvas.DOFade(0, 0.4f));
    }

    /// <summary>
    /// 修正确认按钮的显示
    /// </summary>
    /// <param name="isPaid"></param>
    public void ChangeConfirmBtnImg(bool isPaid)
    {
        // The paid look and diamond cost show only when isPaid is true and the 101_ch2_dia_3 key
        // is not yet in ProgressManager.isPass. Once SendConsumeInfo adds that key, every outfit
        // gets the plain look. The label is customName at clotheIndex modulo the customName count.
        string imgPath = null;

        if (isPaid && !ProgressManager.isPass.Contains("101_ch2_dia_3"))
        {
            imgPath = "ChangeClothe/Other/" + "outfit_paid_option";
            diamondCost.SetActive(true);
        }
        else
        {
            imgPath = "ChangeClothe/Other/" + "outfit_options";
            diamondCost.SetActive(false);
        }

        sureBtnImg.sprite = Resources.Load<Sprite>(imgPath);
        sureBtnText.text = AvatorController.customName[clotheIndex % AvatorController.customName.Count];
    }

    /// <summary>
    /// 打开服装选项界面的口
    /// </summary>
    public void ShowClotheSelection()
    {
        childUI.SetActive(true);
        childEffect.SetActive(true);
        uiBtn.SetActive(true);

        // Refreshes the shown diamond count from GetProperty each time the window opens, replacing
        // any local deduction ConfirmBtn made.
        DiamondInfo.text = GetProperty.instatce.dianum;

        // Optional button: when assigned, it is made visible and clickable, and the story's
        // InitStoryClothe flag is set to 1.
        if (changeClotheBtn != null)
        {
            changeClotheBtn.GetComponent<CanvasGroup>().alpha = 1;
            changeClotheBtn.GetComponent<CanvasGroup>().blocksRaycasts = true;

            //元素界面初始值
            PlayerPrefs.SetInt(ChapterEventNew.CurStoryName + "InitStoryClothe", 1);
        }

        // Undoes HideWindow, then OpenEffect starts the effects for the current outfit.
        cg.DOFade(1, 0.3f);
        cg.blocksRaycasts = true;
        graphicRaycaster.enabled = true;
        mainCanvas.enabled = true;
        closeBtn.gameObject.SetActive(true);
        OpenEffect();
    }

    [SerializeField]
    private GameObject changeClotheBtn;

    /// <summary>
    /// 还原服装
    /// </summary>
    private void ReviveClothe()
    {
        // Dresses the current root, found by a name-only path, with a fixed default face and the
        // saved clothe path. It relies on InitClothe having stored that path.
        string basicInfo = string.Format("CharacterRoot{0}/", curRootIndex);
        //设置新的图片
        face = GameObject.Find(basicInfo + "Face").GetComponent<Image>();
        face.sprite = Resources.Load<Sprite>("ChangeClotheOther/Actress/face/101nvzhuface1");
        cloth = GameObject.Find(basicInfo + "Body").GetComponent<Image>();
        cloth.sprite = Resources.Load<Sprite>(PlayerPrefs.GetString(ChapterEventNew.CurStoryName + "clothePath"));
    }

    private void SendConsumeInfo()
    {
        // Charges at most once per story for the 101_ch2_dia_3 key. If this story's list already
        // holds the key, nothing happens; otherwise the key is added to the story's list and to
        // isPass, and ParameManager.CostDia is called with it. ConfirmBtn calls this before it
        // shows the diamond animation.
        if(ProgressManager.selectionId.ContainsKey(ChapterEventNew.CurStoryName))
        {
            if (ProgressManager.selectionId[ChapterEventNew.CurStoryName].Contains("101_ch2_dia_3")) return;
            else
            {
                ProgressManager.selectionId[ChapterEventNew.CurStoryName].Add("101_ch2_dia_3");
                ProgressManager.isPass.Add("101_ch2_dia_3");
                pm.CostDia("101_ch2_dia_3");
            }
        }

        else
        {
            // The story gets a list of its own; isPass keeps every story's keys.
            ProgressManager.isPass.Add("101_ch2_dia_3");
            ProgressManager.selectionId.Add(ChapterEventNew.CurStoryName, new List<string> { "101_ch2_dia_3" });

            pm.CostDia("101_ch2_dia_3");
        }
    }
}
