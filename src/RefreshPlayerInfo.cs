/*
 * Static relay of UI callbacks: FacebookLogin calls these methods, and each one invokes its
 * delegate only when a panel has assigned it.
 */
using UnityEngine;

public class RefreshPlayerInfo {
    public delegate void refreshUI();
    public static refreshUI refreshName;
    public static refreshUI refreshImage;
    public static refreshUI refreshPanelType;
    public static refreshUI hideLoginPanel;

    public static void RefreshPlayerName()
    {
        if (refreshName != null)
        {
            refreshName();
        }
    }
    public static void RefreshPlayerImage()
    {
        // The waiting panel is hidden only when an image handler is present.
        if (refreshImage != null)
        {
            refreshImage();
            LoadWaitingPanel.HideLoadWaitingPanel("LoadWaitPanelParent");
        }
    }

    public static void RefeshPlayerInfoType()
    {
        if (refreshPanelType != null)
        {
            refreshPanelType();
        }
    }

    public static void HidePanel()
    {
        if (hideLoginPanel != null)
        {
            hideLoginPanel();
        }
    }
}
