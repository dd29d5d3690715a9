/*
 * Runs once at start and narrows the layout's preferred width by 162 per inline graphic: text 500
 * wide with 2 graphics gives 176, and with no graphics the width is left alone.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
public class EmojiWidth : MonoBehaviour 
{
    LayoutElement layoutElement;
    void Start()
    {
        layoutElement = this.gameObject.GetComponent<LayoutElement>();
        float textWidth = this.gameObject.GetComponent<UguiNovelText>().preferredWidth;
        int count = this.gameObject.GetComponent<UguiNovelTextGenerator>().graphicObjectList.Count;
        if (count != 0)
        {
            layoutElement.preferredWidth = textWidth - 162 * count;

        }
    }
}
