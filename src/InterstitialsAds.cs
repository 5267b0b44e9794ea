/*
 * Keeps one interstitial preloaded: Start initialises the SDK, subscribes to the load event and
 * requests an ad, and every ShowAd call schedules another request two seconds later.
 */
using UnityEngine;

public class InterstitialsAds : MonoBehaviour {
	
	public static InterstitialsAds Instance;

	#region Sexy Unity Administration

	void Awake () {
		// Instance holds whichever object ran Awake last.
		Instance = this;
	}

	void Start() {
		if (!GoogleMobileAd.IsInited) {
			GoogleMobileAd.Init();		
		}
		// Removed again in OnDisable so the SDK event keeps no handler on a disabled object.
		GoogleMobileAd.OnInterstitialLoaded += OnInterstitialsLoaded;
		RequestAd();
	}

	#endregion

	void RequestAd()
	{
		Debug.Log ("load ad");
		
		// Load interstitial only if it is not loaded yet
		if (!GoogleMobileAd.IsInterstitialReady) 
			GoogleMobileAd.LoadInterstitialAd();
	}

	public void ShowAd()
	{
		Debug.Log ("Show Admob");
		
		// Show only if interstitial is loaded
		if(GoogleMobileAd.IsInterstitialReady)
		{
			GoogleMobileAd.ShowInterstitialAd();
		}
		else
		{
			Debug.Log ("No Interstitial Ad Ready");
		}
		// Runs whether or not an ad was shown, so a missing ad also triggers a new load.
		Invoke ("RequestAd", 2f);
	}

	public void ShowDelayedAd(float delay)
	{
		// Uses Invoke, so the delayed show is lost if this object is disabled or destroyed first.
		Invoke ("ShowAd", delay);
	}

	void OnInterstitialsLoaded()
	{
		Debug.Log ("Interstitial Ad Ready");
	}

	void OnDisable()
	{
		GoogleMobileAd.OnInterstitialLoaded -= OnInterstitialsLoaded;
	}
}
