// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service: once initialized, an ad is
// printed and counted; no ad is fetched.
namespace UnityEngine.Advertisements;

public static class Advertisement
{
    public static bool isInitialized;
    public static int shown;

    public static void Initialize(string gameId) => isInitialized = true;

    public static void Show()
    {
        if (!isInitialized) return;
        shown++;
        Debug.Log("Unity Ads ad");
    }
}
