/*
 * Holds the string keys that identify notification messages, such as the one LoadAssetScence
 * removes from NotificationCentre when destroyed.
 */
using UnityEngine;

public class MessageContent
{
    public static readonly string Message_Rechange = "Rechage";
    public static readonly string Message_ChangeState = "ChangeState";
    public static readonly string Message_ChangeImage = "ChangeImage";
    public static readonly string Message_DownloadScence = "DownloadScence";
    public static readonly string Message_SendChapterMessage = "SendChapterMessage";
    public static readonly string Message_DeleItem = "DeleItem";
    public static readonly string Message_Currency = "Currency";
    public static readonly string Message_Notification = "Notification";
}
