/*
 * Sets up Appodeal ads for the game. Start initialises interstitial, banner and rewarded video,
 * registers this component for rewarded callbacks and shows a bottom banner at once. Static
 * helpers let other scripts show a banner or space out interstitials with a counter kept in
 * PlayerPrefs. A finished rewarded video adds coins and refreshes the coin displays of
 * GameController and Shop.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AppodealScript : MonoBehaviour, IRewardedVideoAdListener
{
    public static int InterstitialRange = 3;
    // Start is called before the first frame update
    void Start()
    {
        string appKey = "YOUR_APPODEAL_APP_KEY";
        // The networks are switched off before initialize, so the SDK starts without them.
        Appodeal.disableNetwork("mopub");
        Appodeal.disableNetwork("mobvista");
        Appodeal.disableNetwork("inmobi");
        Appodeal.disableNetwork("yandex");
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
        showBanner();

    }
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            Appodeal.onResume();
    }
    public static bool isReadyRewardedVideo()
    {
        return Appodeal.canShow(Appodeal.REWARDED_VIDEO);
    }
    public void showRewardedVideo()
    {
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }
    public static void showBanner()
    {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }
    public static void showInterstitial()
    {
        // The key "Interstitial" counts calls. With InterstitialRange 3, calls one to three only
        // raise it from 0 to 3, and the fourth call shows an ad and resets it. If no ad is loaded,
        // the call asks for caching and leaves the counter at 3, so the next call tries again.
        if (!PlayerPrefs.HasKey("Interstitial")) PlayerPrefs.SetInt("Interstitial", 0);

        if (PlayerPrefs.GetInt("Interstitial") >= InterstitialRange)
        {
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
            {
                Appodeal.show(Appodeal.INTERSTITIAL);
                PlayerPrefs.SetInt("Interstitial", 0);
            }
            else
            {
                Appodeal.cache(Appodeal.INTERSTITIAL);
            }
        }
        else
        {
            PlayerPrefs.SetInt("Interstitial", PlayerPrefs.GetInt("Interstitial") + 1);
        }

    }
    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        // Adds a fixed 20 to the saved "Coins" total, then reloads both coin labels so the new
        // value shows.
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 20);
        FindObjectOfType<GameController>().ReloadCoins();
        FindObjectOfType<Shop>().ReloadCoins();
    }

    public void onRewardedVideoClosed(bool finished)
    {
    }
}
