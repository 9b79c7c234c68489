/*
 * Keeps one static AdsManager, registered on Awake and kept across scene loads. It routes the end
 * of a rewarded video by rewardedSource, which must be set before the video is shown, and it
 * spaces out interstitials. Interstitials are skipped when GameManager.removeAds is set.
 */
using RollicGames.Advertisements;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager adsManager;

    public enum RewardedSource
    {
        goldMultiplier,
        tournamentRematch,
        tournamentTicket
    }

    public RewardedSource rewardedSource;

    /// <summary>
    /// Starting at negative infinity makes the first interstitial check pass whatever the current
    /// time is.
    /// </summary>
    private float lastInterstitialTime = float.NegativeInfinity;

    private void Awake()
    {
        adsManager = this;
        DontDestroyOnLoad(gameObject);
        RLAdvertisementManager.Instance.onRewardedVideoEnded += RewardedVideoEnded;
    }

    private void RewardedVideoEnded(bool watched)
    {
        if (rewardedSource == RewardedSource.goldMultiplier)
        {
            // An unwatched gold-multiplier video changes nothing. For example, 100 earned gold
            // with a multiplier of 3 becomes 300.
            if (watched)
            {
                GameManager.lastEarnGold *= GameManager.gameManager.rewardedMultiplierForGold;
            }
        }
        else if (rewardedSource == RewardedSource.tournamentRematch)
        {
            if (watched)
            {
                TournamentManager.tournamentManager.RematchSuccesAds();
            }
            else
            {
                TournamentManager.tournamentManager.RematchFailAds();
            }
        }
        else if (watched)
        {
            TournamentManager.tournamentManager.TickedSuccesAds();
        }
    }

    public void CallInterstitial()
    {
        // The time is recorded only when an ad is shown. With a 30-second minimum and the last ad
        // at 10 seconds, a call at 35 is skipped and a call at 40 shows one.
        if (!GameManager.removeAds && Time.time - lastInterstitialTime >= GameManager.gameManager.minSecondsBetweenInterstitials)
        {
            lastInterstitialTime = Time.time;
            RLAdvertisementManager.Instance.showInterstitial();
        }
    }

    public void CloseBanner()
    {
        RLAdvertisementManager.Instance.hideBanner();
    }
}
