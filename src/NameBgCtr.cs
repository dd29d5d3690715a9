/*
 * Every frame, shows the NameBg image only while nameText holds text, and hides it when the text
 * is null or empty.
 */
using UnityEngine;
using Utage;
using UnityEngine.UI;
public class NameBgCtr : MonoBehaviour
{
    public Text nameText;
    public GameObject messageText;
    public Image image;
    public void Start() 
    {
        // Replaces any image set in the inspector with the one at this fixed path under this
        // transform.
        image = this.transform.Find("RootChildren/MessageWindowCanvas/NameBg").GetComponent<Image>();
    }
    void Update()
    {
        ShowNameBg();
    }

    private void ShowNameBg()
    {
        if (string.IsNullOrEmpty(nameText.text))
        {

            image.gameObject.SetActive(false);
        }
        else
        {
            image.gameObject.SetActive(true);
        }
    }
}
