/*
 * Initializes the ad service on Start, and ShowAd shows an ad only while ads_removed is unset or
 * no.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class unityAdsManager : MonoBehaviour
{
    public string gameId = "your-game-id";

    void Start()
    {
        Advertisement.Initialize(gameId);
    }

    public void ShowAd()
    {
        if (PlayerPrefs.GetString("ads_removed", "no") == "no")
        {
            Advertisement.Show();
        }
    }
}
