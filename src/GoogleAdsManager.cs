/*
 * Wraps the Google Mobile Ads banner and interstitial, using the ad unit IDs of the entry whose
 * device is "Android". Each request destroys the previous ad, builds a new one with a fresh
 * AdDelegate, and wires the SDK events to handler methods that forward them to that AdDelegate's
 * callbacks when set. ShowInterstitial starts a coroutine that requests the ad, waits for it to
 * load and then shows it, while ShowBanner requests and shows at once. Both show entry points and
 * RequestInterstitial do nothing when def.c_bAUSmartPass is true.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class GoogleAdsManager : MonoBehaviour
{
    /// <summary>
    /// Serialized list of per-device ad IDs; only the entry for "Android" is read.
    /// </summary>
    public AdsInfo[] adsInfo;

    public GoogleMobileAds.Api.BannerView banner;
    public GoogleMobileAds.Api.InterstitialAd interstitial;

    /// <summary>
    /// These callback holders are replaced on every request, so callers must attach to them after
    /// the matching Request call.
    /// </summary>
    public AdDelegate bannerDel;
    public AdDelegate interstitialDel;

    public AdsInfo AdsInfo_CurrentDevice
    {
        get
        {
            // Counts the entries before the first whose device is "Android" and indexes with that
            // count; with entries [iOS, Android] the loop breaks at count 1.
            int l_nCount = 0;

            foreach (var info in adsInfo)
            {
                string l_strTag = "Android";

                if (info.device == l_strTag)
                {
                    break;
                }

                l_nCount++;
            }

            return adsInfo[l_nCount];
        }
    }

    public void RequestBanner()
    {
        // Every call builds a new BannerView and a new bannerDel, so callbacks attached to the
        // previous bannerDel stop firing. The previous banner is destroyed first.
        if (banner != null)
        {
            banner.Destroy();
        }
        // Smart banner size at the bottom of the screen, with the ID taken from the Android entry.
        banner = new BannerView(AdsInfo_CurrentDevice.bannerID, AdSize.SmartBanner, AdPosition.Bottom);

        bannerDel = new AdDelegate();

        // Register for ad events.
        banner.AdLoaded += HandleAdLoaded;
        banner.AdFailedToLoad += HandleAdFailedToLoad;
        banner.AdOpened += HandleAdOpened;
        banner.AdClosing += HandleAdClosing;
        banner.AdClosed += HandleAdClosed;
        banner.AdLeftApplication += HandleAdLeftApplication;

        // Load a banner ad.
        banner.LoadAd(createAdRequest());
    }

    public void RequestInterstitial()
    {
        // Returns before touching the previous interstitial, so with the flag set no ad is created
        // or destroyed.
        if (def.c_bAUSmartPass)
        {
            return;
        }
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        // As with the banner, a fresh interstitialDel drops callbacks attached to the old one.
        interstitial = new InterstitialAd(AdsInfo_CurrentDevice.interstitialID);

        interstitialDel = new AdDelegate();

        // Register for ad events.
        interstitial.AdLoaded += HandleInterstitialLoaded;
        interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        interstitial.AdOpened += HandleInterstitialOpened;
        interstitial.AdClosing += HandleInterstitialClosing;
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        interstitial.LoadAd(createAdRequest());
    }

    public AdRequest createAdRequest()
    {
        // Every request carries the same test devices, keyword, unknown gender, fixed birthday,
        // non-child-directed tag and a background colour extra.
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("DeviceID")
            .AddKeyword("game")
            .SetGender(Gender.Unknown)
            .SetBirthday(new System.DateTime(2000, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    private void ShowInterstitial()
    {
        if (def.c_bAUSmartPass)
        {
            return;
        }
        // Shows only if the current interstitial has already loaded; otherwise the call does
        // nothing.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }

    }

    public void ShowBanner()
    {
        if (def.c_bAUSmartPass)
        {
            return;
        }
        // A new banner is requested on every call, destroying the one shown before.
        RequestBanner();

        banner.Show();
    }

    public void ShowInterstitial(AdDelegate.ClosedDelegate p_Del)
    {
        if (def.c_bAUSmartPass)
        {
            return;
        }
        // Showing runs in a coroutine so that the load can be awaited across frames without
        // blocking.
        StartCoroutine(ShowInterstitial_Exec(p_Del));
    }

    public IEnumerator ShowInterstitial_Exec(AdDelegate.ClosedDelegate p_Del)
    {
        RequestInterstitial();

        // This must follow RequestInterstitial, which replaces interstitialDel; attached earlier,
        // p_Del would sit on the discarded delegate and never run.
        interstitialDel.closedCallback += p_Del;

        // Polls once per frame until the ad reports loaded. A failed load ends the wait; the
        // caller hears of it through failedToLoadCallback.
        bool a_bFailed = false;
        interstitialDel.failedToLoadCallback += () => { a_bFailed = true; };
        while (!interstitial.IsLoaded())
        {
            if (a_bFailed)
            {
                yield break;
            }
            // Yielding a value waits one frame before IsLoaded is checked again.
            yield return (0);
        }

        // Calls the private parameterless overload, which checks IsLoaded once more before Show.
        ShowInterstitial();
    }

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        // Each handler forwards one SDK event to the matching callback of the current bannerDel
        // and skips it when no callback is set.
        if (bannerDel.loadedCallback != null)
        {
            bannerDel.loadedCallback();
        }
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (bannerDel.failedToLoadCallback != null)
        {
            bannerDel.failedToLoadCallback();
        }
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        if (bannerDel.openedCallback != null)
        {
            bannerDel.openedCallback();
        }
    }

    void HandleAdClosing(object sender, System.EventArgs args)
    {
        if (bannerDel.closingCallback != null)
        {
            bannerDel.closingCallback();
        }
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        if (bannerDel.closedCallback != null)
        {
            bannerDel.closedCallback();
        }
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        if (bannerDel.leftApplicationCallback != null)
        {
            bannerDel.leftApplicationCallback();
        }
    }


    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        // These handlers forward the same way as the banner handlers, but to interstitialDel; the
        // closed handler is where p_Del from ShowInterstitial runs.
        if (interstitialDel.loadedCallback != null)
        {
            interstitialDel.loadedCallback();
        }
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load runs the flag-setting lambda added in ShowInterstitial_Exec, which ends
        // its polling loop.
        if (interstitialDel.failedToLoadCallback != null)
        {
            interstitialDel.failedToLoadCallback();
        }
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        if (interstitialDel.openedCallback != null)
        {
            interstitialDel.openedCallback();
        }
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        if (interstitialDel.closingCallback != null)
        {
            interstitialDel.closingCallback();
        }
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        if (interstitialDel.closedCallback != null)
        {
            interstitialDel.closedCallback();
        }
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        if (interstitialDel.leftApplicationCallback != null)
        {
            interstitialDel.leftApplicationCallback();
        }
    }

    //-------------------------------------------------------------

    /// <summary> 広告情報 </summary>
    [System.Serializable]
    public class AdsInfo
    {
        /// <summary> デバイス比較用 </summary>
        [SerializeField]
        public string device;
        /// <summary> バナーID </summary>
        [SerializeField]
        public string bannerID;
        /// <summary> インタースティシャルID </summary>
        [SerializeField]
        public string interstitialID;
    };

    // Deleages
    public class AdDelegate
    {
        /// <summary> バナーロード時 </summary>
        public delegate void LoadedDelegate();
        /// <summary>
        /// Each field is a multicast delegate, so += adds callers without replacing earlier ones.
        /// </summary>
        public LoadedDelegate loadedCallback;

        /// <summary> バナー失敗時 </summary>
        public delegate void FailedToLoadDelegate();
        public FailedToLoadDelegate failedToLoadCallback;

        /// <summary> バナー開いた時 </summary>
        public delegate void OpenedDelegate();
        public OpenedDelegate openedCallback;

        /// <summary> バナー閉じる時 </summary>
        public delegate void ClosingDelegate();
        public ClosingDelegate closingCallback;

        /// <summary> バナー閉じた時 </summary>
        public delegate void ClosedDelegate();
        public ClosedDelegate closedCallback;

        /// <summary> アプリを離れた時 </summary>
        public delegate void LeftApplicationDelegate();
        public LeftApplicationDelegate leftApplicationCallback;
    }
}
