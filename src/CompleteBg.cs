/*
 * Sizes and places the combg background from the root canvas size and this panel's height;
 * OnInitComBg must run first, because SetSize reads the screen fields it fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteBg : MonoBehaviour {

	public Image combg;
	private float screenWidth = 0;
	private float screenHeight = 0;

	public void OnInitComBg()
	{
		this.screenWidth = CanvasTool.RootCanvas.sizeDelta.x;
		this.screenHeight = CanvasTool.RootCanvas.sizeDelta.y;

		this.SetSize();
	}

	private void SetSize()
	{
		RectTransform panelRect = this.gameObject.GetComponent<RectTransform>();
		RectTransform bgRectTrans = this.combg.GetComponent<RectTransform>();
        
		float ratio = this.screenWidth / this.screenHeight;

		if(ratio != 0) {

			// Example: a screen height of 1136 and a panel height of 800 give (568 - 400) + (568 -
			// 640) = 96, so the position below is 1136 - 48 - 640 = 448, and the width stays 960.
			long bgRectTransHeight = (long)((this.screenHeight / 2 - panelRect.sizeDelta.y / 2) + (this.screenHeight / 2 - 640)); 
			long bgRectTransPosY = (long)(this.screenHeight - bgRectTransHeight / 2 - 640);

			bgRectTrans.anchoredPosition = new Vector2(0, bgRectTransPosY);
			bgRectTrans.sizeDelta = new Vector2(960, bgRectTransHeight); 
		}
	}
		
	

}
