// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api), the ad network the game's code names. A rewarded video
// loads LoadSeconds of engine time after it is asked for, then plays for VideoSeconds to its end and reports its
// reward; an interstitial shows and is closed after InterstitialSeconds; the bottom banner shows until hidden. The
// state lives on a hidden object, so it starts afresh with the engine. FailNextLoad (tests only) makes the next
// rewarded video fail to load.
using System;
using System.Collections;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal : MonoBehaviour
    {
        public const float LoadSeconds = 1f, VideoSeconds = 5f, InterstitialSeconds = 3f;
        public const int RewardAmount = 1;
        public const string RewardName = "reward";

        private static Appodeal instance;
        private bool videoLoaded, interstitialShown, bannerShown, failNextLoad;

        private static Appodeal Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("Appodeal");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Appodeal>();
                }
                return instance;
            }
        }

        public static bool IsRewardedVideoLoaded => Instance.videoLoaded;
        public static bool IsInterstitialShown => Instance.interstitialShown;
        public static bool IsBannerShown => Instance.bannerShown;

        internal static void FailNextLoad() => Instance.failNextLoad = true;

        public static void LoadRewardedVideo(Action onLoaded, Action onFailedToLoad)
        {
            Appodeal a = Instance;
            bool fail = a.failNextLoad;
            a.failNextLoad = false;
            a.Later(LoadSeconds, () =>
            {
                a.videoLoaded = !fail;
                (fail ? onFailedToLoad : onLoaded)?.Invoke();
            });
        }

        // Plays the loaded video to its end: onFinished gets the reward, then onClosed runs. With none loaded it only closes.
        public static void ShowRewardedVideo(string placement, Action<int, string> onFinished, Action onClosed)
        {
            Appodeal a = Instance;
            bool loaded = a.videoLoaded;
            a.videoLoaded = false;
            Debug.Log("Appodeal: rewarded video " + placement + (loaded ? string.Empty : " (none loaded)"));
            a.Later(loaded ? VideoSeconds : 0f, () =>
            {
                if (loaded) onFinished?.Invoke(RewardAmount, RewardName);
                onClosed?.Invoke();
            });
        }

        public static void ShowInterstitial(Action onShown, Action onClosed)
        {
            Appodeal a = Instance;
            a.interstitialShown = true;
            onShown?.Invoke();
            a.Later(InterstitialSeconds, () =>
            {
                a.interstitialShown = false;
                onClosed?.Invoke();
            });
        }

        public static void ShowBanner() => Instance.bannerShown = true;

        public static void HideBanner() => Instance.bannerShown = false;

        private void Later(float seconds, Action action) => StartCoroutine(After(seconds, action));

        private static IEnumerator After(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
