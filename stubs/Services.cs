// Stand-ins for outside services: analytics (prints each event), billing (always answers unpaid; only
// a test's own call may make it answer paid) and social sharing (prints, sends nothing).
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public class GoogleAnalyticManager
{
    public static readonly GoogleAnalyticManager Instance = new GoogleAnalyticManager();
    public void ReportEvent(EventCategory category, string label) => Debug.Log("[analytics] " + category + " " + label);
}

public class PurchaseResult
{
    public bool success;
}

public class InAppManager
{
    public static readonly InAppManager Instance = new InAppManager();
    internal bool paid;

    public void PurchaseProduct(string productId, Action<PurchaseResult> callback)
    {
        Debug.Log("[billing] " + productId + (paid ? " paid" : " unpaid"));
        callback(new PurchaseResult { success = paid });
    }
}

namespace RenbeDor
{
    public class RenbeDorFB
    {
        public static readonly RenbeDorFB Instance = new RenbeDorFB();
        public void ShareScreenShot(string message, Texture2D picture) => Debug.Log($"[share] {message} ({picture.width}x{picture.height})");
    }
}
