/*
 * Awake caches the RectTransform of the scene object Root1 in a static field for shared access.
 */
using UnityEngine;

public class CanvasTool : MonoBehaviour
{
    public static RectTransform RootCanvas;

    void Awake()
    {
        RootCanvas = GameObject.Find("Root1").GetComponent<RectTransform>();
    }
}
