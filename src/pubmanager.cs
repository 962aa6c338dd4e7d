/*
 * Loads and shows two kinds of Google Mobile Ads: an interstitial and a rewarded video. Each
 * Request method builds an empty AdRequest and starts a load for its ad unit. The Show methods
 * show an ad only once it reports loaded, and they read fields that stay null until the matching
 * Request method has run.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class pubmanager : MonoBehaviour {

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private string interstitialId = "interstitial";
    private string rewardedId = "rewarded";

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void RequestRewardBasedVideo()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardedId);
    }

    // show the ads once loaded
    public void ShowInter()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void ShowRewarded()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }
}
