/*
 * Loads and shows banner, interstitial and rewarded ads through the Google Mobile Ads SDK. Start
 * creates the interstitial and rewarded ads, loads both and hooks their close events to reload, so
 * a fresh ad is requested after each showing. An earned reward clears GameManager's shuffle and
 * refresh flags through the Managers accessors, which makes both helpers usable again.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    private BannerView bannerView;

    public InterstitialAd interstitial;
    public RewardedAd rewardedAd;

    public int rewardAmount;
    public bool isRewarded;
    public bool isGameOverRewarded;

    void Start()
    {
        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(initStatus => { });

        // Each ad object is created once with a fixed ad unit ID string and reloaded in place
        // after it closes.
        interstitial = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");
        rewardedAd = new RewardedAd("ca-app-pub-3940256099942544/5224354917");
        RequestInterstitial();
        RequestRewarded();

        // Earning a reward and closing the ad are separate events: the reward handler sets the
        // flags, and the close handler only reloads.
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;
        interstitial.OnAdClosed += HandleOnAdClosed;
    }

    void Update()
    {

    }

    /// <summary>
    /// Each call builds a new bottom BannerView and loads it; InGameUI.Start calls this.
    /// </summary>
    public void RequestBanner()
    {
        bannerView = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    public void RequestInterstitial()
    {
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Does nothing if no ad has finished loading, so a call made during a reload is dropped, not
    /// queued.
    /// </summary>
    public void ShowInterstitialAd()
    {
        Debug.Log("ShowInterstitialAd Method has been called.");
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Debug.Log("Interstitial Ad Has Been Called!");
        }
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        RequestInterstitial();
    }

    public void RequestRewarded()
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded ad with the request.
        rewardedAd.LoadAd(request);
    }

    public void ShowRewarded()
    {
        Debug.Log("ShowRewarded Ad has been called.");
        if (rewardedAd.IsLoaded())
        {
            rewardedAd.Show();
        }
    }

    public void HandleUserEarnedReward(object sender, Reward args)
    {
        // The SDK amount is cast to int, which drops any fraction.
        rewardAmount = (int)args.Amount;

        Managers.Game.isRefreshed = false;
        Managers.Game.isShuffled = false;
        Debug.Log("HANDLEUSEREARNED " + rewardAmount);
        isRewarded = true;
    }

    /// <summary>
    /// Reloading on close keeps a rewarded ad on its way for the next ShowRewarded call.
    /// </summary>
    public void HandleRewardedAdClosed(object sender, System.EventArgs args)
    {
        RequestRewarded();
    }

}
