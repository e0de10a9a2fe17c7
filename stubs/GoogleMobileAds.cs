// Plain stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api), an ad service that can't
// be had here: every ad loads at once and raises its event, and showing, hiding, destroying and an
// interstitial's closing are written to the console. It is not the plug-in's code; see README.md.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        internal List<string> _testDevices = new List<string>();

        public class Builder
        {
            private readonly AdRequest _request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                _request._testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() => _request;
        }

        public override string ToString() => _testDevices.Count == 0 ? "" : " for test device " + string.Join(", ", _testDevices);
    }

    public class AdSize
    {
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle", 250);
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner", -2);

        private readonly string _name;

        private AdSize(string name, int height)
        {
            _name = name;
            Height = height;
        }

        public int Height { get; }

        public override string ToString() => _name;
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        private readonly string _name;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _name = string.Format("banner {0} ({1}, {2})", adUnitId, adSize, position);
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("Ad: " + _name + " loaded" + request);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() => Console.WriteLine("Ad: " + _name + " shown");

        public void Hide() => Console.WriteLine("Ad: " + _name + " hidden");

        public void Destroy() => Console.WriteLine("Ad: " + _name + " destroyed");
    }

    /// <summary>
    /// Once shown, the ad is closed at once, as if the player closed it.
    /// </summary>
    public class InterstitialAd
    {
        private readonly string _name;
        private bool _loaded;

        public InterstitialAd(string adUnitId)
        {
            _name = "interstitial " + adUnitId;
        }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            _loaded = true;
            Console.WriteLine("Ad: " + _name + " loaded" + request);
        }

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            _loaded = false;
            Console.WriteLine("Ad: " + _name + " shown");
            Console.WriteLine("Ad: " + _name + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => Console.WriteLine("Ad: " + _name + " destroyed");
    }
}
