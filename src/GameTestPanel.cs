/*
 * Test panel whose confirm button starts loading through ChapterLoad.instance, passing the story
 * input's text as the scene name; the chapter input is only exposed through ChapterNum.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class GameTestPanel : MonoBehaviour
{
    [SerializeField]
    private InputField storyNum;

    [SerializeField]
    private InputField chapterNum;

    [SerializeField]
    private Button ConfirmBtn;

    public InputField ChapterNum
    {
        get { return chapterNum;}
    }

    // Use this for initialization
    void Start()
    {
        if(ConfirmBtn)
        {
            ConfirmBtn.onClick.AddListener(ConfirmLoadScene);
        }
    }

    private void ConfirmLoadScene()
    {
        StartCoroutine(ChapterLoad.instance.LoadingSceneFromLocal(storyNum.text));
    }
}
