/*
 * Animates a small popup that shows a diamond or coffee amount change. It fades in and moves by a
 * screen-scaled distance, holds, then fades out and moves again. When a MainGame object exists,
 * the popup then deactivates itself and clears CaiDanAndDiaManager's menu lock. Disabling snaps it
 * to local Y 480, which is where the next show starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConsumeDiaTweenManager : MonoBehaviour
{
    [SerializeField]
    Text consumeDiaNum;
    [SerializeField]
    RectTransform rectConsumeDia;
    [SerializeField]
    float toMoveY;
    [SerializeField]
    Image icon;

    float offsetY;
    float showMoveY;
    float hideMoveY;

    private GameObject mainGame;

    private void OnEnable()
    {
        OffSetY();
    }

    public void ShowDiaNum(string Num, int targetType, string DiaType = null)
    {
          
        mainGame = GameObject.Find("MainGame");
            
        // A null type gives "-" and "add" gives "+"; any other value leaves the previous text.
        if (DiaType == null)
        {
            consumeDiaNum.text = "-" + Num;
        }
            
        if (DiaType == "add")
        {
            consumeDiaNum.text = "+" + Num;
        }
        ConsumeDiaTween(targetType);
    }

    void ConsumeDiaTween(int type)
    {
        rectConsumeDia = GetComponent<RectTransform>();

        // Type 1 uses the diamond icon and sets both position and size. Type 2 uses the coffee
        // icon and only moves, keeping the current size. Other values change neither.
        if (type == 1)
        {
            icon.sprite = Resources.Load<Sprite>("NewHomeResource/home/diamond_icon");
            rectConsumeDia.anchoredPosition = new Vector2(-138, -216);
            rectConsumeDia.sizeDelta = new Vector2(138, 47);
        }
        else if (type == 2)
        {
            icon.sprite = Resources.Load<Sprite>("NewHomeResource/home/coffee_icon");
            rectConsumeDia.anchoredPosition = new Vector2(-315, -216);
        }
        
        CanvasGroup consumeDiaPanel = GetComponent<CanvasGroup>();

        consumeDiaPanel.DOFade(1, 0.4f);
        transform.DOLocalMoveY(transform.localPosition.y + showMoveY, 0.4f);
        StartCoroutine(Delay(2, consumeDiaPanel));
    }

    IEnumerator Delay(float delayTime, CanvasGroup consumeDiaPanel)
    {
        Sequence seqDia = DOTween.Sequence();
        
        // The wait is counted from the start of the 0.4 s fade-in, so the popup stays fully
        // visible for about 1.6 s.
        yield return new WaitForSeconds(delayTime);
        consumeDiaPanel.DOFade(0, 0.4f);
        transform.DOLocalMoveY(transform.localPosition.y + hideMoveY, 0.4f);

        if (mainGame != null)
        {
            StartCoroutine(CancleObj());
        }
    }

    /// <summary>
    /// Waits out the 0.4 s fade-out before hiding.
    /// </summary>
    IEnumerator CancleObj()
    {
        yield return new WaitForSeconds(0.4f);
        gameObject.SetActive(false);
        CaiDanAndDiaManager.instance.isLockCaidan = false;
    }

    private void OnDisable()
    {
        transform.DOLocalMoveY(480, 0);
    }

    /// <summary>
    /// Canvas height divided by 1280 gives the scale. E.g. a height of 1600 gives 1.25, so the show
    /// move is +71.25 and the hide move is +27.5. Below 1280 both distances turn negative: 1136
    /// gives about -50.6 and -19.5.
    /// </summary>
    void OffSetY()
    {
        offsetY = (CanvasTool.RootCanvas.sizeDelta.y) / 1280f;

        if (offsetY >= 1)
        {
            showMoveY = offsetY * 57f;
            hideMoveY = offsetY * 22f;
        }
        else
        {
            showMoveY = -offsetY * 57f;
            hideMoveY = -offsetY * 22f;
        }
    }
}
