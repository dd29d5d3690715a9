/*
 * On start, makes the Android status bar translucent over the app's content and sets the
 * navigation bar state, finishing on hidden.
 */
using UnityEngine;
public class StatusBar : MonoBehaviour
{
    public bool isShowStatusBar = false;
    // Use this for initialization
    void Start()
    {
        AndroidStatusBar.statusBarState = AndroidStatusBar.States.TranslucentOverContent;
        AndroidStatusBar.navigationBarState = AndroidStatusBar.States.TranslucentOverContent;
        AndroidStatusBar.navigationBarState = AndroidStatusBar.States.Hidden;
    }
}
