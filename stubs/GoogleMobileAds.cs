// Stand-in for the Google Mobile Ads plug-in: no ad service is reached. A loaded ad is ready at
// once, and showing it writes which ad was shown, uses it up and closes it.
using System;

namespace GoogleMobileAds.Api
{
    public class InitializationStatus
    {
    }

    public static class MobileAds
    {
        public static void Initialize(Action<InitializationStatus> initCompleteAction)
        {
            // Calls back at once; the plug-in calls back only once initialization has finished.
            initCompleteAction(new InitializationStatus());
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public double Amount;
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom,
    }

    public class InterstitialAd
    {
        public string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            // Ready at once and no request is sent; the plug-in loads over the network and the
            // load can fail.
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Console.WriteLine("ad shown: " + GetType().Name + " " + adUnitId);
            loaded = false;
            Shown();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Shown()
        {
        }
    }

    public class RewardedAd : InterstitialAd
    {
        public event EventHandler<Reward> OnUserEarnedReward;

        public RewardedAd(string adUnitId) : base(adUnitId)
        {
        }

        protected override void Shown()
        {
            OnUserEarnedReward?.Invoke(this, new Reward { Amount = 1 });
        }
    }

    public class BannerView : InterstitialAd
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
        }
    }
}
