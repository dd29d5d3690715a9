/*
 * Keeps two menu panels faded out while the player is clicking and fades them back in after a
 * pause. Update counts down an idle timer that each unlocked left click resets to 3 seconds, and
 * ShowCaiDan runs once that timer reaches zero. A separate 0.4 second timer shows maskFront
 * briefly after a click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class CaiDanAndDiaManager : MonoBehaviour {
	public static CaiDanAndDiaManager instance ;
	public CanvasGroup dia;
	public CanvasGroup setting;

	public bool isShowCaidan ;

	public delegate void resetTimeDelegate ();
    public GameObject maskFront;

    public bool isLockCaidan;
	public static resetTimeDelegate resetTime;
	public bool tut;

	public float currentTime = 3;
	public float testTime = 10;
	public float cdTime = .4f;
	bool isClick = true;
	void Awake ()
    {
		tut = true;
		instance = this;
	}
	void Start () 
	{
		dia.DOFade (1, .4f);
		setting.DOFade (1, .4f);
	}
	void Update () 
	{
		currentTime -= Time.deltaTime;
		cdTime -= Time.deltaTime;
		if (Input.GetMouseButtonDown (0))
		{
			// With isLockCaidan true, clicks leave the panels as they are and do not restart the
			// idle countdown.
			if (!isLockCaidan) 
			{
				HideCaiDan ();
				currentTime = 3;
			}

            if (isClick)
            {
                cdTime = 0.4f;
                isClick = false;
                maskFront.gameObject.SetActive(true);
            }
		}

		// currentTime is not reset here, so once it reaches zero ShowCaiDan runs again on every
		// frame until an unlocked click sets it back to 3.
		if (currentTime <= 0) 
		{
			isShowCaidan = true;
		}
		if (isShowCaidan) 
		{
			ShowCaiDan ();
			isShowCaidan = false;
		}
		if (cdTime <= 0) 
		{
			isClick = true;
			cdTime = .4f;
            maskFront.gameObject.SetActive(false);
		}

	}

	IEnumerator ChangeShowState()
	{
		while (true) 
		{
			currentTime -= Time.deltaTime;
			if (currentTime <= 0) 
			{
				isShowCaidan = true;
				currentTime = 3;
				yield break;
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	public void HideCaiDan ()
	{
		Sequence seq = DOTween.Sequence ();

		dia.DOFade (0, .4f);
		setting.DOFade (0, .4f);
		// Raycasts stay enabled until the 0.4 second fade has finished, so the panels remain
		// clickable while fading out.
		seq.AppendInterval (.4f);
		seq.AppendCallback (() => {
			dia.blocksRaycasts = false;
			setting.blocksRaycasts = false;
		});

	}
	void ShowCaiDan()
	{
		dia.DOFade (1, .4f);
		setting.DOFade (1, .4f);
		dia.blocksRaycasts = true;
		setting.blocksRaycasts = true;
	}

	/// <summary>
	/// Zero makes the next Update show the panels straight away.
	/// </summary>
	public void SetCurrentTime()
	{
		currentTime = 0;
	}
}
