using UnityEngine;

/// <summary>
/// 图片区域缩放工具
/// </summary>
public class RectTool : MonoBehaviour
{
    RectTransform target;
    // Use this for initialization
    void Start()
    {
        target = GetComponent<RectTransform>();
        // With sizeDelta zero, the rect's size comes only from its anchors, so it fills exactly
        // the anchored area of its parent.
        target.sizeDelta = Vector2.zero;
    }
}
