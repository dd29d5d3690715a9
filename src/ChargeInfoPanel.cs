/*
 * Month-card info popup: Awake wires the close button to the PopWindowAnimator hide, and
 * InitInfoPanel sizes the panel to the root canvas and fills in the localized title and text.
 */
using Manager;
using UnityEngine;
using UnityEngine.UI;
public class ChargeInfoPanel : MonoBehaviour {
    [SerializeField]
    private Text content;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private RectTransform mainCanvas;
    // Use this for initialization
    void Awake () {
        closeBtn.onClick.AddListener (this.gameObject.GetComponent<PopWindowAnimator> ().HideWithoutDes);
    }

    public void InitInfoPanel () {
        // Copies the root canvas size so the panel matches it.
        mainCanvas.sizeDelta = CanvasTool.RootCanvas.sizeDelta;
        title.text = LanguageManager.Instance.localLanguageDict["LC_IAP_Monthcard_10"][LanguageManager.languageKind];
        content.text = LanguageManager.Instance.localLanguageDict["LC_IAP_Monthcard_Content"][LanguageManager.languageKind];

    }
}
