/*
 * Shows how far the player is through a story as a radial fill, with a handle riding its edge. The
 * story is identified by the GameObject's name, which is used to read the current Id from
 * LevelInfo and the length from StoryContentManager. StartProcess animates the fill from 0 to that
 * fraction, SetEndValueAndPos jumps straight to it, and ResetProcess returns to the empty state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class StoryProgress : MonoBehaviour {
	[SerializeField]
	public Image circle;
	[SerializeField]
	public Image handle;
	public Image handleFix;
	[SerializeField]
	private GameObject pos;
	[SerializeField]
	private GameObject originPos;

	private int _storyLength;

	public int StoryLength {
		get {
			return _storyLength;
		}
		set {
			_storyLength = value;
		}
	}

	public void  StartProcess(){
		handle.gameObject.SetActive (true);
		handleFix.gameObject.SetActive (true);
		// Progress is Id/(length+1), one chapter lower when OnReading is below 1 and Id is at
		// least 2; with Id 3 and length 9 this gives 3/10 = 0.3, or 2/10 = 0.2.
		if (PlayerPrefs.GetInt (gameObject.name + "OnReading") < 1&&LevelInfo.storyInfo[gameObject.name].Id>=2) {
			StartCoroutine (Process (0, (LevelInfo.storyInfo [gameObject.name].Id - 1f) / (StoryContentManager.Instance.GetStoryLength(gameObject.name) + 1f), 0.5f));

		} else {
			StartCoroutine (Process (0, LevelInfo.storyInfo [gameObject.name].Id / (StoryContentManager.Instance.GetStoryLength(gameObject.name) + 1f), 0.5f));
		}
	}
	/// <summary>
	/// Each frame turns the handle by the change in fill times 360 degrees, so the handle must
	/// start at the reset pose, with fill at startValue, to stay on the fill's edge.
	/// </summary>
	IEnumerator  Process(float startValue,float endValue,float time){
		float offset = 0;
		while (offset <= time) {
			offset += Time.deltaTime;
			float previousFill = circle.fillAmount;
			// Lerp clamps t to 1, so the frame that overshoots time lands exactly on endValue
			// before the loop ends.
			circle.fillAmount=Mathf.Lerp (startValue, endValue, offset / time);
			// Rotating about the -Z axis turns the handle clockwise around pos.
			handle.rectTransform.RotateAround (pos.transform.position, new Vector3 (0, 0, -1), (circle.fillAmount - previousFill) * 360);
			yield return null;
		}
	}

	/// <summary>
	/// Stops the Process started in StartProcess and puts the fill and handle back at the start.
	/// </summary>
	public void ResetProcess(){
		StopAllCoroutines ();
		circle.fillAmount = 0;
		handle.rectTransform.anchoredPosition = new Vector3 (0, 41.97f, 0);
		handle.rectTransform.rotation = Quaternion.identity;

	}

	public void SetEndValueAndPos(){
		
		float endValue = 0;
		if (PlayerPrefs.GetInt (gameObject.name + "OnReading") < 1&&LevelInfo.storyInfo[gameObject.name].Id>=2) {
			endValue= (LevelInfo.storyInfo [gameObject.name].Id - 1f)/ (StoryContentManager.Instance.GetStoryLength(gameObject.name) + 1f);
		} else {
			endValue = LevelInfo.storyInfo [gameObject.name].Id / (StoryContentManager.Instance.GetStoryLength(gameObject.name) + 1f);
		}
		circle.fillAmount = endValue;
		// The handle is reset to its start pose and then rotated once by the whole fill, so
		// repeated calls do not add up.
		handle.rectTransform.anchoredPosition = new Vector3 (0, 41.97f, 0);
		handle.rectTransform.rotation = Quaternion.identity;
		handle.transform.RotateAround (pos.transform.position, new Vector3 (0, 0, -1), (circle.fillAmount) * 360);
	}

}
