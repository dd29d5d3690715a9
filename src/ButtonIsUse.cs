/*
 * On pointer down, checks whether this button shows the paid outfit sprite. If the diamond balance
 * is below the price in DiamondCost, it disables the Button and opens the recharge popup; a button
 * showing the free outfit sprite is re-enabled if it was disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonIsUse : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private Text DiamondCost;
    [SerializeField]
    private Text DiamondInfo;
    [SerializeField]
    private RechangeCtr notEnough;

    [SerializeField]
    private Transform consumeDia;

    public void OnPointerDown(PointerEventData eventdate)
    {
        if (gameObject.GetComponent<Button>().GetComponent<Image>().sprite.name == "outfit_paid_option")
        {
            // int.Parse throws on text that is not a whole number. E.g. a balance of 5 with a cost
            // of 10 disables the button, while a balance of 10 with a cost of 10 keeps it enabled.
            int leftNum = int.Parse(GetProperty.instatce.dianum);
            int consumeNum = int.Parse(DiamondCost.text);

            bool isShowRechange = leftNum < consumeNum ? true : false;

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
        if (gameObject.GetComponent<Button>().GetComponent<Image>().sprite.name == "outfit_options" && !gameObject.GetComponent<Button>().enabled)
        {
            gameObject.GetComponent<Button>().enabled = true;
        }
    }
}
