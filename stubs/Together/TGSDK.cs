// Stand-in for the TGSDK ad SDK, written for this project from TGInterface's calls. It is an ad
// SDK with no ad network: initialisation finishes, preloads fail, no ad can show and showing one
// fails. Nothing here grants an ad's reward; only a caller (a test) that invokes AdCloseCallback
// itself can do that.
using System;
using System.Collections.Generic;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string> PreloadAdSuccessCallback;
        public static Action<string> PreloadAdFailedCallback;
        public static Action<string> InterstitialLoadedCallback;
        public static Action<string> InterstitialVideoLoadedCallback;
        public static Action<string> AwardVideoLoadedCallback;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, string> AdShowFailedCallback;
        public static Action<string, string, bool> AdCloseCallback;

        /// <summary>The app id given to Initialize, or null before it.</summary>
        public static string AppId { get; private set; }

        /// <summary>Banner configurations recorded by SetBannerConfig, by scene.</summary>
        public static readonly Dictionary<string, float[]> Banners = new Dictionary<string, float[]>();

        /// <summary>Scenes whose banner was closed, in call order.</summary>
        public static readonly List<string> ClosedBanners = new List<string>();

        public static void Initialize(string appId)
        {
            AppId = appId;
            if (SDKInitFinishedCallback != null)
            {
                SDKInitFinishedCallback("initialized without an ad network");
            }
        }

        public static void PreloadAd()
        {
            if (PreloadAdFailedCallback != null)
            {
                PreloadAdFailedCallback("no ad network");
            }
        }

        public static bool CouldShowAd(string scene)
        {
            return false;
        }

        public static void ShowAd(string scene)
        {
            if (AdShowFailedCallback != null)
            {
                AdShowFailedCallback(scene, "no ad to show", "no ad network");
            }
        }

        public static void SetBannerConfig(string scene, string type, float x, float y, float width, float height, int interval)
        {
            Banners[scene] = new float[] { x, y, width, height, interval };
        }

        public static void CloseBanner(string scene)
        {
            ClosedBanners.Add(scene);
        }
    }
}
