/*
 * Wires a popup's confirm and cancel buttons. Start caches MainCanvas and its ConfigMain child.
 * Cancel hides this popup through its PopWindowAnimator, then activates ConfigMain and shows it
 * through its own animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationNotice : MonoBehaviour {

    public Button Confirm;
    public Button Cancle;

    private Transform MainCanvas;
    private GameObject Cofig;
    // Use this for initialization
    void Start () {

        Confirm.onClick.AddListener(ConfirmBtn);
        Cancle.onClick.AddListener(CancleBtn);

        GameObject canvas = GameObject.Find("MainCanvas");
        if (canvas != null)
        {
            MainCanvas = canvas.transform;
            Cofig = MainCanvas.Find("ConfigMain").gameObject;
        }
    }
	
	void ConfirmBtn()
    {
     }

    /// <summary>
    /// 取消时 返回设置界面
    /// </summary>
    void CancleBtn()
    {
        gameObject.GetComponent<PopWindowAnimator>().HideWindow();
        // ConfigMain is looked up again on every cancel. This relies on Start having found
        // MainCanvas.
        Cofig = MainCanvas.Find("ConfigMain").gameObject;
        // The panel is activated before ShowWindow runs on it.
        Cofig.SetActive(true);
        Cofig.GetComponent<PopWindowAnimator>().ShowWindow();
    }
}
