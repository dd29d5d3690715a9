/*
 * Looks up the TeachingScreen and MainScreen objects by name at start, unless they are already
 * set; nothing shown here uses them afterward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 控制左右窗口的
/// </summary>
public class GameWindowCtr : MonoBehaviour {

    private GameObject teachingScreen;

    private GameObject mainScreen;

    void Start () {
        if (teachingScreen==null)
        {
            teachingScreen = GameObject.Find("TeachingScreen");
        }
        if (mainScreen == null)
        {
            mainScreen = GameObject.Find("MainScreen");
        }
    }
}
