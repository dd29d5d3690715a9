/*
 * Reusable confirmation popup: Init sets the message, replaces the confirm action and shows the
 * window through PopWindowAnimator, while the back button only hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Manager;

public class MessageBox : MonoBehaviour
{
    [SerializeField]
    private Text infoText;

    [SerializeField]
    private Button confirmButton;

    [SerializeField]
    private Button backButton;

    private ChapterEventNew chapterEventNew;
    // Use this for initialization
    void Start()
    {
        chapterEventNew = GameObject.Find("ProgressItem").GetComponent<ChapterEventNew>();
        if (backButton)
        {
            backButton.onClick.AddListener(() => ShowSelectMode());
        }
    }


    public void Init(string info, UnityAction ClickEvent)
    {
        infoText.text = info;
        // Removing old listeners means each Init keeps just the newest confirm action, so
        // reopening the popup for a different purpose does not also run the earlier one.
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(ClickEvent);
        this.gameObject.GetComponent<PopWindowAnimator>().ShowWindow();
    }

    void ShowSelectMode()
    {
        this.gameObject.GetComponent<PopWindowAnimator>().HideWindow();
    }

}
