/*
 * Confirmation dialog whose confirm action is supplied by the caller through Init, while the back
 * button closes it through WindowMgr.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTitle : MonoBehaviour {
	//消息内容
	[SerializeField]
	private Text infoText;
	//确认按钮
	[SerializeField]
	private Button confirmButton;

	[SerializeField]
	private Button backButton;

	private GameObject mainGame;
	private Transform endTitle;
	private Transform AdvUI;
	//背景板
	public GameObject BG;

	void Start()
	{
		AdvUI = GameObject.Find ("Canvas-AdvUI").transform;
		Vector2 size = AdvUI.GetComponent<RectTransform> ().sizeDelta;
		Debug.LogError (size);
		// Stretches the backdrop to the size of Canvas-AdvUI so it covers the whole canvas.
		BG.GetComponent<RectTransform> ().sizeDelta = size;
		backButton.onClick.AddListener (Close);
	}

	public void Init(string info,UnityEngine.Events.UnityAction ClickEvent)
	{
		infoText.text = info;
		// Clearing first means a reused dialog runs only the latest callback; the confirm button
		// does not close the dialog itself.
		confirmButton.onClick.RemoveAllListeners ();
		confirmButton.onClick.AddListener (ClickEvent);
		this.gameObject.GetComponent<PopWindowAnimator> ().ShowWindow ();

	}

	void Close()
	{
		WindowMgr.GetInstance ().delete ("MessageTitle");

		this.gameObject.GetComponent<PopWindowAnimator> ().HideWindow ();
	}
}
