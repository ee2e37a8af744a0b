// Stand-in for the AdMob plug-in: no ad network is reached. An ad is ready once loaded, and showing
// it raises the handler's events.
namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public class AdProperties
    {
    }

    public static class AdmobEvent
    {
        public const string onAdClosed = "onAdClosed";
        public const string onRewarded = "onRewarded";
    }

    public class Admob
    {
        private static Admob _instance;

        private bool _interstitialLoaded, _rewardedVideoLoaded;

        public event AdmobEventHandler interstitialEventHandler;

        public event AdmobEventHandler rewardedVideoEventHandler;

        public static Admob Instance() => _instance ?? (_instance = new Admob());

        public void initSDK(string appId, AdProperties adProperties)
        {
        }

        public void loadInterstitial(string unitId) => _interstitialLoaded = true;

        public bool isInterstitialReady() => _interstitialLoaded;

        public void showInterstitial()
        {
            if (!_interstitialLoaded) return;
            _interstitialLoaded = false;
            interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }

        public void loadRewardedVideo(string unitId) => _rewardedVideoLoaded = true;

        public bool isRewardedVideoReady() => _rewardedVideoLoaded;

        public void showRewardedVideo()
        {
            if (!_rewardedVideoLoaded) return;
            _rewardedVideoLoaded = false;
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onRewarded, "");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }
    }
}
