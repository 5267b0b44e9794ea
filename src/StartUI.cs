/*
 * Drives the home screen. It counts launches in PlayerPrefs, shows a rating panel when the stored
 * count equals TimesPlayUntilRate, shows the credit balance and grants 500 credits on the first
 * launch. Rating either opens the store page directly or, after a low rating, offers a feedback
 * email. DoCreditedRating also adds 2500 credits before the same store visit.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StartUI : MonoBehaviour {

	public GameObject RatePanel;
	public GameObject BadRatePanel;
	public string PackageName = "com.torrador.trafficracing";

	public static StartUI Instance;
	public Text CreditsText;
	public Image RateImage;

	public float TimesPlayUntilRate = 1;
	private int timesPlayed;
	private bool doneCreditRating;

	void Awake()
	{
		Instance = this;
		// The stored count is read before it is incremented below. On the first launch it is 0, so
		// Start grants the starting credits.
		timesPlayed = PlayerPrefs.GetInt("TimesPlayUntilRate", 0);
		doneCreditRating = PlayerPrefsX.GetBool("DoneCreditRating", false);

		if(doneCreditRating == true)
		{
			// A faded rate button shows that the rating reward was already taken.
			RateImage.color = new Color (1f, 1f, 1f, .1f);
		}

		Debug.Log("timesPlayed : " + timesPlayed);
		// With the default of 1, the prompt appears only on the second launch, since later counts
		// pass it.
		if (timesPlayed == TimesPlayUntilRate) {
			ShowRatingPrompt ();
		}
		// The count is saved right away, so reloading this scene in the same session also counts
		// as a launch.
		PlayerPrefs.SetInt("TimesPlayUntilRate", timesPlayed + 1);
		PlayerPrefs.Save();
	}

	void Start () 
	{
		Time.timeScale = 1;

		//give starting credits
		if(timesPlayed == 0)
		{
			GameVars.Credits += 500;
			GameVars.SaveCredits();
		}

		UpdateCreditsText();

		BannerAds.Instance.ShowSmartBanner();
	}

	public void UpdateCreditsText()
	{
		CreditsText.text = string.Format( "{0} : {1}", ScriptLocalization.Get("YoureCreditsKey"), GameVars.Credits);
	}

	public void LoadCarScene()
	{
		BannerAds.Instance.HideSmartBanner();
		Application.LoadLevel("car_select");
	}

	public void OtherGames()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	#region Rate Game

	void ShowRatingPrompt()
	{
		Debug.Log("ShowRatingPrompt");
		RatePanel.SetActive(true);
	}

	public void DoCreditedRating()
	{
		// The flag, set and saved in DoRating, keeps the 2500-credit reward from being granted twice.
		if(doneCreditRating == false)
		{
			GameVars.Credits += 2500;
			GameVars.SaveCredits();
			Instance.UpdateCreditsText();
			DoRating();

		}
	}

	public void DoRating()
	{
		//save flag to say they have rated the game
		doneCreditRating = true;
		// The flag is written here rather than in DoCreditedRating, so a high rating without the
		// reward also blocks the reward later.
		PlayerPrefsX.SetBool("DoneCreditRating", true);
		RateImage.color = new Color (1f, 1f, 1f, .1f);
		
		//open app store with game id
		Application.OpenURL("market://details?id=" + PackageName);
		
	}

	public void CloseRatePanel()
	{
		RatePanel.SetActive(false);
		BadRatePanel.SetActive(false);
	}
	
	public void RateLow()
	{
		BadRatePanel.SetActive(true);
		RatePanel.SetActive(false);
	}
	
	public void RateHigh()
	{
		DoRating();
		CloseRatePanel();
	}
	
	public void SendBadRateEmail()
	{
		Debug.Log ("Send Feedback Email");
		RatePanel.SetActive(false);
		Prime31.EtceteraAndroid.showEmailComposer("trafficracing-support@studio.example", "Traffic Racing (Android)", string.Empty, false);
		CloseRatePanel();
	}	


	#endregion
}
