/*
 * Wraps Unity Ads rewarded video: Awake initializes the ad service, Show plays an ad when one is
 * ready, and AdsCallbackHandler invokes onReward only when the ad was watched to the end.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class RewardedVideoPlayer : MonoBehaviour {

    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no subscribers.
    /// </summary>
    public static Action onReward = delegate { };

    public string id_ios;
    public string id_android;

    static RewardedVideoPlayer instance;

    static bool testmode = false;

    static Action<ShowResult> ar;

    void Awake() {
        instance = this;
        if (Advertisement.isSupported) {
            // The Android id is used on every platform.
            string id = id_android;
            Advertisement.Initialize(id, testmode);
            if (Advertisement.isInitialized) {
                Debug.Log("Advertisement: initialized!");
            } else {
                Debug.Log("Advertisement: supported, but not initialized (" + id + ")");
            }
        } else {
            Debug.Log("Advertisement: not supported!");
        }
    }

    public static bool IsReady() {
        return Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady();
    }

    public static void Show() {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdsCallbackHandler;

        // Does nothing when no ad is ready, so callers can check IsReady first to handle that
        // case.
        if (Advertisement.IsReady()) {
            Advertisement.Show(options);
        }
    }

    public static void AdsCallbackHandler(ShowResult result) {
        switch (result) {
        case ShowResult.Finished:
            Debug.Log("Ad Finished. Rewarding player...");
            onReward();
            break;
        case ShowResult.Skipped:
            Debug.Log("Ad Skipped");
            break;
        case ShowResult.Failed:
            Debug.Log("Ad failed");
            break;
        }
    }

}
