using UnityEngine;

/// <summary>
/// The in-story "not enough diamonds" popup (the NotEnough object). Its callers show it with its
/// PopWindowAnimator; its buttons are wired in the scene. Not ReChangeDia, which is a WindowMgr window.
/// </summary>
public class RechangeCtr : MonoBehaviour
{
}
