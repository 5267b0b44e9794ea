using UnityEngine;

using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded video through Unity Ads, falling back to AppLovin, and grants NumCredits in
/// GiveReward.
/// </summary>
public class VideoAds : MonoBehaviour {

	public static VideoAds Instance;

	public int NumCredits = 2000;
	
	public bool ForceAppLovin;

	#region Sexy Unity Administration

	void Awake () {
		Instance = this;
	}

	void Start () {

		// Initialises AppLovin and preloads both its rewarded and its plain interstitial, so
		// either can serve as the fallback.
		AppLovin.SetSdkKey ("YOUR_APPLOVIN_SDK_KEY");
		AppLovin.InitializeSdk ();
		AppLovin.LoadRewardedInterstitial ();
		AppLovin.PreloadInterstitial ();
	}

	#endregion

	public void ShowRewardedAd() {
		// Shown without a result callback, so this path never grants credits.
		Advertisement.Show ("rewardedVideo");
	}

	public void ShowRewardedCreditsAd() {
		Debug.Log ("Show Credits Rewarded");

		// Unity Ads is used only when not forced to AppLovin and the placement is ready.
		if (!ForceAppLovin && Advertisement.IsReady ("rewardedVideo")) {
						var options = new ShowOptions {
							resultCallback = HandleCreditsShowResult
						};
						Advertisement.Show ("rewardedVideo", options);
				} else {
						Debug.Log ("No unity Rewarded Available. Show app lovin");

						if (AppLovin.IsIncentInterstitialReady ()) {
								AppLovin.ShowRewardedInterstitial ();
						} else {
								AppLovin.ShowInterstitial ();
						}
		
						// On the AppLovin path credits are granted at once, without waiting for
						// the ad's outcome.
						GiveReward ();
				}
	}

	private void HandleCreditsShowResult (ShowResult result) {
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			// Only a finished Unity ad pays out; skipped or failed results just log.
			GiveReward ();
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

	void GiveReward()
	{
		// With the default NumCredits each reward adds 2000, then saves credits and refreshes the
		// start screen text.
		GameVars.Credits += NumCredits;
		GameVars.SaveCredits ();
		StartUI.Instance.UpdateCreditsText ();
	}
}
