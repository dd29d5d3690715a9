/*
 * Drives one story entry in a list. RefreshUi plays the entry animation when its index is the
 * current page and then shows the start, process or end button. The choice uses the story's Id
 * from LevelInfo, the story length from StoryContentManager and PlayerPrefs keys formed from the
 * GameObject name. isFirstPlayed is set by PlayItemAnimation and cleared only on the first
 * OnDisable; it decides whether the progress and number animations restart or jump to their end
 * values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoryItem : MonoBehaviour{

	// isFirstPlayed是判断当前某个页的动画是否已经执行完成，再此之前不允许再次执行动画
	public bool IsFirstPlayed{get{ return isFirstPlayed; }}

	[SerializeField]
	private Animator storyItemAnimator;

	[SerializeField]
	private Animator progressAnimator;

	[SerializeField]
	private Button startButton;

	[SerializeField]
	private GameObject processButton;

	[SerializeField]
	private Button endButton;

	private bool isFirstPlayed;
	private bool isFirstTimeHide;

	private bool hasStarted;

	private bool _onPlaying;
	/// <summary>
	/// Flips on every PlayItemAnimation call that has an animator, so it tracks whether that call
	/// count is odd.
	/// </summary>
	public bool onPlaying {
		get{ return _onPlaying; }
	}

	void Awake() {
		isFirstPlayed = false;
		isFirstTimeHide = false;
	}

	public void OnDisable() {
		// 由于在第一次初始化的时候，是在Disable中初始化，在第一个页面生成之前又会调用OnDisable方法，使得isFirstPlayed被置为false
		if (!isFirstTimeHide) {
			isFirstPlayed = false;
			isFirstTimeHide = true;
		}

	}
	
	void Start () {
		hasStarted = true;
	}

	public void OnEnable() {
		// 由于在第一次初始化的时候，会导致在Awake周期中，Enable的条件不成立，则自动返回，再次触发Enable是在Start周期中
		if (!hasStarted) {
			return;
		}
	}

	public void RefreshUi(int index) {
		MainScripts mainScripts = GameObject.Find("StoryScrollRect").GetComponent<MainScripts>();
		GameObject mContent = GameObject.Find("StoryContent");

		if (mainScripts.CurPageIndex == index) {
			if (!isFirstPlayed) {
				// 开始动画
				this.gameObject.GetComponent<StoryProgress>().StartProcess();
				this.gameObject.GetComponent<NumberChanged>().StartChageNumber();
			} else {
				Debug.LogError("1");
				this.gameObject.GetComponent<NumberChanged>().SetCurNum();
				this.gameObject.GetComponent<StoryProgress>().SetEndValueAndPos();

			}

			// 播放当前item的动画
			PlayItemAnimation("isTrue");
            
		} 

		// 0:表示第一版引导动画， 1:表示第二版引导动画， 当total是第一次进入的时候
		if ((LevelInfo.storyInfo[this.gameObject.name].Id >= 2 || PlayerPrefs.GetInt(this.gameObject.name + "OnReading") > 0) && LevelInfo.storyInfo[this.gameObject.name].Id < StoryContentManager.Instance.GetStoryLength(this.gameObject.name) || PlayerPrefs.GetInt(this.gameObject.name + "ShowTypeOne") == 0) {
			// && binds tighter than ||, so this branch runs for ((Id >= 2 or OnReading > 0) and Id
			// below the story length) or ShowTypeOne == 0, and GetInt returns 0 for a missing key.
			// For example, Id 3 of length 5 shows the process button.
			SetState(false);
			// 如果是当前的最后一个故事，同时为了避免引导步骤中直接退出游戏导致的end游戏界面不显示
			if (LevelInfo.storyInfo[this.gameObject.name].Id >= StoryContentManager.Instance.GetStoryLength(this.gameObject.name) && PlayerPrefs.GetInt(this.gameObject.name + "ShowEnd") == 1) {
				ShowEndGame();
			}
		} else if (LevelInfo.storyInfo[this.gameObject.name].Id >= StoryContentManager.Instance.GetStoryLength(this.gameObject.name)) {
			// Here ShowTypeOne is nonzero; without ShowEnd equal to 1, the buttons keep their
			// previous state.
			if (PlayerPrefs.GetInt(this.gameObject.name + "ShowEnd") == 1) {
				ShowEndGame();
			}
		} else {
			SetState(true);
		}
	}

	// isOrigin为true，表示设置为初始状态的UI
	public void SetState(bool isOrigin) {
		// The end button is hidden here; ShowEndGame is what turns it on.
		startButton.gameObject.SetActive(isOrigin);
		processButton.SetActive(!isOrigin);
		endButton.gameObject.SetActive(false);
	}

	private void ShowEndGame() {
		Debug.LogError("???" + PlayerPrefs.GetInt(this.gameObject.name + "Chapter"));
		endButton.gameObject.SetActive(true);
		startButton.gameObject.SetActive(false);
		processButton.SetActive(false);
	}

	// 播放当前item的动画
	public void PlayItemAnimation(string triggerName) {
		if (storyItemAnimator != null) {
			storyItemAnimator.SetTrigger(triggerName);
			_onPlaying = !_onPlaying;
			isFirstPlayed = true;
		}
	}

	// 播放进度条的动画
	public void PlayProgressAnimation(string triggerName) {
		if (progressAnimator != null) {
			progressAnimator.SetTrigger(triggerName);
		}
	}

	public void InitAnimator() {
		storyItemAnimator.Play("BGAnimationIdle");
		// Updating by zero applies the idle pose now rather than on the next frame.
		storyItemAnimator.Update(0.0f);
	}

	public void OnClickButton() {
		WindowMgr.GetInstance().openWindow("MainCanvas", "ProgressTypeOne");
	}
}
