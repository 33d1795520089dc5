/*
 * Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api.Appodeal): only the calls that
 * AppodealScript makes. No ad network is reached: after initialize the asked types count as loaded
 * and stay so, a banner or interstitial "shows" by printing a line, and a rewarded video calls its
 * listener through shown, finished and closed.
 */
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int REWARDED_VIDEO = 8;

        static int loaded;
        static IRewardedVideoAdListener rewardedListener;

        public static void disableNetwork(string network) => Console.WriteLine("Ads: network " + network + " off");
        public static void disableLocationPermissionCheck() { }

        public static void initialize(string appKey, int adTypes)
        {
            loaded = adTypes;
            if ((adTypes & BANNER) != 0) loaded |= BANNER_BOTTOM;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;
        public static bool isLoaded(int adTypes) => (loaded & adTypes) == adTypes;
        public static bool canShow(int adTypes) => isLoaded(adTypes);
        public static bool isPrecache(int adTypes) => false;
        public static void cache(int adTypes) => loaded |= adTypes;
        public static void onResume() => Console.WriteLine("Ads: resumed");

        public static bool show(int adTypes)
        {
            if (!canShow(adTypes)) return false;
            if (adTypes == REWARDED_VIDEO)
            {
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoFinished(1, "reward");
                rewardedListener?.onRewardedVideoClosed(true);
            }
            else
            {
                Console.WriteLine(adTypes == INTERSTITIAL ? "Ads: interstitial shown" : "Ads: banner shown at the bottom");
            }
            return true;
        }
    }
}
