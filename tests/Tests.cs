/*
 * Drives the game's scenes end to end by handing typed lines to Host.Do, then asserting on printed
 * console text, live scene objects, the static GameVars and saved PlayerPrefs. Each test starts
 * from the state the constructor rebuilds, then climbs the helper chain Launch, ToCarSelect and
 * ToGame to reach the scene it checks, so a change to one scene's entry steps shows up in every
 * later test. Ads, store purchases, sounds, shares and opened URLs are seen only through the text
 * Capture collects. The tests share static state, so the assembly turns parallel runs off.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes as the example builds them, through the host's own typed lines: one test a job, then
/// the rules the jobs rest on, beside their job. Each test starts from cleared PlayerPrefs and a fixed seed.
/// </summary>
public class Jobs
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before each one and resets the saved
    /// and static state the tests read, keeping credits, unlocks and car choice from one test out
    /// of the next.
    /// </summary>
    public Jobs()
    {
        // Clearing PlayerPrefs makes the next launch a first launch: the launch test relies on it
        // to see the 500 starting credits granted, and the rating test relies on it to see the
        // panel only from the second launch.
        PlayerPrefs.DeleteAll();
        // A null table makes the next home load rebuild the unlocked cars from PlayerPrefs instead
        // of keeping one left by an earlier test.
        GameVars.UnlockedCars = null;
        // Puts the car choice back to index 0 so StartGame and game setup do not see a choice made
        // in another test.
        GameVars.SelectedCarNum = 0;
        // A fixed seed makes Random draws, such as traffic and terrain picks, repeat from run to
        // run, and the exact values asserted below depend on that.
        Random.InitState(7);
        // Starts with the device level; the player steers only when a test issues its own tilt
        // line.
        Input.acceleration = Vector3.zero;
        // Under Android the iOS rate button stays hidden; SmallBehaviours switches to iPhone to
        // see it appear, and this line undoes that for the next test.
        Application.platform = RuntimePlatform.Android;
        Host.RealTime = false;
        Scenes.Register();
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns what was written; the
    /// finally restores the real writer even when an assertion or exception escapes, so later
    /// output is not swallowed.
    /// </summary>
    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Runs the typed lines and returns what they printed.</summary>
    static string Play(params string[] lines) => Capture(() => Array.ForEach(lines, Host.Do));

    /// <summary>
    /// Loads a scene directly, skipping the menu lines that normally lead there; the level tests
    /// use it to open env_select without passing through car select.
    /// </summary>
    static void Load(string scene) => UnityEngine.SceneManagement.SceneManager.LoadScene(scene);

    /// <summary>A start of the program: the home scene and its first frame.</summary>
    static string Launch()
    {
        // Nulled here as well as in the constructor so that a second Launch within one test
        // rereads unlocks from PlayerPrefs, as a real restart would; the unlock tests depend on
        // this.
        GameVars.UnlockedCars = null;
        // The home load is captured before the wait, so the banner line it prints is part of the
        // returned text the launch test matches.
        return Capture(() => Load("home")) + Play("wait 0.02");
    }

    static void ToCarSelect()
    {
        // Always begins with a fresh launch, so the unlocked cars are reread before the carousel
        // opens.
        Launch();
        Play("StartUI.LoadCarScene", "wait 0.02");
    }

    /// <summary>
    /// The carSelect lines run while the carousel is open, letting a test pick a car, for example
    /// one SwitchRight, before StartGame stores the choice.
    /// </summary>
    static void ToGame(params string[] carSelect)
    {
        ToCarSelect();
        Play(carSelect);
        // StartGame leads to env_select and ChooseNormal to game_basic; the waits between let each
        // new scene start before the next line acts on it.
        Play("SwitchCars.StartGame", "wait 0.02", "LevelSelect.ChooseNormal", "wait 0.02");
    }

    /// <summary>
    /// Returns the first live object of type T, or null when none exists; used where one instance
    /// is expected, so the order of the results does not matter.
    /// </summary>
    static T Live<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();
    /// <summary>
    /// GameObject.Find returns only active objects, so Active also tells whether a panel or button
    /// is currently shown.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Throws when the object is missing or inactive, so a Text check also fails when its label is
    /// hidden.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Read only while a car is driving; after a crash the tests expect Drive.Instance to be null.
    /// </summary>
    static Transform Player => Drive.Instance.transform;

    /// <summary>A traffic car in play, copied from the pool's first prefab, as the pool's first spawn is.</summary>
    static Car Traffic(int prefab = 0)
    {
        // Copies a pool prefab directly instead of waiting for a spawn, so sensor tests get a car
        // without meeting the pool's speed and timer conditions; prefab 0 and prefab 1 give the
        // Sedan(Clone) and Truck(Clone) named in the stay lines.
        var car = Object.Instantiate(Live<CarPool>().CarPrefabs[prefab]).GetComponent<Car>();
        // Lets the copied car run a frame before any sensor lines reach it.
        Play("wait 0.02");
        return car;
    }

    // Home

    [Fact]
    public void Launch_LoadsSavedState_GrantsStartingCreditsOnce_ShowsBanner()
    {
        // Matched by pattern because the banner number is not fixed by the test, only the word
        // shown.
        Assert.Matches(@"\[ad\] banner \d+ shown", Launch());
        Assert.Equal("Your Credits : 500", Text("CreditsText"));
        // These flags are saved between the two launches to prove that the second launch reads
        // sound, car and desert state back from PlayerPrefs, while the credits stay 500 rather
        // than being granted again.
        PlayerPrefsX.SetBool("SoundOn", false);
        PlayerPrefsX.SetBool("CarUnlockedKey_SLS", true);
        PlayerPrefsX.SetBool("DesertUnlockedKey", true);
        Launch();
        Assert.Equal("Your Credits : 500", Text("CreditsText"));
        Assert.False(GameVars.SoundOn);
        Assert.True(GameVars.UnlockedCars["SLS"]);
        Assert.False(GameVars.UnlockedCars["Ferrari"]);
        Assert.True(GameVars.DesertUnlocked);
    }

    [Fact]
    public void Rating_PanelOnTheMatchingLaunch_HighLowEmailClose()
    {
        // The panel is hidden on the first launch after the clear and shown on the second.
        Launch();
        Assert.False(Active("RatePanel"));
        Launch();
        Assert.True(Active("RatePanel"));
        // RateHigh prints the store listing, hides the panel, dims RateImage to alpha 0.1 and
        // saves DoneCreditRating, all checked next.
        Assert.Contains("[open URL] market://details?id=com.torrador.trafficracing", Play("StartUI.RateHigh"));
        Assert.False(Active("RatePanel"));
        Assert.Equal(0.1f, Live<StartUI>().RateImage.color.a);
        Assert.True(PlayerPrefsX.GetBool("DoneCreditRating", false));
        // RateLow still opens BadRatePanel after a high rating, and its email line closes that
        // panel again.
        Play("StartUI.RateLow");
        Assert.True(Active("BadRatePanel"));
        Assert.Contains("[email] to trafficracing-support@studio.example", Play("StartUI.SendBadRateEmail"));
        Assert.False(Active("BadRatePanel"));
        // Once a rating is saved, the panel stays hidden on the next launch.
        Launch();
        Assert.False(Active("RatePanel"));
    }

    [Fact]
    public void CreditedRating_GivesItsCreditsOnceOnly()
    {
        Launch();
        // Two calls in one session add credits only once: 500 starting plus 2500 gives 3000.
        Play("StartUI.DoCreditedRating", "StartUI.DoCreditedRating");
        Assert.Equal("Your Credits : 3000", Text("CreditsText"));
        // After a relaunch a third call leaves the saved total at 3000, so the once-only guard is
        // kept in PlayerPrefs and not only in memory.
        Launch();
        Play("StartUI.DoCreditedRating");
        Assert.Equal(3000, PlayerPrefs.GetInt("CreditsKey"));
    }

    [Fact]
    public void RewardedVideo_PaysThroughUnityAds_OrAppLovinWhenForced()
    {
        Launch();
        // The plain rewarded ad pays nothing, leaving the 500 starting credits.
        Play("VideoAds.ShowRewardedAd");
        Assert.Equal(500, GameVars.Credits);
        // Each credits video adds 2000: 500 becomes 2500 on the default network, and 4500 once
        // ForceAppLovin true sends the next one to the other network.
        Assert.Contains("[ad] Unity video rewardedVideo played", Play("VideoAds.ShowRewardedCreditsAd"));
        Assert.Equal("Your Credits : 2500", Text("CreditsText"));
        Assert.Contains("[ad] AppLovin rewarded video shown", Play("VideoAds.ForceAppLovin true", "VideoAds.ShowRewardedCreditsAd"));
        Assert.Equal(4500, PlayerPrefs.GetInt("CreditsKey"));
    }

    [Fact]
    public void Ads_BannerInterstitialsMoreGamesAndStorePage()
    {
        Launch();
        Assert.Matches(@"\[ad\] banner \d+ hidden", Play("BannerAds.HideSmartBanner"));
        // Asking again at once finds no interstitial ready, so two cannot be shown back to back.
        Assert.Contains("[ad] interstitial shown", Play("InterstitialsAds.ShowAd"));
        Assert.Contains("No Interstitial Ad Ready", Play("InterstitialsAds.ShowAd"));
        // After 2.1 seconds one is ready again; ShowDelayedAd 1 has not shown it at 0.9 seconds,
        // and the next 0.2 seconds carry past the one-second delay, at 1.1, so it appears.
        Assert.DoesNotContain("[ad] interstitial shown", Play("wait 2.1", "InterstitialsAds.ShowDelayedAd 1", "wait 0.9"));
        Assert.Contains("[ad] interstitial shown", Play("wait 0.2"));
        Assert.Contains("[ad] RevMob more-games link opened", Play("MoreGamesAd.ShowMoreGamesAd"));
        Assert.Contains("[open URL] https://play.google.com/store/apps/developer", Play("StartUI.OtherGames"));
    }

    [Fact]
    public void Share_PutsTheScoreInTheTitleAfterAScoringGame()
    {
        Launch();
        // With no game played the share title is the plain invitation.
        Assert.Contains("[share] Check out 'Traffic Racing' game: I'm playing Traffic Racing.", Play("ShareHandler.Share"));
        ToGame();
        Play("Game.AddFastPassScore");
        // One fast pass scores 10, and the share title carries that score until going home resets
        // it to the plain text.
        Assert.Contains("[share] Beat my Score in'Traffic Racing' game : 10: I'm playing", Play("ShareHandler.Share"));
        Play("Game.GoHome", "wait 0.02");
        Assert.Contains("[share] Check out", Play("ShareHandler.Share"));
    }

    [Fact]
    public void CarSelect_OpensWithTheBannerHidden()
    {
        Launch();
        // Leaving for car select hides the banner, read from the word in the printed banner line.
        Assert.Contains("hidden", Play("StartUI.LoadCarScene"));
        Assert.Equal("car_select", Application.loadedLevelName);
    }

    // Car select

    [Fact]
    public void Carousel_ShowsPriceUnlockOrStartAndMultiplierOfTheCarInFront()
    {
        ToCarSelect();
        // Only two price labels exist, one for each priced car.
        Assert.Equal(new[] { "5000c", "15000c" }, Object.FindObjectsOfType<Text>().Where(t => t.name == "PriceLabel").Select(t => t.text));
        Play("SwitchCars.SwitchRight");
        // One right switch brings the first priced car to local zero, the carousel centre, and the
        // price, 2x multiplier and Unlock button shown belong to it.
        Assert.Equal(Vector3.zero, GameObject.Find("SLS").transform.localPosition);
        Assert.Equal("5000c", Text("PriceText"));
        Assert.Equal("2x Score", Text("ScoreMultiplierText"));
        Assert.True(Active("UnlockCarButton"));
        Assert.False(Active("StartButton"));
        Play("SwitchCars.SwitchRight", "SwitchCars.SwitchRight");
        // Two more switches reach a car with an empty price whose Start button is shown.
        Assert.Equal("", Text("PriceText"));
        Assert.True(Active("StartButton"));
    }

    [Fact]
    public void UnlockCar_TakesCreditsAndIsKept_ElseAsksAnUnpaidPurchase()
    {
        ToCarSelect();
        Play("SwitchCars.SwitchRight");
        // 500 credits cannot pay the 5000 price, so the unlock turns into a store purchase printed
        // as unpaid, leaving the car locked and the credits at 500.
        Assert.Contains("[store] purchase of traffic_racing_unlock_car1 asked: unpaid", Play("SwitchCars.UnlockCar"));
        Assert.False(GameVars.UnlockedCars["SLS"]);
        Assert.Equal(500, GameVars.Credits);
        GameVars.Credits = 6000;
        // With 6000 credits the unlock takes 5000, saving 1000, and the Start button shows at
        // once.
        Play("SwitchCars.UnlockCar");
        Assert.Equal(1000, PlayerPrefs.GetInt("CreditsKey"));
        Assert.True(Active("StartButton"));
        Launch();
        // The relaunch rereads that unlock from PlayerPrefs.
        Assert.True(GameVars.UnlockedCars["SLS"]);
    }

    [Fact]
    public void Purchases_QueriedAtStart_OnlyAPaidOneUnlocksAndReloads()
    {
        Launch();
        // The three product IDs are registered in this order by the time home has launched.
        Assert.Equal(new[] { "traffic_racing_unlock_car1", "traffic_racing_unlock_car2", "unlock_desert_level" }, IAPManager.IAPAmounts.Keys);
        Play("StartUI.LoadCarScene", "wait 0.02");
        // Held so the test can see the carousel destroyed by the reload the purchase triggers.
        var carousel = Live<SwitchCars>();
        GoogleIABManager.ReportPaidPurchase("traffic_racing_unlock_car2");
        Assert.True(GameVars.UnlockedCars["Ferrari"]);
        Assert.False(GameVars.UnlockedCars["SLS"]);
        // A paid car2 purchase unlocks only its car and reloads car_select: the held carousel
        // compares equal to null through Unity's destroyed-object check while the scene name is
        // unchanged.
        Assert.True(carousel == null);
        Assert.Equal("car_select", Application.loadedLevelName);
        GoogleIABManager.ReportPaidPurchase("traffic_racing_unlock_car1");
        // The other two products unlock their car and save the desert flag the same way.
        GoogleIABManager.ReportPaidPurchase("unlock_desert_level");
        Assert.True(GameVars.UnlockedCars["SLS"]);
        Assert.True(PlayerPrefsX.GetBool("DesertUnlockedKey", false));
    }

    [Fact]
    public void StartGame_RemembersTheCarInFront_GoBackGoesHome()
    {
        ToCarSelect();
        Play("SwitchCars.GoBack");
        Assert.Equal("home", Application.loadedLevelName);
        // Two right switches then StartGame store SelectedCarNum 2 and move on to env_select.
        Play("StartUI.LoadCarScene", "wait 0.02", "SwitchCars.SwitchRight", "SwitchCars.SwitchRight", "SwitchCars.StartGame");
        Assert.Equal(2, GameVars.SelectedCarNum);
        Assert.Equal("env_select", Application.loadedLevelName);
    }

    // Level select

    [Fact]
    public void NormalLevel_LoadsTheGameWithTheNormalLevelAdded()
    {
        Launch();
        Load("env_select");
        // Even with car select skipped, ChooseNormal loads game_basic with the Normal level, whose
        // first terrain block is Rocks.
        Play("wait 0.02", "LevelSelect.ChooseNormal");
        Assert.Equal("game_basic", Application.loadedLevelName);
        Assert.Equal(Game.LevelType.Normal, GameVars.LevelType);
        Assert.Equal("Rocks", Live<TerrainGen>().TerrainBlockPrefabs[0].TerrainPrefab.name);
    }

    [Fact]
    public void DesertLevel_AsksPurchase_ElseBuysWithCredits_ThenLoadsWhenUnlocked()
    {
        Launch();
        Load("env_select");
        // With 500 credits ChooseDesert asks for a store purchase and stays on env_select.
        Assert.Contains("[store] purchase of unlock_desert_level asked: unpaid", Play("wait 0.02", "LevelSelect.ChooseDesert"));
        Assert.Equal("env_select", Application.loadedLevelName);
        Assert.False(GameVars.DesertUnlocked);
        GameVars.Credits = 20500;
        // With 20500 credits the desert takes 20000, leaving 500, saves its flag and loads a game
        // whose first block is DesertRocks.
        Play("LevelSelect.ChooseDesert");
        Assert.Equal(500, PlayerPrefs.GetInt("CreditsKey"));
        Assert.True(PlayerPrefsX.GetBool("DesertUnlockedKey", false));
        Assert.Equal("DesertRocks", Live<TerrainGen>().TerrainBlockPrefabs[0].TerrainPrefab.name);
        Load("env_select");
        Play("wait 0.02");
        // Once unlocked, env_select hides the desert label and ChooseDesert loads the Desert level
        // without a second charge, so the credits stay 500.
        Assert.False(Active("DesertLevelText"));
        Play("LevelSelect.ChooseDesert");
        Assert.Equal(Game.LevelType.Desert, GameVars.LevelType);
        Assert.Equal(500, GameVars.Credits);
        Load("env_select");
        // GoBack from env_select leads to car_select, not home.
        Play("LevelSelect.GoBack");
        Assert.Equal("car_select", Application.loadedLevelName);
    }

    // Game

    [Fact]
    public void GameSetup_OnlyTheChosenCarDrives_WithItsSoundsAndMultiplier()
    {
        // Sound is saved as off before the game starts, so setup is seen reading it: the car's
        // SoundController is disabled and each AudioSource found sits at volume zero.
        PlayerPrefsX.SetBool("SoundOn", false);
        ToGame("SwitchCars.SwitchRight");
        var car = GameObject.Find("SLS");
        // Only the chosen car is left in the scene, and its Drive is the single Drive.Instance.
        Assert.False(Active("Mustang") || Active("Ferrari"));
        Assert.Same(car.GetComponent<Drive>(), Drive.Instance);
        // Setup wires the chosen car's own engine clip, camera shake and hoot sound into Drive and
        // Game.
        Assert.Same(Drive.Instance.CarSoundClip, car.GetComponentInChildren<SoundController>().engineThrottle);
        Assert.False(car.GetComponentInChildren<SoundController>().enabled);
        Assert.Same(car.GetComponentInChildren<CameraShake>(), Live<Game>().CrashCameraShake);
        Assert.Equal("CarHootSound", Drive.Instance.CarHootSound.name);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.Equal(0, a.volume));
        // The chosen car's 2x multiplier doubles the 10 a pass scores elsewhere, giving 20.
        Assert.Equal(20, Live<Game>().ScorePerPass);
    }

    [Fact]
    public void Driving_PedalsSetTheSpeedAndGear_TheRoadMoves_TiltSteers()
    {
        ToGame();
        var game = Live<Game>();
        // Two seconds of throttle reach 100 in gear 2 at 7500 RPM, and the road has moved back to
        // a z within half a unit of -10.
        Play("Game.set_AccDown true", "wait 2", "Game.set_AccDown false", "wait 0.02");
        Assert.Equal("100", Text("SpeedText"));
        Assert.Equal("2", game.GearText.text);
        Assert.Equal("7500", game.RPMText.text);
        Assert.InRange(game.MovingRoad.localPosition.z, -10.5f, -9.5f);
        // Half a second of braking takes the 100 down to 25.
        Play("Game.set_BrakeDown true", "wait 0.5", "Game.set_BrakeDown false", "wait 0.02");
        Assert.Equal("25", Text("SpeedText"));
        // A 0.5 tilt held for one second moves the player to x 5, within three decimals.
        Play("tilt 0.5", "wait 1");
        Assert.Equal(5, Player.localPosition.x, 3);
    }

    [Fact]
    public void EndlessRoad_NextPieceWithTerrainAhead_PiecesAndTerrainRemovedBehind()
    {
        ToGame();
        // The generator trigger on the first strip adds one RoadPiece under MovingRoad at z 50;
        // its children 4 and 5 are two Farmland copies, one at x -20 and one mirrored by an x
        // scale of -1.
        Play("enter RoadGenCollider InitialRoadStrip");
        var piece = GameObject.Find("RoadPiece(Clone)").transform;
        Assert.Same(Live<Game>().MovingRoad, piece.parent);
        Assert.Equal(50, piece.localPosition.z);
        Assert.Equal(new[] { "Farmland(Clone)", "Farmland(Clone)" }, Enumerable.Range(4, 2).Select(i => piece.GetChild(i).name));
        Assert.Equal(-20, piece.GetChild(4).localPosition.x);
        Assert.Equal(-1, piece.GetChild(5).localScale.x);
        // The remove triggers take both road objects out of Find and deactivate the Farmland child
        // rather than destroying it.
        Play("enter RoadRemoveCollider InitialRoadStrip", "enter TerrainRemoveCollider Farmland(Clone)", "enter RoadRemoveCollider RoadPiece(Clone)");
        Assert.False(Active("InitialRoadStrip") || Active("RoadPiece(Clone)"));
        Assert.False(piece.GetChild(4).gameObject.activeSelf);
        // Sending OnTriggerEnter with the hidden piece's collider makes that same piece object
        // active again.
        Live<RoadGenCollider>().gameObject.SendMessage("OnTriggerEnter", piece.GetComponent<Collider>());
        Assert.True(piece.gameObject.activeSelf);
    }

    [Fact]
    public void TerrainGen_ChangesTypeEachBatch_FromTheFirstBatchOn()
    {
        ToGame();
        // Ten restarts, half with the Countyside prefabs removed, check that the first batch takes
        // its type from FirstTerrainTypes and that each batch differs from the one before.
        for (int game = 0; game < 10; game++)
        {
            Play("Game.RestartGame");
            var terrain = Live<TerrainGen>();
            // Every other game a type has no prefabs, and it is never picked.
            if (game % 2 == 1) terrain.TerrainBlockPrefabs = terrain.TerrainBlockPrefabs.Where(b => b.Type != TerrainGen.TerrainType.Countyside).ToArray();
            // Lets the restarted game's TerrainGen start before its fields are changed below.
            Play("wait 0.02");
            terrain.FirstTerrainTypes = new[] { TerrainGen.TerrainType.City };
            // Block lengths of 1 make each CreateNextTerrain call a new batch, so three calls give
            // three types to compare.
            terrain.MinTerrainBlockLength = terrain.MaxTerrainBlockLength = 1;
            var road = new GameObject("road").transform;
            for (int batch = 0; batch < 3; batch++) terrain.CreateNextTerrain(road);
            // Each batch adds two children to the road, so child i*2 is the first object of batch
            // i.
            string[] types = Enumerable.Range(0, 3).Select(i => road.GetChild(i * 2).name).ToArray();
            Assert.Equal("City(Clone)", types[0]);
            Assert.NotEqual(types[0], types[1]);
            Assert.NotEqual(types[1], types[2]);
        }
    }

    [Fact]
    public void Traffic_SpawnsOnTheLaneAboveTheStartingSpeed_DrivesAndIsRemovedBehind()
    {
        ToGame();
        Live<CarPool>().MaxChanceCar = 1000;
        Play("enter RoadGenCollider InitialRoadStrip", "enter CarGenCollider Lane2");
        // At the starting speed the lane trigger spawns no traffic.
        Assert.Null(Live<Car>());
        Play("Game.set_AccDown true", "wait 3");
        Thread.Sleep(2100);
        // After three seconds of throttle and a further 2.1 second sleep, the same trigger places
        // a car under Traffic at Lane2's position.
        Play("enter CarGenCollider Lane2");
        var car = Live<Car>();
        Assert.Equal("Traffic", car.transform.parent.name);
        Assert.Equal(GameObject.Find("Lane2").transform.position, car.transform.position);
        Play("wait 1");
        Assert.InRange(car.Speed, 60, 120);
        // After one second the car's local z is 50 plus Speed / 10, so a car at 80 sits at 58.
        Assert.Equal(car.Speed / 10, car.transform.localPosition.z - 50, 1);
        Play("enter CarRemoveCollider " + car.name);
        // The remove trigger deactivates the car instead of destroying it.
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void CarPool_StartingSpeedLaneTimerBusyLanesCountCapAndNoSamePrefabTwice()
    {
        ToGame();
        var pool = Live<CarPool>();
        pool.MaxChanceCar = 1000;
        Assert.Null(pool.TryGetCar(0));
        Play("Game.set_AccDown true", "wait 6");
        // Six seconds of throttle still give no car; only after a further 2.1 second sleep do
        // lanes 0, 1 and 2 each give one.
        Assert.Null(pool.TryGetCar(0));
        Thread.Sleep(2100);
        var cars = new[] { pool.TryGetCar(0), pool.TryGetCar(1), pool.TryGetCar(2) };
        Assert.All(cars, Assert.NotNull);
        // Right after its spawn lane 0 is refused, and lane 3 is refused too.
        Assert.Null(pool.TryGetCar(0));
        Assert.Null(pool.TryGetCar(3));
        Thread.Sleep(2100);
        cars = cars.Concat(new[] { pool.TryGetCar(0), pool.TryGetCar(1), pool.TryGetCar(2) }).ToArray();
        // Each pair of cars spawned one after the other differs in name, so no prefab is handed
        // out twice in a row.
        Assert.All(cars.Zip(cars.Skip(1)), pair => Assert.NotEqual(pair.First.name, pair.Second.name));
        Thread.Sleep(1100);
        Assert.Null(pool.TryGetCar(3));
        // After a single DecreaseCarCount lane 3 gives a car, so the live-car count is what
        // refused it just before.
        pool.DecreaseCarCount();
        Assert.NotNull(pool.TryGetCar(3));
    }

    [Fact]
    public void Car_BrakesBehindASlowerCarWithBrakeLights_NotBelowMinSpeed()
    {
        ToGame();
        Car behind = Traffic(0), ahead = Traffic(1);
        behind.Speed = 100;
        ahead.Speed = 80;
        Play("stay Sedan(Clone) Truck(Clone)");
        // Staying on a slower car at 80, the car behind at 100 drops just under it to 79.9 and
        // turns its brake lights on.
        Assert.Equal(79.9f, behind.Speed, 3);
        var lights = behind.transform.FindChildByName("BrakeLights").gameObject;
        Assert.True(lights.activeSelf);
        Play("wait 1.1");
        // The brake lights go off again within 1.1 seconds.
        Assert.False(lights.activeSelf);
        behind.Speed = 60;
        ahead.Speed = 50;
        Play("stay Sedan(Clone) Truck(Clone)");
        // At 60 behind a car at 50 the speed holds at 60, the floor it does not brake below.
        Assert.Equal(60, behind.Speed);
    }

    [Fact]
    public void Scoring_APassScoresWithSoundAndAFloatingTextThatRisesFadesAndGoes()
    {
        ToGame();
        Traffic();
        // A pass-sensor contact with a traffic BumpCollider plays the passing sound and scores 10.
        Assert.Contains("[sound] CarPassingSound", Play("enter PassSensor BumpCollider"));
        Assert.Equal("10", Text("ScoreText"));
        Play("wait 0.25");
        var popup = GameObject.Find("ScoreTextPopup(Clone)");
        Assert.Equal("+10", popup.GetComponent<Text>().text);
        Play("wait 1.05");
        // By 1.3 seconds, 0.25 plus 1.05, the +10 popup has faded to alpha 0 and risen to a y
        // between 150 and 200; 1.1 seconds later it is destroyed.
        Assert.Equal(0, popup.GetComponent<Text>().color.a);
        Assert.InRange(popup.transform.localPosition.y, 150, 200);
        Play("wait 1.1");
        Assert.True(popup == null);
    }

    [Fact]
    public void Bump_BlocksThatSideAndScoring_UntilContactEnds()
    {
        ToGame();
        var car = Traffic();
        // A left bump plays the collide sound and disables the traffic car's CrashCollider, so the
        // crash line that follows prints no contact.
        Assert.Contains("[sound] CarCollideSound", Play("enter LeftSensor BumpCollider", "stay LeftSensor BumpCollider"));
        Assert.False(car.CrashCollider.enabled);
        // While bumping, the crash, the pass and a left tilt are all ignored: the score and x both
        // stay 0.
        Assert.Contains("no contact", Play("enter CrashSensor CrashCollider", "enter PassSensor BumpCollider", "tilt -1", "wait 0.2"));
        Assert.Equal("0", Text("ScoreText"));
        Assert.Equal(0, Player.localPosition.x);
        // Tilting the other way still moves the player, reaching x 2.
        Play("tilt 1", "wait 0.2");
        Assert.Equal(2, Player.localPosition.x, 3);
        // Leaving contact frees the left side again and ends Bumping.
        Play("exit LeftSensor BumpCollider", "tilt -1", "wait 0.2");
        Assert.Equal(0, Player.localPosition.x, 3);
        Assert.False(Drive.Instance.Bumping);
        Assert.False(car.CrashCollider.enabled);
        // The CrashCollider comes back on only after 1.1 seconds from the exit, 0.2 plus 0.9.
        Play("wait 0.9");
        Assert.True(car.CrashCollider.enabled);
    }

    [Fact]
    public void Crash_StopsTheCarShowsTheEndAndBanksTheScore_KeepingTheBest()
    {
        ToGame();
        Traffic();
        var game = Live<Game>();
        var camera = game.CrashCameraShake.transform;
        Play("enter PassSensor BumpCollider");
        // The crash plays its sound and shows an interstitial, removes Drive and the arms, shows
        // speed 0 and shakes the camera, which is back at zero after a second.
        string crash = Play("Game.set_AccDown true", "wait 0.5", "enter CrashSensor CrashCollider", "wait 0.1");
        Assert.Contains("[sound] CrashSound", crash);
        Assert.Contains("[ad] interstitial shown", crash);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Assert.True(Drive.Instance == null && game.Arms == null);
        Assert.Equal("0", Text("SpeedText"));
        Play("wait 1");
        Assert.Equal(Vector3.zero, camera.localPosition);
        // A second crash collider touched after the crash banks nothing more.
        Assert.DoesNotContain("interstitial", Play("enter CrashSensor CrashCollider", "wait 1"));
        // The end screen and PlayerPrefs show a score of 10 and credits of 500 plus 10, which is
        // 510.
        Assert.Equal("Score : 10", Text("GameEndScoreText"));
        Assert.Equal("Credits : 510C", Text("GameEndCreditsText"));
        Assert.Equal(510, PlayerPrefs.GetInt("CreditsKey"));
        Assert.Equal(10, PlayerPrefs.GetInt("BestScoreKey"));
        // A restarted game that crashes without scoring leaves the best score at 10.
        Play("Game.RestartGame");
        Traffic();
        Play("enter CrashSensor CrashCollider", "wait 1");
        Assert.Equal(10, PlayerPrefs.GetInt("BestScoreKey"));
    }

    [Fact]
    public void Menu_PausesAndResumes_SoundIsSaved_RestartAndHome_TestModeIgnoresContacts()
    {
        ToGame();
        // The open menu holds speed at 0 even with the pedal down; after it closes the car reaches
        // about 50 in one second.
        Play("Game.set_AccDown true", "Game.ShowHideMenu", "wait 1");
        Assert.True(Active("Menu"));
        Assert.Equal(0, Drive.Instance.CurrentSpeed);
        Play("Game.ShowHideMenu", "wait 1");
        Assert.Equal(50, Drive.Instance.CurrentSpeed, 1);
        // From on, ToggleSound saves false, mutes each source and labels the button SOUND ON.
        Play("Game.ToggleSound");
        Assert.Equal("SOUND ON", Live<Game>().SoundOnText.text);
        Assert.False(PlayerPrefsX.GetBool("SoundOn", true));
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.Equal(0, a.volume));
        Traffic();
        // In test mode a bump and a crash change nothing: no Bumping and no end canvas.
        Play("Game.TestMode true", "enter LeftSensor BumpCollider", "enter CrashSensor CrashCollider", "wait 1");
        Assert.False(Drive.Instance.Bumping || Active("GameEndCanvas"));
        var game = Live<Game>();
        // RestartGame brings a new Game object while keeping the Normal level with Rocks.
        Play("Game.RestartGame", "wait 0.02");
        Assert.NotSame(game, Live<Game>());
        Assert.Equal("Rocks", Live<TerrainGen>().TerrainBlockPrefabs[0].TerrainPrefab.name);
        // GoHome shows an interstitial and returns to home.
        Assert.Contains("[ad] interstitial shown", Play("Game.GoHome"));
        Assert.Equal("home", Application.loadedLevelName);
    }

    // Everywhere

    [Fact]
    public void SmallBehaviours_DoWhatTheirCodeSays()
    {
        Launch();
        // On Android the iOS rate button is hidden and the buy-credits button shown.
        Assert.False(Active("RateUsIOSButton"));
        Assert.True(Active("BuyCreditsButton"));
        var outline = Live<Outline>();
        // The Outline alpha reads near 0.5 at 0.5 and at 1.5 seconds, and near 0.2 at 1.8 seconds.
        Play("wait 0.5");
        Assert.InRange(outline.effectColor.a, 0.4f, 0.6f);
        Play("wait 1");
        Assert.InRange(outline.effectColor.a, 0.4f, 0.6f);
        Play("wait 0.3");
        Assert.InRange(outline.effectColor.a, 0.1f, 0.3f);
        var camera = Live<TransformRotate>();
        // After 8.3 seconds the camera has reached its MoveTo position and RotateTo angles.
        Play("wait 8.3");
        Assert.Equal(camera.MoveTo, camera.transform.localPosition);
        Assert.Equal(camera.RotateTo, camera.transform.eulerAngles);

        Load("car_select");
        // The carousel car turns about 360 degrees a second: its y is near -360 at one second and
        // between -1090 and -1070 at three.
        Play("wait 1");
        Assert.Equal(-360, GameObject.Find("Mustang").transform.eulerAngles.y, 1);
        Play("wait 2");
        Assert.InRange(GameObject.Find("Mustang").transform.eulerAngles.y, -1090, -1070);

        // A new PhysicsTest moves 0.05 along local z in 0.1 seconds.
        var physics = new GameObject("physics").AddComponent<PhysicsTest>();
        Play("wait 0.1");
        Assert.Equal(0.05f, physics.transform.localPosition.z, 3);

        // Switching to iPhone and relaunching shows the iOS rate button; the constructor puts
        // Android back for the next test.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Launch();
        Assert.True(Active("RateUsIOSButton"));
    }

    [Fact]
    public void Extensions_DoWhatTheirCommentsSay()
    {
        // A space goes before the capital and the digit, and the capital after it is lowercased:
        // Level2Boss becomes Level 2 boss.
        Assert.Equal("Level 2 boss", "Level2Boss".SpaceBeforeCapitals());
        var root = new GameObject("root").transform;
        var child = new GameObject("child").transform;
        var leaf = new GameObject("leaf").transform;
        child.parent = root;
        leaf.parent = child;
        // FindChildByName searches the whole tree, the root included, and returns null when
        // nothing matches.
        Assert.Same(leaf, root.FindChildByName("leaf"));
        Assert.Same(root, root.FindChildByName("root"));
        Assert.Null(root.FindChildByName("none"));
        int sum = 0;
        // This ForEach is lazy: the sum stays 0 until Count enumerates, then becomes 1 plus 2 plus
        // 3, which is 6.
        var lazy = new[] { 1, 2, 3 }.ForEach(i => sum += i);
        Assert.Equal(0, sum);
        Assert.Equal(3, lazy.Count());
        Assert.Equal(6, sum);
        root.localPosition = new Vector3(5, 0, 0);
        leaf.localScale = new Vector3(2, 2, 2);
        leaf.eulerAngles = new Vector3(0, 90, 0);
        // ResetTransformation zeroes world position, not local: under a root at x 5 the leaf ends
        // at local x -5, with unit scale and zero rotation.
        leaf.ResetTransformation();
        Assert.Equal(Vector3.zero, leaf.position);
        Assert.Equal(new Vector3(-5, 0, 0), leaf.localPosition);
        Assert.Equal(new Vector3(1, 1, 1), leaf.localScale);
        Assert.Equal(Vector3.zero, leaf.eulerAngles);
    }
}
