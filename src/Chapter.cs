/*
 * Builds the chapter list at start. It loads ChapterItem records through ChapterSystem.LoadChapter
 * and instantiates the ChapterItem prefab once per record. Each copy gets its title and content
 * texts, is parented under First/ViewPoint/Content, and receives its record through ChapterEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Utage;
using UnityEngine.UI;
using DG.Tweening;

public class Chapter : MonoBehaviour
{
    [SerializeField]
    private List<ChapterItem> chapterArray = null;

    // Use this for initialization
    void Start()
    {
        chapterArray = ChapterSystem.LoadChapter();
        foreach (ChapterItem chapterItem in chapterArray)
        {
            GameObject go = GameObject.Instantiate(Resources.Load("ChapterItem") as GameObject);
            DataBind(go, chapterItem);
            // SetParent keeps the world position by default, so local position and scale are set
            // after parenting.
            go.transform.SetParent(GameObject.Find("First/ViewPoint/Content").transform);
            go.transform.localPosition = new Vector3(360,-446,0);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.name="ChapterItem";
            go.GetComponent<ChapterEvent>().chapter = chapterItem;
        }
    }
    void DataBind(GameObject go, ChapterItem item)
    {
        go.transform.Find("Title/Text").GetComponent<Text>().text = item.chapterName;
        go.transform.Find("Down/Cotent").GetComponent<Text>().text = item.content+":";
    }

}
