// Stand-in for the Unity Ads helper: there is no ads service here. An ad is always ready, and
// showing one shows nothing and finishes at once, as a fully watched video.
using System;

public static class UnityAdsHelper
{
    public static bool isShowing { get; private set; }

    public static bool IsReady(string zoneID) => true;

    public static void ShowAd(string zoneID, Action onFinished)
    {
        isShowing = true;
        onFinished();
        isShowing = false;
    }
}
