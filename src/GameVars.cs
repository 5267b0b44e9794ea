/*
 * Keeps process-wide static game state and persists it through PlayerPrefs. Awake seeds the car
 * unlock table once, reloads credits, sound, car unlocks and the desert flag from stored keys,
 * then logs them; the Save methods write single values back immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameVars : MonoBehaviour
{
    public static int Credits;
    public static bool SoundOn = true;
    public static int SelectedCarNum;
    /// <summary>
    /// Keyed by car name; each car's stored flag uses the key CarUnlockedKey + "_" + name.
    /// </summary>
    public static Dictionary<string, bool> UnlockedCars;
    public static Game.LevelType LevelType;
    public static string CarUnlockedKey = "CarUnlockedKey";
    public static string CreditsKey = "CreditsKey";
    public static string DesertUnlockedKey = "DesertUnlockedKey";
    public static bool DesertUnlocked;
    public static int UnlockDesertCredits = 20000;

    private void Awake()
    {
        // Statics survive scene reloads, so the defaults, with only the first car unlocked, are
        // seeded only once per process.
        if (UnlockedCars == null)
        {
            UnlockedCars = new Dictionary<string, bool>();
            UnlockedCars.Add("Mustang", true);
            UnlockedCars.Add("SLS", false);
            UnlockedCars.Add("Ferrari", false);
        }

        InitVars();
        Dump();
    }

    public static void Dump()
    {
        Debug.Log("SelectedCarNum : " + SelectedCarNum);
        foreach (string k in UnlockedCars.Keys)
        {
            Debug.Log(string.Format("{0} : {1}", k, UnlockedCars[k]));
        }

        Debug.Log("Credits : " + Credits);
        Debug.Log("DesertUnlocked : " + DesertUnlocked);
    }

    public static void SaveCredits()
    {
        PlayerPrefs.SetInt(CreditsKey, Credits);
    }

    public static void SaveUnlockedCar(string name)
    {
        UnlockedCars[name] = true;
        PlayerPrefsX.SetBool(string.Format("{0}_{1}", CarUnlockedKey, name), true);
    }

    public static void SaveUnlockedDesert()
    {
        DesertUnlocked = true;
        PlayerPrefsX.SetBool(DesertUnlockedKey, true);
    }

    private static void InitVars()
    {
        // A missing key reads as 0 credits.
        Credits = PlayerPrefs.GetInt(CreditsKey);
        SoundOn = PlayerPrefsX.GetBool("SoundOn", true);
        // Keys are copied first because assigning UnlockedCars[key] while enumerating Keys would
        // invalidate the enumerator.
        string[] keys = new string[UnlockedCars.Count];
        UnlockedCars.Keys.CopyTo(keys, 0);
        foreach (string key in keys)
        {
            // A stored flag can only unlock; a missing or false value leaves a car that is
            // unlocked by default still unlocked.
            if (PlayerPrefsX.GetBool(string.Format("{0}_{1}", CarUnlockedKey, key), false))
            {
                UnlockedCars[key] = true;
            }
        }

        DesertUnlocked = PlayerPrefsX.GetBool(DesertUnlockedKey, false);
    }
}
