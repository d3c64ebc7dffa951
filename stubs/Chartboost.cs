// Stand-in for the Chartboost ad SDK (ChartboostSDK), an ad service: an interstitial is printed and
// counted; no ad is fetched.
namespace ChartboostSDK;

public class CBLocation
{
    public static readonly CBLocation Default = new();
}

public static class Chartboost
{
    public static int interstitials;

    public static void showInterstitial(CBLocation location)
    {
        interstitials++;
        UnityEngine.Debug.Log("Chartboost interstitial");
    }
}
