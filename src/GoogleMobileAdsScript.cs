/*
 * Requests full-screen ads and shows each one as soon as it loads; when a rewarded ad pays out,
 * the time is recorded and a coin is credited through GameManager. Awake keeps the first instance
 * in the static field and destroys any later copy.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleMobileAdsScript : MonoBehaviour
{
    public static GoogleMobileAdsScript instance = null;
    private InterstitialAd interstitial;
    private RewardedAd rewardedAd;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd("YOUR_INTERSTITIAL_ID");
        // The ad is shown from its own load event, so a request is also the showing.
        interstitial.OnAdLoaded += (sender, args) => interstitial.Show();
        interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestRewardBasedVideo()
    {
        rewardedAd = new RewardedAd("YOUR_REWARDED_ID");
        rewardedAd.OnAdLoaded += (sender, args) => rewardedAd.Show();
        rewardedAd.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Registered before LoadAd, so a reward raised during showing reaches the handler.
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        rewardedAd.LoadAd(new AdRequest.Builder().Build());
    }

    void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Ad failed to load: " + args.Message);
    }

    void HandleUserEarnedReward(object sender, Reward args)
    {
        // MenuScript shows the free coin button again a minute after this time.
        PlayerPrefs.SetString("lastAwardTime", DateTime.UtcNow.ToString());
        GameManager.instance.CoinCollected(true);
    }
}
