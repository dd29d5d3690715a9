using UnityEngine;
using UnityEngine.UI;
using Utage;
public class EmojiWidth : MonoBehaviour 
{
    LayoutElement le;
    void Start()
    {
        le = this.gameObject.GetComponent<LayoutElement>();
        float w = this.gameObject.GetComponent<UguiNovelText>().preferredWidth;
        int count = this.gameObject.GetComponent<UguiNovelTextGenerator>().graphicObjectList.Count;
        if (count != 0)
        {
            le.preferredWidth = w - 162 * count;

        }
    }
}
