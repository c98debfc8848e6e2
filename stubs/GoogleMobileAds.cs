// Stand-in for the Google Mobile Ads SDK (an ad service): a load fills at once, and Show plays the ad
// at once; the rewarded ad then rewards. Only a test's own setting of failMessage makes loads fail.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api;

public class AdRequest
{
    public class Builder
    {
        public AdRequest Build() => new AdRequest();
    }
}

public class Reward : EventArgs { }

public abstract class Ad
{
    public static string failMessage;
    public event EventHandler<EventArgs> OnAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    public void LoadAd(AdRequest request)
    {
        if (failMessage != null) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = failMessage });
        else OnAdLoaded?.Invoke(this, EventArgs.Empty);
    }

    public virtual void Show() => Debug.Log(GetType().Name + " shown");
}

public class InterstitialAd : Ad
{
    public InterstitialAd(string adUnitId) { }
}

public class RewardedAd : Ad
{
    public event EventHandler<Reward> OnUserEarnedReward;

    public RewardedAd(string adUnitId) { }

    public override void Show()
    {
        base.Show();
        OnUserEarnedReward?.Invoke(this, new Reward());
    }
}
