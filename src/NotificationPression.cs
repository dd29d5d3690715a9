/*
 * Popup with confirm and cancel buttons; cancelling hides this window and opens the Config window
 * found under Canvas-AdvUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPression : MonoBehaviour {
	public Button Confirm;
	public Button Cancle;

	Transform Canvas_AdvUI;
	GameObject Cofig;

	// Use this for initialization
	void Start () 
	{
		Confirm.onClick.AddListener (ConfirmBtn);
		Cancle.onClick.AddListener (CancleBtn);
		// The scene needs an active object named Canvas-AdvUI with a child named Config; otherwise
		// Find returns null and this line throws.
		Canvas_AdvUI = GameObject.Find ("Canvas-AdvUI").transform;
		Cofig = Canvas_AdvUI.Find ("Config").gameObject;
	}

	void ConfirmBtn()
	{	
	}

	void CancleBtn()
	{
		gameObject.GetComponent<PopWindowAnimator> ().HideWindow ();
		Cofig.SetActive (true);
		Cofig.GetComponent<PopWindowAnimator> ().ShowWindow ();
	}
}
