/*
 * Creates one smart banner docked at the top centre in Start, initialising the ad SDK first if
 * needed, and exposes the latest instance through Instance so other code can show it or remove it.
 */
using UnityEngine;

public class BannerAds : MonoBehaviour {
	
	public static BannerAds Instance;

	#region Sexy Unity Administration

	void Awake () {
		Instance = this;
	}

	void Start() {
		if (!GoogleMobileAd.IsInited)
		{
			GoogleMobileAd.Init();
		}
		// Both show and hide test this field for null, so calls made before Start has run do
		// nothing.
		banner = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
	}

	#endregion

	private GoogleMobileAdBanner banner;

	public void ShowSmartBanner() {
		Debug.Log ("BannerAds ShowSmartBanner");
		
		if (banner != null)
			banner.Show();
	}

	public void HideSmartBanner() {
		Debug.Log ("BannerAds HideSmartBanner");
		
		// Hiding destroys the banner by its id through GoogleMobileAd instead of calling a hide on
		// it.
		if (banner != null)
			GoogleMobileAd.DestroyBanner(banner.id);
	}
}
