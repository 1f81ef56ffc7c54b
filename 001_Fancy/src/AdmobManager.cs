using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    private BannerView bannerView;

    void Start()
    {
        RequestBanner();
    }

    void RequestBanner()
    {
#if UNITY_ANDROID
        string adUnitId = "YOUR_ANDROID_AD_UNIT_ID";
#elif UNITY_IPHONE
        string adUnitId = "YOUR_IOS_AD_UNIT_ID";
#else
        string adUnitId = "unexpected_platform";
#endif

        // Clean up banner ad before creating a new one.
        if (this.bannerView != null)
        {
            this.bannerView.Destroy();
        }

        // Create a smart banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += this.HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += this.HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += this.HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // Load a banner ad.
        bannerView.LoadAd(this.CreateAdRequest());
    }

    // Returns a default ad request.
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    // Raised when an ad is loaded into the banner view.
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }
    // Raised when an ad fails to load into the banner view.
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }
    // Raised when an ad is clicked.
    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }
    // Raised when the banner is closed.
    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
    }
    // Raised when the ad click caused the user to leave the application.
    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    public void OnDestroy()
    {
        if (bannerView != null)
            bannerView.Destroy();
    }
}
