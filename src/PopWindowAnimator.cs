/*
 * Tweens a popup with DOTween. The show and hide methods fade the popWindow's CanvasGroup and some
 * also nudge its scale; the hide variants differ in whether the object is deactivated afterwards
 * or only stops taking input. PopWindowInitAnimation first calls ResetWindowState, which hides
 * each part and pushes the buttons down by offset. The step methods then fade the parts back in
 * and slide the buttons up by that same offset, so offset must be computed before any step runs.
 */
using UnityEngine;
using DG.Tweening;

public class PopWindowAnimator : MonoBehaviour {
	[SerializeField]
	public GameObject popWindow;

	public CanvasGroup MainBg;
	public Transform Bg;

	public CanvasGroup Title;
	public CanvasGroup Progress;

	public Transform BtnOne;
	public Transform BtnTwo;
	public Transform BtnThree;
	public Transform collectionBtn;

	//控制弹窗按钮彼此间的间隔
	private float offset;

	public void ShowWindow() {
		this.gameObject.transform.localScale = Vector3.one;

		// SetRelative makes the vector an increment, so a popWindow at scale 1 grows to 1.05 over
		// 0.2 seconds instead of shrinking to 0.05.
		popWindow.transform.DOScale (new Vector3 (0.05f, 0.05f, 0.05f), 0.2f).SetEase (Ease.InOutQuad).SetRelative ();
		popWindow.GetComponent <CanvasGroup> ().DOFade (1, 0.2f);
	}

	public void ShowWindowSub() {
		this.gameObject.transform.localScale = Vector3.one;

		popWindow.GetComponent <CanvasGroup> ().DOFade (1, 0.5f);
	}

	public void HideWindow() {
		popWindow.transform.DOScale (new Vector3 (0.05f, 0.05f, 0.05f), 0.3f).SetEase (Ease.InOutQuad).SetRelative ();

		// Deactivation waits in a sequence until the 0.3 second fade ends, so the fade stays
		// visible; this object's scale is reset just before.
		Sequence seq = DOTween.Sequence ();
		seq.Append (popWindow.GetComponent <CanvasGroup> ().DOFade (0, 0.3f));
		seq.AppendCallback (() => {
			this.gameObject.transform.localScale = Vector3.one;
			this.gameObject.SetActive(false);
		});
		DOTween.Play (seq);
	}

	public void HideWindowDont(){
		popWindow.transform.DOScale (new Vector3 (0.05f, 0.05f, 0.05f), 0.3f).SetEase (Ease.InOutQuad).SetRelative ();
		// Input is blocked at once, and unlike HideWindow the object stays active.
		popWindow.GetComponent<CanvasGroup>().blocksRaycasts = false;

		Sequence seq = DOTween.Sequence ();
		seq.Append (popWindow.GetComponent <CanvasGroup> ().DOFade (0, 0.3f));
		seq.AppendCallback (() => {
			this.gameObject.transform.localScale = Vector3.one;
		});
		DOTween.Play (seq);

	}

	public void HideWindowSub() {
		Sequence seq = DOTween.Sequence ();
		seq.Append (popWindow.GetComponent <CanvasGroup> ().DOFade (0, 0.5f));
		seq.AppendCallback (() => {
			this.gameObject.transform.localScale = Vector3.one;
			this.gameObject.SetActive(false);
		});
		DOTween.Play (seq);
	}

	public void HideWithoutDes(){
		popWindow.GetComponent <CanvasGroup> ().DOFade (0, 0.5f);
		popWindow.GetComponent<CanvasGroup>().blocksRaycasts = false;
		popWindow.GetComponent<CanvasGroup>().interactable = false;


	}

	/// <summary>
	/// Reverses HideWithoutDes: the object is reactivated, and the popup regains raycasts and
	/// interaction while it fades in.
	/// </summary>
	public void ShowWithoutCreate(){
		this.gameObject.SetActive (true);
		popWindow.GetComponent <CanvasGroup> ().DOFade (1, 0.5f);
		popWindow.GetComponent<CanvasGroup>().blocksRaycasts = true;
		popWindow.GetComponent<CanvasGroup>().interactable = true;
	}

	void ResetWindowState() {
		// One third of the vertical world distance from BtnOne up to Progress; for example,
		// Progress at y 300 and BtnOne at y 150 give 50.
		offset = (Progress.transform.position.y - BtnOne.transform.position.y) / 3;
		MainBg.alpha = 0;
		Bg.localScale = new Vector3 (1, 0, 1);
		Title.alpha = 0;
		Progress.alpha = 0;
		BtnOne.GetComponent <CanvasGroup> ().alpha = 0;
		BtnOne.position= new Vector2(BtnOne.position.x ,BtnOne.position.y - offset);
		// BtnTwo, BtnThree and collectionBtn are optional; each one present is hidden and, apart
		// from collectionBtn, lowered.
		if (BtnTwo != null) {
			BtnTwo.GetComponent <CanvasGroup> ().alpha = 0;
			BtnTwo.position= new Vector2(BtnTwo.position.x ,BtnTwo.position.y - offset);
		}
		if (BtnThree) {
			BtnThree.GetComponent <CanvasGroup> ().alpha = 0;
			BtnThree.position= new Vector2(BtnThree.position.x ,BtnThree.position.y - offset);
		}
		if (collectionBtn) {
			collectionBtn.GetComponent <CanvasGroup> ().alpha = 0;
		}
	}

	//字体颜色渐变从alpha 0 到 alpha 1;
	public void PopWindowInitAnimation() {
		popWindow.GetComponent<CanvasGroup> ().alpha = 1;
		ResetWindowState ();
		Sequence seq = DOTween.Sequence ();
		// Every callback has zero duration, so all of them run together when the sequence starts;
		// the stagger comes from the 0.3, 0.4 and 0.5 second SetDelay values inside the steps.
		seq.AppendCallback (MoveAndShowStepZero);
		seq.AppendCallback (MoveAndShowStepOne);
		if (BtnTwo != null) {
			seq.AppendCallback (MoveAndShowStepTwo);
		}
		if (BtnThree != null) {
			seq.AppendCallback (MoveAndShowStepThree);
		}

		DOTween.Play (seq);
	}

	void MoveAndShowStepZero () {
		MainBg.DOFade (1, 0.3f);
		Bg.DOScaleY (1, 0.3f);
	}

	void MoveAndShowStepOne () {
		Title.DOFade (1, 0.3f).SetDelay(0.3f);
		Progress.DOFade (1, 0.3f).SetDelay(0.3f);
		// The target is read now, before the delay, so the button rises by offset back to where it
		// stood before ResetWindowState lowered it.
		BtnOne.DOMoveY (BtnOne.position.y + offset, 0.3f).SetDelay (0.3f);
		BtnOne.GetComponent <CanvasGroup> ().DOFade (1, 0.3f).SetDelay (0.3f);

		ShowStepFour ();
	}

	void MoveAndShowStepTwo () {
		BtnTwo.GetComponent <CanvasGroup> ().DOFade (1, 0.3f).SetDelay (0.4f);
		BtnTwo.DOMoveY (BtnTwo.position.y + offset, 0.3f).SetDelay (0.4f);
	}

	void MoveAndShowStepThree () {
		BtnThree.GetComponent <CanvasGroup> ().DOFade (1, 0.3f).SetDelay (0.5f);
		BtnThree.DOMoveY (BtnThree.position.y + offset, 0.3f).SetDelay (0.5f);
	}

	void ShowStepFour() {
		if (collectionBtn) {
			collectionBtn.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.3f);
		}
	}
}
