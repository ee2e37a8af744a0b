// Stand-in for Unity Ads: no ad network is reached. Ads are ready once initialised, and a shown
// rewarded ad reports the outcome held in Advertisement.result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool _initialized;

        // Finished, unless a test sets Skipped or Failed.
        public static ShowResult result = ShowResult.Finished;

        public static bool isSupported => true;

        public static void Initialize(string gameId) => _initialized = true;

        public static bool IsReady() => _initialized;

        public static bool IsReady(string placementId) => _initialized;

        public static void Show() => Console.WriteLine("[Unity Ads] interstitial shown");

        public static void Show(string placementId, ShowOptions options) => options.resultCallback?.Invoke(result);
    }
}
