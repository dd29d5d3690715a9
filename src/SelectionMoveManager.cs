/*
 * Each frame, looks up an active object named SelectionItem(Clone), stores it in selectionPrefabs,
 * and logs 0 while it exists.
 */
using DG.Tweening;
using UnityEngine;

public class SelectionMoveManager : MonoBehaviour
{
    public GameObject content;
    public GameObject selectionContent;
    public GameObject selectionPrefabs;
    void Start()
    {
        
    }
    void Update()
    {
        selectionPrefabs = GameObject.Find("SelectionItem(Clone)");
        if(selectionPrefabs != null)
        {
            Debug.Log(0);
        }
    }
}
