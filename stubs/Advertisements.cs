// Stand-in for the ads SDK (RollicGames.Advertisements): an ad service that logs each call and
// shows nothing. A rewarded video is available and watched to its end unless a test says otherwise.
using System;
using UnityEngine;

namespace RollicGames.Advertisements
{
    public enum RLBannerPosition
    {
        TOP
    }

    public class RLAdvertisementManager
    {
        static RLAdvertisementManager instance;

        public bool rewardedVideoAvailable = true;
        public bool rewardedVideoWatched = true;

        public static RLAdvertisementManager Instance => instance ??= new RLAdvertisementManager();

        public event Action<bool> onRewardedVideoEnded;

        public void loadBanner(RLBannerPosition position) => Debug.Log("Ads: banner loaded at " + position);
        public void hideBanner() => Debug.Log("Ads: banner hidden");
        public void showInterstitial() => Debug.Log("Ads: interstitial shown");

        public bool isRewardedVideoAvailable()
        {
            Debug.Log("Ads: rewarded video available " + rewardedVideoAvailable);
            return rewardedVideoAvailable;
        }

        public void showRewardedVideo()
        {
            Debug.Log("Ads: rewarded video shown, watched to its end " + rewardedVideoWatched);
            onRewardedVideoEnded?.Invoke(rewardedVideoWatched);
        }
    }
}
