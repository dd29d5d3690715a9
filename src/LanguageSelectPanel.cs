/*
 * Picks the language on first launch. Start finds the scene objects, wires the two buttons and
 * sets the Tutorials pref to 1, so the check in Tutorial passes. Either button stores and applies
 * its language, hides the window and calls Tutorial. Tutorial shows the load screen, starts
 * ChapterLoad's tutorial loading, hides MainCanvas, keeps Root1 across scene loads and deactivates
 * this panel.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectPanel : MonoBehaviour
{
	private Button btnCn;

	private Button btnTw;

	private PopWindowAnimator pwa;

	public CanvasGroup LoginType;

	private Transform loadScreen;

	private GameObject Root;

	private GameObject rootChild;

	public GameObject MBg;

	private void Start()
	{
		Root = GameObject.Find("Root1");
		rootChild = GameObject.Find("MainCanvas");
		loadScreen = Root.transform.Find("LoadScreen");
		pwa = base.gameObject.GetComponent<PopWindowAnimator>();
		btnCn = GameObject.Find("Buttons/BtnCN").GetComponent<Button>();
		btnCn.onClick.AddListener(OnCN);
		btnTw = GameObject.Find("Buttons/BtnTW").GetComponent<Button>();
		btnTw.onClick.AddListener(OnTW);
		PlayerPrefs.SetInt("Tutorials", 1);
	}

	private void OnCN()
	{
		PlayerPrefs.SetInt("LanguageKind", LanguageManager.Language.ChineseS);
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Language.ChineseS);
		pwa.HideWindowDont();
		Tutorial();
	}

	private void OnTW()
	{
		PlayerPrefs.SetInt("LanguageKind", LanguageManager.Language.ChineseT);
		LanguageManager.Instance.ChangeLanguage(LanguageManager.Language.ChineseT);
		pwa.HideWindowDont();
		Tutorial();
	}

	/// <summary>
	/// The load screen is shown in every case, but the loading branch runs only when Tutorials is
	/// 1.
	/// </summary>
	public void Tutorial()
	{
		loadScreen.gameObject.SetActive(true);
		int tutorials = PlayerPrefs.GetInt("Tutorials");
		if (tutorials == 1)
		{
			Debug.LogError(ChapterLoad.instance.gameObject.name);
			MBg.SetActive(false);
			StartCoroutine(ChapterLoad.instance.LoadingTutorials());
			rootChild.SetActive(false);
			Object.DontDestroyOnLoad(Root);
			base.gameObject.SetActive(false);
		}
	}
}
