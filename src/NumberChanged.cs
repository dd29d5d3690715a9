/*
 * Animates a label counting up from 0 to the chapter a story has reached. The GameObject's name is
 * the key into PlayerPrefs ("<name>OnReading"), LevelInfo.storyInfo and StoryContentManager.
 * refreshUI computes the target, the number of steps and the delay per step, and writes the total
 * chapter count. JumpNumber recomputes these values, then raises the label one step per delay
 * while isPlaying stays true. SetCurNum writes a final value directly, without animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NumberChanged : MonoBehaviour
{

    private int result;
    private int start;
    private int end;
    private int jumpTimes;
    private float perTimes;

    [SerializeField]
    private Text label;
    [SerializeField]

    private Text totalNum;
    private bool isPlaying = false;
    private float value;
    [SerializeField]
    private float totalTime = 1f;

    private bool hasStarted =false;
    // Use this for initialization
    void Start()
    {
        refreshUI();
        hasStarted = true;
    }

    /// <summary>
    /// The first OnEnable runs before Start; hasStarted skips it and Start does the first refresh.
    /// </summary>
    void OnEnable()
    {
        if (!hasStarted)
        {
            return;
        }
        refreshUI();
    }


    /// <summary>
    /// Refreshs the user interface.
    /// </summary>
    public void refreshUI()
    {
        start = 0;

        //如果是回来的，就计算到已经阅读到的数目

        if ((UnityEngine.PlayerPrefs.GetInt(gameObject.name + "OnReading") > 1 && LevelInfo.storyInfo[gameObject.name].Id >= 2))
        {
            // When OnReading is above 1 and Id is at least 2, end is Id - 1, capped at the story
            // length. Id 5 with length 10 gives 4; Id 12 with length 10 gives 10.
            if ((LevelInfo.storyInfo[gameObject.name].Id - 1) > StoryContentManager.Instance.GetStoryLength(gameObject.name))
            {

                end = StoryContentManager.Instance.GetStoryLength(gameObject.name);
            }
            else
            {
                end = LevelInfo.storyInfo[gameObject.name].Id - 1;
            }
        }
        else
        {
            // Otherwise end is Id, capped at the length. Id 5 with length 10 gives 5.
            if (LevelInfo.storyInfo[gameObject.name].Id > StoryContentManager.Instance.GetStoryLength(gameObject.name))
            {
                end = StoryContentManager.Instance.GetStoryLength(gameObject.name);
            }
            else
            {
                end = LevelInfo.storyInfo[gameObject.name].Id;
            }
        }

        jumpTimes = end - start;
        // With end 4 and totalTime 1, each step waits 0.25 seconds. If end is 0, the float
        // division yields infinity, but JumpNumber exits before it waits.
        perTimes = totalTime / jumpTimes;

        totalNum.text = StoryContentManager.Instance.GetStoryLength(gameObject.name).ToString() ;
    }

    /// <summary>
    /// Starts the chage number.
    /// </summary>
    public void StartChageNumber()
    {
        // The flag is set before the coroutine starts because the loop checks it after every step.
        isPlaying = true;
        StartCoroutine(JumpNumber());

    }

    /// <summary>
    /// Stops the change number.
    /// </summary>
    public void StopChangeNumber()
    {
        isPlaying = false;
    }

    /// <summary>
    /// Jumps the number.
    /// </summary>
    /// <returns>The number.</returns>
    public IEnumerator JumpNumber()
    {
        refreshUI();
        if (jumpTimes <= 0)
            yield break;
        // jumpTimes equals end - start, so delta is always 1 and the label counts 1, 2, 3 and so
        // on.
        int delta = (end - start) / jumpTimes;

        result = 0;
        for (int i = 0; i < jumpTimes; i++)
        {
            result += delta;
            label.text = result.ToString();
            // Stopping is noticed only after a value is written. The label keeps the last number
            // shown.
            if (isPlaying)
            {
                yield return new WaitForSeconds(perTimes);
            }
            else
            {
                yield break;
            }
        }
        // The final value is written explicitly, so a count that is not stopped ends on end.
        result = end;
        label.text = result.ToString();
        StopCoroutine(JumpNumber());

    }

    /// <summary>
    /// Resets the number.
    /// </summary>
    public void ResetNumber()
    {
        // start is 0 whenever refreshUI has run, so this shows 0.
        label.text = start.ToString();
    }

    /// <summary>
    /// Sets the current number.
    /// </summary>
    public void SetCurNum()
    {
        Debug.LogError(PlayerPrefs.GetInt(gameObject.name + "OnReading")+">>>"+ LevelInfo.storyInfo[gameObject.name].Id);
        //条件  未阅读过的章节存储了章节的id 用于恢复到上次阅读的位置
        if (PlayerPrefs.GetInt(gameObject.name + "OnReading") < 1 && LevelInfo.storyInfo[gameObject.name].Id >= 2)
        {
            // This branch applies when OnReading is below 1 and Id is at least 2. It shows Id - 1,
            // capped at the story length: Id 7 with length 5 shows 5.
            if(LevelInfo.storyInfo[gameObject.name].Id-1 > StoryContentManager.Instance.GetStoryLength(gameObject.name))
            {
                label.text = StoryContentManager.Instance.GetStoryLength(gameObject.name).ToString();
            }
            else
            {
                //如果有存储 则代表跳转到上次阅读的地方
                label.text = (LevelInfo.storyInfo[gameObject.name].Id-1).ToString();
            }
        }
        else
        {
            // Otherwise it shows Id, capped at the length.
            if(LevelInfo.storyInfo[gameObject.name].Id> StoryContentManager.Instance.GetStoryLength(gameObject.name))
            {
                label.text = StoryContentManager.Instance.GetStoryLength(gameObject.name).ToString();
            }
            else
            {
                label.text = LevelInfo.storyInfo[gameObject.name].Id.ToString();
            }
        }
        Debug.LogError("////" + label.text);
        totalNum.text = StoryContentManager.Instance.GetStoryLength(gameObject.name).ToString();
    }
}
