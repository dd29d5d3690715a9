/*
 * Adds a UIText to this object on Start with the key LC_UI_Free.
 */
using UnityEngine;

public class FreeDiamondUI : MonoBehaviour
{
    private UIText freeText;
    // Use this for initialization
    void Start()
    {
        freeText = gameObject.AddComponent<UIText>();
        freeText.key = "LC_UI_Free";
    }

}
