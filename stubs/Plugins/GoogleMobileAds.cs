// Stands in for the Google Mobile Ads plugin (GoogleMobileAds.Api): a banner that "loads" at
// once and shows nothing.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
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

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

#pragma warning disable 67 // the banner is never opened, closed or left
    public class BannerView
    {
        private readonly string _adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
        }

        /// <summary>Prints that the request arrived and raises OnAdLoaded; nothing is shown.</summary>
        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] banner request for " + _adUnitId + " reached the ad stand-in (nothing is shown)");
            // Raised before LoadAd returns, and OnAdFailedToLoad never is; the real plugin loads
            // over the network and raises either event later.
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Destroy()
        {
        }
    }
}
