/*
 * A dialog with two buttons. Cancel closes the "ReChangeDia" window, recharge adds 99 to
 * CofAndDia.instance.diamondNum and destroys this object, and both clear
 * TestRecieveMessage.instance.isWait.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReChangeDia : MonoBehaviour 
{
	public Button cancelBtn;
	public Button rechangeBtn;
    private static bool isChangeWait = false;
	// Use this for initialization
	void Start () 
    {
        // If either button is unassigned, the scene lookup replaces both of them.
        if (cancelBtn == null || rechangeBtn == null)
        {
            cancelBtn = GameObject.Find("CancelBtn").GetComponent<Button>();
            rechangeBtn = GameObject.Find("RechangeBtn").GetComponent<Button>();
        }
        cancelBtn.onClick.AddListener(OnCancelBtnClick);
        rechangeBtn.onClick.AddListener(OnRechangeClickBtn);


    }
	
	private void OnCancelBtnClick()
	{
        WindowMgr.GetInstance().closeWindow("ReChangeDia");
        TestRecieveMessage.instance.isWait = false;
	}

	private void OnRechangeClickBtn()
	{
        CofAndDia.instance.diamondNum += 99;
        TestRecieveMessage.instance.isWait = false;
        Destroy(this.gameObject);
	}
    private void OnDestroy()
    {
        // Runs on any destruction, including the recharge path.
        WindowMgr.GetInstance().clearCache();
    }
}
