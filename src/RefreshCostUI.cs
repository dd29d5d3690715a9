/*
 * Static hub of delegates that screens register to redraw the cost and main UI. It also holds
 * static fields with purchase details for a receipt to send. The Refresh methods skip a delegate
 * that has no subscribers.
 */
using UnityEngine;
using LitJson;
using System;

public class RefreshCostUI  {

    public delegate void DefaultAction();
    public static DefaultAction refreshCost = null;
    public static DefaultAction refreshAllCostUI;
    public static DefaultAction refreshMainUI;
    public static bool isAccessLogin;
    public static int ItemKind;
    public static int ItemNum;
    /// <summary>
    /// These fields hold one purchase at a time; each assignment overwrites the previous value.
    /// </summary>
    public static String productId;
    public static String currencyCode;
    public static float productAmount;
    public static String tranactionId;
    public static String recipts;
    public static String signature;
    public static DefaultAction sendRAS;
    

    public static void RefreshCost()
    {
         if (refreshCost != null) { refreshCost(); }
    }
    public static void RefreshMainUI()
    {
        if (refreshMainUI != null) { refreshMainUI(); }
    }
    public static void RefreshAllCostUI()
    {
        if (refreshAllCostUI != null) { refreshAllCostUI(); }
    }
    public static void SendRAS2Server()
    {
        // Unlike the Refresh methods, this calls sendRAS without a null check, so sendRAS must be
        // assigned before it is called.
        sendRAS();
    }
}
