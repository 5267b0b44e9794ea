/*
 * Runs one driving session for the car chosen in GameVars. Awake activates only that car, wires
 * its engine sound and camera-mounted audio and shake into this object and its Drive, then applies
 * the stored sound setting. During play, each fast pass adds points and queues a "+N" label, and
 * Update copies the Drive singleton's speed and gear onto the HUD. The first crash plays audio,
 * shakes the camera, shows an ad and starts EndGame, which stops the car, banks the score as
 * credits and animates the credit count. Public methods pause through the menu, toggle sound,
 * restart the level or return home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = System.Random;
using Debug = UnityEngine.Debug;

public class Game : MonoBehaviour
{
    public enum LevelType
    {
        Normal,
        Desert
    }


    public bool TestMode;
    public CameraShake CrashCameraShake;
    public AudioSource CarCrashAudio;
    public AudioSource CarPassAudio;
    public GameObject Arms;
    public Text ScoreText;
    public int TotalScore;
    public GameObject[] Cars;
    public int CurrentCarNum;

    public int ScorePerPass = 10;

    public Text SpeedText;
    public Text GearText;
    public Text GearRatioText;
    public Text RPMText;
    public GameObject ScoreTextPrefab;
    public GameObject ScoreTextParent;

    public GameObject Menu;
    public Text SoundOnText;
    public Transform MovingRoad;

    public GameObject GameEndCanvas;
    public Text GameEndScoreText;
    public Text GameEndCreditsText;


    // Internal vars
    private SoundController SoundController;

    /// <summary>
    /// Holds "+N" strings from AddFastPassScore; ShowScore releases one every 0.25 s, so a burst of
    /// three passes shows three labels staggered over about half a second.
    /// </summary>
    private Queue scoreTextQueue = new Queue();

    private Drive currentDrive;

    /// <summary>
    /// Latch that lets the crash sequence run once; later collisions are ignored.
    /// </summary>
    private bool crashed;

    // Singleton
    public static Game Instance;

    private void Awake()
    {
        // Index into Cars; it must be inside the array's range or Awake throws.
        CurrentCarNum = GameVars.SelectedCarNum;

        Instance = this;
        // Load car params
        for (int i = 0; i < Cars.Length; i++)
        {
            if (i != CurrentCarNum)
                Cars[i].SetActive(false);
        }

        Cars[CurrentCarNum].SetActive(true);
        // Must run before SetSoundLevels, which uses the SoundController assigned in SetupCar.
        SetupCar();

        SetSoundLevels();
    }

    // Use this for initialization
    private void Start()
    {
        // Time scale persists across scene loads, so a restart made while the pause menu set it to
        // 0 would otherwise stay frozen.
        Time.timeScale = 1;
        GearText.enabled = false;
        GearRatioText.enabled = false;
        RPMText.enabled = false;

        InvokeRepeating("ShowScore", 0, 0.25f);
        // Runs after Awake has set currentDrive; for example, a base of 10 with a multiplier of 3
        // gives 30 points per pass.
        ScorePerPass *= currentDrive.ScoreMultiplier;
    }

    private void SetupCar()
    {
        currentDrive = Cars[CurrentCarNum].GetComponent<Drive>();
        SoundController =
            Cars[CurrentCarNum].transform.FindChildByName("EngineSound").GetComponent<SoundController>();
        SoundController.engineThrottle = currentDrive.CarSoundClip;
        SoundController.engineThrottlePitchFactor = currentDrive.CarSoundDefaultPitch;
        SoundController.engineThrottleVolume = currentDrive.CarSoundDefaultVolume;

        CrashCameraShake = currentDrive.DriveCamera.GetComponent<CameraShake>();
        CarCrashAudio = currentDrive.DriveCamera.transform.FindChildByName("CrashSound")
            .GetComponent<AudioSource>();
        CarPassAudio = currentDrive.DriveCamera.transform.FindChildByName("CarPassingSound")
            .GetComponent<AudioSource>();
        currentDrive.CarCollideSound = currentDrive.DriveCamera.transform.FindChildByName("CarCollideSound")
            .GetComponent<AudioSource>();
        currentDrive.CarHootSound =
            currentDrive.DriveCamera.transform.FindChildByName("CarHootSound").GetComponent<AudioSource>();
    }

    public void CarCrash()
    {
        // With TestMode set, crashes do nothing at all: no sound, no ad, no game end.
        if (!Instance.TestMode && !crashed)
        {
            crashed = true;
            CarCrashAudio.Play();
            CrashCameraShake.enabled = true;
            InterstitialsAds.Instance.ShowAd();
            StartCoroutine(EndGame());
        }
    }

    public void AddFastPassScore()
    {
        CarPassAudio.Play();
        TotalScore += ScorePerPass;
        ScoreText.text = string.Format("{0}", TotalScore);
        // Only queues the label text; the floating object is created later by ShowScore.
        scoreTextQueue.Enqueue(string.Format("+{0}", ScorePerPass));
    }


    public bool AccDown
    {
        get { return currentDrive.AccDown; }
        set { currentDrive.AccDown = value; }
    }

    public bool BrakeDown
    {
        get { return currentDrive.BrakeDown; }
        set { currentDrive.BrakeDown = value; }
    }

    // Update is called once per frame
    private void Update()
    {
        SpeedText.text = string.Format("{0:f0}", Drive.Instance.CurrentSpeed);
        // CurrentGear is zero-based, so gear 0 is shown as 1; the same index selects the ratio on
        // the next line.
        GearText.text = string.Format("{0}", Drive.Instance.CurrentGear + 1);
        GearRatioText.text = string.Format("{0}", Drive.Instance.GearRatios[Drive.Instance.CurrentGear]);
        RPMText.text = string.Format("{0}", Drive.Instance.RPM);
    }


    /// <summary>
    /// Destroys the Drive, arms and engine sound first so input and engine audio stop at once.
    /// After half a second it saves the credits before the counting animation, so the animation
    /// only affects the display. The loop takes TotalScore + 1 steps of at least 0.005 s each;
    /// because a wait ends no sooner than the next frame, 300 points take roughly 300 frames.
    /// </summary>
    private IEnumerator EndGame()
    {
        Drive.Instance.CurrentSpeed = 0;
        Destroy(Arms);
        Destroy(Drive.Instance);
        Destroy(SoundController.GetComponentInChildren<AudioSource>());
        Destroy(SoundController);

        yield return new WaitForSeconds(0.5f);

        Debug.Log("Saving Score : " + TotalScore);
        // Captured before the score is added so the label can count up from the old balance to the
        // new one.
        int preScoreCredits = GameVars.Credits;
        GameVars.Credits += TotalScore;
        GameVars.SaveCredits();
        Achivements.Instance.SaveScore(TotalScore);
        ShowEndGameCanvas();
        var creditsText = ScriptLocalization.Get("CreditsKey");
        GameEndCreditsText.text = string.Format("{0} : {1}C", creditsText, preScoreCredits);
        for (int i = 0; i <= TotalScore; i++)
        {
            GameEndCreditsText.text = string.Format("{0} : {1}C", creditsText, preScoreCredits + i);
            yield return new WaitForSeconds(0.005f);
        }
    }

    public void ShowEndGameCanvas()
    {
        GameEndCanvas.SetActive(true);
        GameEndScoreText.text = string.Format("{0} : {1}", ScriptLocalization.Get("ScoreKey"), TotalScore);
    }

    public void RestartGame()
    {
        // The Single load replaces every open scene with the base scene, then the level scene
        // chosen by GameVars.LevelType is added on top.
        SceneManager.LoadScene("game_basic", LoadSceneMode.Single);
        if (GameVars.LevelType == LevelType.Normal)
            SceneManager.LoadScene("game_level_normal", LoadSceneMode.Additive);
        if (GameVars.LevelType == LevelType.Desert)
            SceneManager.LoadScene("game_level_desert", LoadSceneMode.Additive);
    }


    private void ShowScore()
    {
        if (scoreTextQueue.Count > 0)
        {
            GameObject textgo = Instantiate(ScoreTextPrefab);
            textgo.transform.parent = ScoreTextParent.transform;
            textgo.transform.localPosition = Vector3.zero;

            string newText = (string) scoreTextQueue.Dequeue();
            textgo.GetComponentInChildren<Text>().text = newText;

            // The label rises 300 units over 2 s and is destroyed at the end, while its alpha
            // fades from 1 to 0 during the first second.
            LeanTween.moveLocalY(textgo, 300, 2).setOnComplete(() => { Destroy(textgo); });
            LeanTween.value(textgo, 1, 0, 1)
                .setOnUpdate(val => { textgo.GetComponentInChildren<Text>().color = new Color(1, 1, 1, val); });
        }
    }


    public void ToggleSound()
    {
        GameVars.SoundOn = !GameVars.SoundOn;
        SetSoundLevels();
        PlayerPrefsX.SetBool("SoundOn", GameVars.SoundOn);
    }

    private void SetSoundLevels()
    {
        if (!GameVars.SoundOn)
        {
            Debug.Log("Turn sound off");
            SoundController.enabled = false;

            // FindObjectsOfType returns only sources on active objects; sources that appear later
            // keep their own volume.
            FindObjectsOfType<AudioSource>().ToList().ForEach(a => a.volume = 0);
        }
        else
        {
            Debug.Log("Turn sound on");
            SoundController.enabled = true;
            // Turning sound on sets every found source to 0.5, whatever its volume was before.
            FindObjectsOfType<AudioSource>().ToList().ForEach(a => a.volume = 0.5f);
        }


        UpdateMenuLabels();
    }

    public void ShowHideMenu()
    {
        Menu.SetActive(!Menu.activeSelf);
        // Pauses the game by zeroing the time scale while the menu is open.
        Time.timeScale = Menu.activeSelf ? 0 : 1;
    }

    public void GoHome()
    {
        InterstitialsAds.Instance.ShowAd();
        Application.LoadLevelAsync("home");
    }

    private void UpdateMenuLabels()
    {
        // The label names the action the button performs, so "SOUND OFF" appears while sound is
        // on.
        SoundOnText.text = GameVars.SoundOn ? "SOUND OFF" : "SOUND ON";
    }
}
