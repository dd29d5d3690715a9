/*
 * Reveals and enables this button's CanvasGroup on enable when the current story's InitStoryClothe
 * preference equals 1; otherwise leaves it unchanged.
 */
using UnityEngine;

public class ClotheChangeBtn : MonoBehaviour {

    private CanvasGroup cg;

	void Awake ()
    {
        cg = GetComponent<CanvasGroup>();
	}

    void OnEnable()
    {
        if (PlayerPrefs.GetInt(ChapterEventNew.CurStoryName + "InitStoryClothe") == 1)
        {
            cg.alpha = 1;
            cg.blocksRaycasts = true;
        }
    }
}
