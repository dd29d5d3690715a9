/*
 * Builds one chapter's section of the card collection. It fetches that chapter's cards, titles the
 * section from the first card's localized Title, and creates a DetailItem per card under
 * contentParent. It then forces a layout pass so the new size can be read.
 */
using Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterCardItem : MonoBehaviour {

    [SerializeField]
    private Text chapterTitle;
    [SerializeField]
    private Transform contentParent;

    public void InitChapterCardItem (string id, int index) {
        List<CardData> mList = CollectionDataManager.Instance.GetCardListByChapter (id, index);
        // Needs at least one card; an empty list fails on mList[0].
        chapterTitle.text = LanguageManager.Instance.localLanguageDict[mList[0].Title][LanguageManager.languageKind];
        for (int i = 0; i < mList.Count; i++) {
            // Items are placed by Pos 1 to Count rather than in list order; a missing position
            // yields null from getCardDataByPos.
            CardData tempData = getCardDataByPos (mList, i + 1);
            GameObject tempCollectionItem;
            tempCollectionItem = Resources.Load ("DetailItem") as GameObject;
            GameObject tempItem = Object.Instantiate (tempCollectionItem);
            tempItem.transform.SetParent (contentParent);
            tempItem.transform.localScale = Vector3.one;
            tempItem.transform.localPosition = Vector3.zero;
            string tempStoryName = StoryContentManager.Instance.GetStoryName (tempData.StoryId);
            tempItem.GetComponent<CollectionDetailItem> ().InitDetailItem (tempData.Content, tempData.ImageName,
                !LocalCardManager.isCardLockedById (id, tempData.CardId),
                chapterTitle.text,
                LanguageManager.Instance.localLanguageDict[tempStoryName][LanguageManager.languageKind]);
        }
        // Rebuilds the layout now so the new children's sizes are known before the size is read
        // below.
        LayoutRebuilder.ForceRebuildLayoutImmediate (gameObject.GetComponent<RectTransform> ());

        ContentImmediate ci = this.GetComponent<ContentImmediate> ();
        Debug.Log ("ContentSizeFitter size  =  " + ci.GetPreferredSize ());
    }

    private CardData getCardDataByPos (List<CardData> tempList, int pos) {
        if (tempList != null) {
            for (int i = 0; i < tempList.Count; i++) {
                if (tempList[i].Pos == pos) {
                    return tempList[i];
                }
            }
        }
        Debug.LogError ("can not find cardData: getCardDataByPos: " + pos);
        return null;

    }

}
