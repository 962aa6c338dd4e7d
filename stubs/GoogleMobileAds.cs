// Stand-in for the Google Mobile Ads SDK for Unity (an ad service, not rebuilt here): only what
// pubmanager calls. Ads load at once, with no network; Show says on standard output which ad was
// shown.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        private string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("Ad shown: interstitial (" + adUnitId + ")");
        }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();
        private string adUnitId;

        public void LoadAd(AdRequest request, string adUnitId) { this.adUnitId = adUnitId; }

        public bool IsLoaded() { return adUnitId != null; }

        public void Show()
        {
            Console.WriteLine("Ad shown: rewarded video (" + adUnitId + ")");
            adUnitId = null;
        }
    }
}
