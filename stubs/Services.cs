// Stand-ins for the ad, billing and phone services that can't be had here: Google Mobile Ads, AppLovin,
// Unity Ads (UnityEngine.Advertisements), RevMob and Prime31's Google Play billing and EtceteraAndroid.
// Each prints one line for what the service or phone would do. The store answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
    public int id;
    public void Show() => Console.WriteLine("[ad] banner " + id + " shown");
}

public static class GoogleMobileAd
{
    static int bannerCount;
    public static bool IsInited { get; private set; }
    public static bool IsInterstitialReady { get; private set; }
    public static event Action OnInterstitialLoaded;

    public static void Init() => IsInited = true;

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) => new GoogleMobileAdBanner { id = ++bannerCount };

    public static void DestroyBanner(int id) => Console.WriteLine("[ad] banner " + id + " hidden");

    /// <summary>
    /// Loading is instant here: the ready flag and the loaded event come before the call returns,
    /// whereas the Google Mobile Ads plugin loads over the network and raises the event later.
    /// </summary>
    public static void LoadInterstitialAd()
    {
        IsInterstitialReady = true;
        OnInterstitialLoaded?.Invoke();
    }

    public static void ShowInterstitialAd()
    {
        IsInterstitialReady = false;
        Console.WriteLine("[ad] interstitial shown");
    }
}

public static class AppLovin
{
    static bool rewardedLoaded;
    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { }
    public static void LoadRewardedInterstitial() => rewardedLoaded = true;
    public static void PreloadInterstitial() { }
    public static bool IsIncentInterstitialReady() => rewardedLoaded;

    public static void ShowRewardedInterstitial()
    {
        rewardedLoaded = false;
        Console.WriteLine("[ad] AppLovin rewarded video shown");
    }

    public static void ShowInterstitial() => Console.WriteLine("[ad] AppLovin interstitial shown");
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// IsReady is always true, and Show reports Finished before it returns, whereas Unity Ads
        /// shows the ad first and calls back when it ends, also with Failed or Skipped.
        /// </summary>
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options = null)
        {
            Console.WriteLine("[ad] Unity video " + placementId + " played");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

public class RevMobLink
{
    public void Open() => Console.WriteLine("[ad] RevMob more-games link opened");
}

public class RevMob
{
    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName) => new RevMob();
    public RevMobLink CreateLink() => new RevMobLink();
}

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void QueryDone(string[] skus) =>
            queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus.Select(s => new GoogleSkuInfo { productId = s }).ToList());

        internal static void PurchaseFailed(string reason) => purchaseFailedEvent?.Invoke(reason, 1);

        /// <summary>For tests only: the store's callback for a paid purchase. No start, setting or command of
        /// the example reaches it.</summary>
        public static void ReportPaidPurchase(string productId) => purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = productId });
    }

    public static class GoogleIAB
    {
        public static void init(string publicKey) { }
        /// <summary>
        /// The inventory answers at once, with no purchases owned and no prices.
        /// </summary>
        public static void queryInventory(string[] skus) => GoogleIABManager.QueryDone(skus);

        public static void purchaseProduct(string productId)
        {
            Console.WriteLine("[store] purchase of " + productId + " asked: unpaid");
            GoogleIABManager.PurchaseFailed("unpaid: the store stand-in sells nothing");
        }

        public static void consumeProduct(string productId) => Console.WriteLine("[store] consumed " + productId);
    }

    public static class Utils
    {
        public static void logObject(object obj) => Console.WriteLine(obj);
    }

    public static class EtceteraAndroid
    {
        public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string imagePath) =>
            Console.WriteLine("[share] " + subject + ": " + text);

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML) =>
            Console.WriteLine("[email] to " + toAddress + ": " + subject);
    }
}
