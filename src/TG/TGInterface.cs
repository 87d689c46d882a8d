/*
 * Wraps the TGSDK ad library in a singleton. Awake registers the SDK callbacks, and Init, on
 * Android only, initializes the SDK and starts preloading. The banner is laid out once
 * initialization finishes and shown once preloading succeeds. Award and static-picture ads close
 * the banner first, and the banner comes back after any non-banner ad closes or fails to show.
 * Award-ad closes reach OnAdCloseCallBack with the award flag, and an award ad that cannot be
 * shown raises OnShowAwardADFailCallBack.
 */
using System.Collections.Generic;
using UnityEngine;
using Together;

namespace TG
{
    public class TGInterface : GameCode.Common.GameMonoSingleton<TGInterface>
    {
        public string APPID = "YOUR_TGSDK_APP_ID";
        /// <summary>
        /// 奖励视频场景
        /// </summary>
        public string AwardADScene = "YOUR_AWARD_AD_SCENE_ID";
        public string BannerADScene = "YOUR_BANNER_AD_SCENE_ID";
        public string StaticPictureADScene = "YOUR_STATIC_PICTURE_AD_SCENE_ID";
        private void Awake()
        {
            TGSDK.SDKInitFinishedCallback = (msg) =>
            {
                Debug.Log("TGS 模块加载完成 :" + msg);
                // Lays the banner out as a full-width strip on the bottom edge, 8% of the screen
                // tall: on a 1920-pixel-high screen it is 153.6 pixels tall and starts at y =
                // systemHeight - 153.6.
                float height = Screen.height * 0.08f;
                TGSDK.SetBannerConfig(BannerADScene, "TGBannerNormal", 0, (Display.main.systemHeight - height), Display.main.systemWidth, height, 30);
            };

            // The banner is only shown once preloading succeeds, because Init only starts the
            // preload.
            TGSDK.PreloadAdSuccessCallback = (msg) =>
            {
                Debug.Log("广告加载完成," + msg);
                ShowBannerAD();
            };

            TGSDK.InterstitialLoadedCallback = (sdk) =>
            {
                Debug.Log("插屏视频SDK :: " + sdk);
                // Records the name of each SDK that reports a loaded interstitial.
                sdkList.Add(sdk);
            };

            TGSDK.InterstitialVideoLoadedCallback = (name) => {
                Debug.Log("插屏视频名字 :: " + name);
            };
            
            // A non-banner ad that fails to show falls back to the banner. A failing banner is not
            // retried here, so it cannot keep re-triggering itself.
            TGSDK.AdShowFailedCallback = (scene, msg,err) =>
            {
                TGSDK.CloseBanner(BannerADScene);
                if (!scene.Equals(BannerADScene))
                {
                    ShowBannerAD();
                }
            };

             TGSDK.AdShowSuccessCallback = (scene, msg) =>
            {
                Debug.Log(scene);
                Debug.Log(msg);
            };




            // The += runs after the = above, so a show failure runs both the banner fallback and
            // this logging.
            TGSDK.AdShowFailedCallback += (scene, msg, err) =>
            {
                Debug.Log("err:" + scene);
                Debug.Log("err:" + msg);
                Debug.Log("err:" + err);
            };

            TGSDK.AwardVideoLoadedCallback = (msg) =>
            {
                Debug.Log("视频加载完成 " + msg);

            };
            TGSDK.PreloadAdFailedCallback = (msg) =>
            {
                Debug.Log("预加载广告失败:" + msg);
            };

            // Only award-scene closes are forwarded, with the award flag. Every non-banner close
            // then brings back the banner that was closed before the ad showed.
            TGSDK.AdCloseCallback = (scene, msg, award) =>
            {
                if (scene.Equals(AwardADScene))
                {
                    
                    OnAdCloseCallBack.Invoke(award);
                }
                if (!scene.Equals(BannerADScene))
                {
                    ShowBannerAD();
                }
            };
        }

        List<string> sdkList = new List<string>();

        public event GameCode.Common.GameAction OnAdPlayCallBack = GameCode.Common.GameEvent.CreateEvent();

        public event GameCode.Common.GameAction<bool> OnAdCloseCallBack = GameCode.Common.GameEvent<bool>.CreateEvent();

        /// <summary>
        /// 展示奖励广告失败回调
        /// </summary>
        public event GameCode.Common.GameAction OnShowAwardADFailCallBack = GameCode.Common.GameEvent.CreateEvent();
        public void Init()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                TGSDK.Initialize(APPID);
                TGSDK.PreloadAd();
            }
        }

        public void ShowAwardAD()
        {
            Debug.Log("奖励视频");
            if (Application.platform == RuntimePlatform.Android)
            {

                // If no award ad is ready, subscribers hear of it through the failure event and
                // the banner is shown instead.
                if (TGSDK.CouldShowAd(AwardADScene))
                {
                    // The banner is closed before the full-screen ad, and AdCloseCallback shows it
                    // again afterwards.
                    TGSDK.CloseBanner(BannerADScene);
                    TGSDK.ShowAd(AwardADScene);
                }
                else
                {
                    Debug.Log("播放失败");
                    OnShowAwardADFailCallBack.Invoke();
                    ShowBannerAD();
                }
            }
        }

        public void ShowBannerAD()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                TGSDK.ShowAd(BannerADScene);
            }
        }

        public void ShowStaticPictureAD()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // As with award ads, the banner comes back through AdCloseCallback when this ad
                // closes.
                TGSDK.CloseBanner(BannerADScene);
                TGSDK.ShowAd(StaticPictureADScene);
            }
        }
    }
}
