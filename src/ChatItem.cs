/*
 * Fills one backlog chat row from an AdvBacklog entry: the text, the speaker name, a left or right
 * bubble sprite for three listed role names, and a row height. The height is set after a frame-end
 * wait so the background's layout size is known. It is then copied into the LayoutElement's
 * minimum height plus an offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using UtageExtensions;

public class ChatItem : MonoBehaviour
{
    public UguiNovelText text;
    public Text characterName;
    AdvBacklog data;

    string RoleName;
    string RoleDir;
    public AdvBacklog Data
    {
        get { return data; }
    }

    void OnInitData(AdvBacklog data)
    {
        this.data = data;
        text.text = data.Text;
        float width = text.preferredWidth;
        float height = text.preferredHeight;

        RoleName = data.MainCharacterNameText;
        characterName.text = data.NameShow;

        
        RoleName = data.MainCharacterNameText;
        RoleDir = data.MainMessageWindowShow;
        Image image = transform.Find(gameObject.name + "/BG").GetComponent<Image>();

        // Only the three listed names get a side-specific bubble, chosen by whether the window
        // name contains Right or Left. Other speakers keep the prefab's sprite.
        if (RoleName == "女主角" || RoleName == "陈若岚" || RoleName == "陳若嵐")
        {
            if (RoleDir.Contains("Right"))
            {
                image.sprite = Resources.Load("MessageWindow/RightRole", typeof(Sprite)) as Sprite;
            }
            
        }
        if (RoleName == "女主角" || RoleName == "陈若岚" || RoleName == "陳若嵐")
        {
            if (RoleDir.Contains("Left"))
            {


                image.sprite = Resources.Load("MessageWindow/LeftRole", typeof(Sprite)) as Sprite;



            }
        }
        // Pang windows skip the name handling below and use the smaller offset of 10.
        if (RoleDir.Contains("Pang"))
        {
            setHeight.OffSet();
            
            StartCoroutine(WaitLayoutCreat(10));
            return;
        }

        // With no speaker name, the name is hidden and the chat area is set to 165; otherwise the
        // name is shown and the area is set to 209.
        if (string.IsNullOrEmpty(characterName.text))
        {
            characterName.gameObject.SetActive(false);
            chatHeight.GetComponent<RectTransform>().SetHeight(165);


        }
        else
        {
            characterName.gameObject.SetActive(true);
            chatHeight.GetComponent<RectTransform>().SetHeight(209);
        }

        StartCoroutine(WaitLayoutCreat(20));

    }
    float itemBGHeight;
    float itemLayout;
    public VerticalLayoutGroup space;
    [SerializeField]
    Transform chatHeight;

    public OffSetHeight setHeight;
    /// <summary>
    /// E.g. a BG height of 150 with an offset of 20 gives a minimum height of 170.
    /// </summary>
    IEnumerator WaitLayoutCreat(int offset)
    {
        yield return new WaitForEndOfFrame();

        itemBGHeight = gameObject.transform.Find(this.gameObject.name + "/BG").GetComponent<RectTransform>().sizeDelta.y;
        this.gameObject.GetComponent<LayoutElement>().minHeight = itemBGHeight + offset;

    }
}
