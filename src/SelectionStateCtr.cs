/*
 * When "DefiniteButton" is pressed, destroys the "LockConditional" object found at start and sends
 * Message_ChangeImage through the NotificationCentre singleton.
 */
using UnityEngine;
using Tangzx.ABSystem;
using UnityEngine.UI;

public class SelectionStateCtr : MonoBehaviour 
{
    Button certain;
    GameObject certainParent;
	void Start () 
    {
        if (certain == null)
        {            
            // The private field is unset at Start, so the lookup runs and the click listener is
            // added here.
            certain = GameObject.Find("DefiniteButton").GetComponent<Button>();
            certain.onClick.AddListener(OnSendChangeImage);
        }
        certainParent = GameObject.Find("LockConditional");
	}
    public void OnSendChangeImage()
    {
        Destroy(certainParent);
        SingleTon<NotificationCentre>.GetInstance().SendMessage(MessageContent.Message_ChangeImage);
    }

}
