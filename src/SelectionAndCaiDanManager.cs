/*
 * Handles a paid jump button. On start it locates the MainGame CaiDanAndDiaManager, the diamond
 * balance text, the consume popup and the recharge popup. On pointer down it disables the Button
 * and opens the recharge popup if the balance is below the cost. On click it shows the spent
 * amount through ConsumeDiaTweenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utage;

public class SelectionAndCaiDanManager : MonoBehaviour, IPointerDownHandler 
{
    public int consumeDiaNum;//每次跳转消耗的钻石数

    [SerializeField]
    Text spentNumText;
    GameObject advUI;
    Transform consumeDia;
    CaiDanAndDiaManager mainGame;
    [SerializeField]
    Text leftDiaNum;

    [SerializeField]
    RechangeCtr notEnough;

    GameObject Dia;
    void Awake()
    {
    }

    void Start()
    {
        // Both tutorial branches reset currentTime and set the menu lock. Only the tutorial case
        // also shows Dia with raycasts off, and only the other case resets testTime.
        mainGame = GameObject.Find("MainGame").GetComponent<CaiDanAndDiaManager>();

        if (PlayerPrefs.GetInt("Tutorials") == 1)
        {
            mainGame.currentTime = 0;
            mainGame.isLockCaidan = true;
            Dia = mainGame.transform.Find("Dia").gameObject;
            Dia.SetActive(true);
            Dia.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        if (PlayerPrefs.GetInt("Tutorials") != 1)
        {
            mainGame.currentTime = 0;
            mainGame.isLockCaidan = true;
            CaiDanAndDiaManager.instance.testTime = 0;
        }

        advUI = GameObject.Find("Canvas-AdvUI");
        consumeDia = advUI.transform.Find("ConsumeDia");

        // Replaces any inspector value for the cost, and the serialized balance text, with what is
        // found here. int.Parse throws on non-numeric text.
        consumeDiaNum = int.Parse(spentNumText.text);
        leftDiaNum = GameObject.Find("Canvas-AdvUI/MainGame/Dia/Text").GetComponent<Text>();

        notEnough = advUI.transform.Find("NotEnough").GetComponent<RechangeCtr>();
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        int leftNum = int.Parse(leftDiaNum.text);

        bool isShowRechange = leftNum < consumeDiaNum;

        if (isShowRechange)
        {
            gameObject.GetComponent<Button>().enabled = false;
            Debug.LogError("isShowRechange  " + gameObject.GetComponent<Button>().enabled + "弹出余额不足界面");

            notEnough.gameObject.SetActive(true);
            notEnough.gameObject.GetComponent<PopWindowAnimator>().ShowWindow();
        }
        else
        {
            gameObject.GetComponent<Button>().enabled = true;
        }
    }

    /// <summary>
    /// Outside the tutorial the lock is cleared at once, and type 1 selects the diamond icon.
    /// ConsumeDiaTweenManager also clears the lock when its popup closes.
    /// </summary>
    public void OnConsumeClick()
    {
        if (PlayerPrefs.GetInt("Tutorials") != 1)
        {
            mainGame.isLockCaidan = false;
        }


        consumeDia.gameObject.SetActive(true);
        consumeDia.gameObject.GetComponent<ConsumeDiaTweenManager>().ShowDiaNum(consumeDiaNum.ToString(), 1);
    }

}
