// Stand-in for Google Mobile Ads (AdMob) for Unity, GoogleMobileAds.Api: banners and interstitials that load and show nothing.
using System;

namespace GoogleMobileAds.Api
{
    // What to load; the plugin's targeting options are not called by the game, so a request carries nothing.
    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        private readonly int _width;
        private readonly int _height;

        private AdSize(int width, int height) { _width = width; _height = height; }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    // A banner that loads nothing: it keeps only whether it was loaded and whether it is shown.
    public class BannerView
    {
        private readonly string _adUnitId;
        private readonly AdSize _size;
        private readonly AdPosition _position;
#pragma warning disable CS0414 // the banner's state, kept though nothing reads it
        private bool _loaded;
        private bool _visible = true;
#pragma warning restore CS0414

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _size = adSize;
            _position = position;
        }

        public void LoadAd(AdRequest request) { _loaded = true; }

        public void Show() { _visible = true; }

        public void Hide() { _visible = false; }
    }

    // An interstitial that loads at once; showing it closes it at once (OnAdClosed) and uses up the load.
    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loaded;
        private bool _destroyed;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (!_destroyed) _loaded = true;
        }

        public bool IsLoaded() { return _loaded; }

        public void Show()
        {
            if (!_loaded || _destroyed) return;
            _loaded = false;
            var closed = OnAdClosed;
            if (closed != null) closed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }
    }
}
