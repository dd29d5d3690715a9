/*
 * Shows a chapter title. A command's localized text is written into the title, and the close
 * button and diamond panel fade out if both were found. The title then fades in over 0.4 s, stays
 * for 3 s and fades out over 0.4 s, 3.8 s in all. Start caches the needed objects through
 * scene-wide name lookups.
 */
using UnityEngine;
using DG.Tweening;
using Utage;
using UtageExtensions;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    private string contentFromEx;
    private Text titleText;
    private RectTransform rect;
    private GameObject UI;
    private CanvasGroup titleCan;
    private CanvasGroup dia;
    private CanvasGroup closeBtn;

    private GameObject closeObj;
    private GameObject diaobj;

    void Start()
    {
        titleCan = gameObject.GetComponent<CanvasGroup>();
        titleText = GameObject.Find("BG/Text").GetComponent<Text>();
        UI = GameObject.Find("UI");

        diaobj = GameObject.Find("Dia");

        if (diaobj != null)
        {
            dia = diaobj.GetComponent<CanvasGroup>();
        }


        closeObj = GameObject.Find("Setting");

        if (closeObj != null)
        {
            closeBtn = closeObj.GetComponent<CanvasGroup>();
        }
    }

    void GetContent(AdvCommandSendMessageByName command)
    {
        contentFromEx = command.ParseCellLocalizedText();
        titleText.text = contentFromEx;
        TitleTween();
    }

    private void TitleTween()
    {

        CaiDanAndDiaManager.instance.currentTime = 4;

        // The two panels fade only when both were found; if either one is missing, neither fades.
        if (closeBtn != null && dia != null)
        {
            closeBtn.DOFade(0, 0.4f);
            dia.DOFade(0, 0.4f);
        }

        Sequence openTitle = DOTween.Sequence();


        rect = gameObject.GetComponent<RectTransform>();

        var height = transform.Find("BG").GetComponent<RectTransform>().GetHeight();

        openTitle.Append(titleCan.DOFade(1, 0.4f));
        openTitle.AppendInterval(3);
        openTitle.Append(titleCan.DOFade(0, 0.4f));
    }

}
