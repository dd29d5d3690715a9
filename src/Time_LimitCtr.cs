/*
 * Fills a slider from the TimeLeft of a selection time-limit object, which is found by name each
 * time this is enabled. The value is clamped to 0..1 every frame and reset to 0 on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;

/// <summary>
/// 仿照原网页上时间限定输入的倒计时显示条
/// </summary>
public class Time_LimitCtr : MonoBehaviour {
	//倒计时进度条
	public Slider slider;

	//倒计时剩余时间
	public float timeLeft;
    public GameObject tlObj;
    public AdvSelectionTimeLimit TL;

    private void Awake()
    {
        Debug.Log(TL.name);
    }

    void OnEnable () {

		if(slider == null) {
			slider = gameObject.GetComponent<Slider> ();
		}
        // The lookup needs an object with exactly this clone name to be in the scene.
        tlObj = GameObject.Find("SelectionItem Time_Limit(Clone)");
        TL = tlObj.GetComponent<AdvSelectionTimeLimit>();
        Debug.Log("0");
        slider.value = 0f;
	}

	void Update () {
		timeLeft = TL.TimeLeft;
        Debug.Log(timeLeft);
		// Below 0 shows 0 and above 1 shows 1: 0.4 shows 0.4, and 1.5 shows 1.
		if (this.timeLeft < 0f) {
			slider.value = 0f;
		} else {
			slider.value = this.timeLeft;
			if(slider.value >= 1f) {
				slider.value = 1f;
			}
		}
	}

	//消失之后归0，等它出现的时候再开始走进度条
	void OnDisable () {
		slider.value = 0f;
	} 
}
