/*
 * Panel that fades its own CanvasGroup to full opacity over two seconds once shown. OnShowing
 * fetches that group, so OnShowing must run before OnShowed starts the fade.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;
public class InitPanelCtr : PanelBase
{
    public CanvasGroup canvasInitPanel;

    public override void OnShowing()
    {
        base.OnShowing();
        this.canvasInitPanel = base.gameObject.GetComponent<CanvasGroup>();
    }

    public override void OnShowed()
    {
        base.OnShowed();
        canvasInitPanel.DOFade(1, 2f);
        Debug.Log("a");
        
    }

    IEnumerator TweenShow1()
    {
        yield return new WaitForSeconds(3f);


    }
    
   
}
