/*
 * Shows the "Selection" child of the scene object named Content while this component exists, and
 * hides that child again when the component is destroyed.
 */
using Utage;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 崁入選擇腳本用的插件
/// </summary>
public class SelectionItem : MonoBehaviour
{
    public GameObject content;
    public GameObject selectionContent;
    public AdvUguiSelection selectionPrefabs;
    void Start()
    {
        // Start needs an active object named Content that has a child named Selection.
        content = GameObject.Find("Content");
        selectionContent = content.transform.Find("Selection").gameObject;
        selectionContent.SetActive(true);
    }
    void OnDestroy()
    {
        selectionContent.SetActive(false);
    }
}
