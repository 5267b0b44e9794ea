/*
 * Builds every scene in code. Register maps each scene name to a builder, and a load runs that
 * builder while the engine holds back Awake and OnEnable, then wakes the new root objects in the
 * order they were made. The helpers make a named object, optionally under a parent and inactive,
 * and give it a component, a box collider or a label. Fields are wired to the objects built here,
 * and pieces that are copied at run time are marked as prefabs so they stay out of play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects as the engine would load them, with blank placeholders for art and sound.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("home", Home);
        Engine.RegisterScene("car_select", CarSelect);
        Engine.RegisterScene("env_select", EnvSelect);
        Engine.RegisterScene("game_basic", GameBasic);
        // Both levels share Level: block names pair with terrain types by position, and only the
        // first terrain type and the names differ.
        Engine.RegisterScene("game_level_normal", () => Level(TerrainGen.TerrainType.Countyside, "Rocks", "Farmland", "City"));
        Engine.RegisterScene("game_level_desert", () => Level(TerrainGen.TerrainType.Rocks, "DesertRocks", "DesertScrub", "DesertTown"));
    }

    /// <summary>
    /// The tag is set before SetActive, and an object made inactive while a scene loads gets no
    /// Awake until it is switched on.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Obj(name, parent, active: active).AddComponent<T>();

    /// <summary>An object that other objects can touch.</summary>
    static GameObject Body(string name, GameObject parent, string tag)
    {
        // Only objects built this way get a collider, so only they can be the second name in a
        // Host contact.
        var go = Obj(name, parent, tag);
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Text Label(string name, string text = "", GameObject parent = null, bool active = true)
    {
        var label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    static void Home()
    {
        Add<GameVars>("GameVars");
        // BannerAds starts first, so the banner exists when StartUI shows it.
        Add<BannerAds>("BannerAds");
        var ui = Add<StartUI>("StartUI");
        ui.CreditsText = Label("CreditsText");
        // The rate panel and the feedback panel start hidden, so their labels and image wake only
        // when a panel is switched on.
        ui.RatePanel = Obj("RatePanel", active: false);
        Label("RateText", "Enjoying the game? Rate it for 2500 credits!", ui.RatePanel);
        ui.RateImage = Add<Image>("RateImage", ui.RatePanel);
        ui.BadRatePanel = Obj("BadRatePanel", active: false);
        Label("FeedbackText", "Tell us what to make better", ui.BadRatePanel);
        Add<VideoAds>("VideoAds");
        Add<InterstitialsAds>("InterstitialsAds");
        Add<IAPManager>("IAPManager");
        Add<MoreGamesAd>("MoreGamesAd");
        Add<ShareHandler>("ShareHandler");
        var play = Label("PlayButton", "PLAY").gameObject;
        play.AddComponent<Outline>();
        play.AddComponent<OutlineFadeInOut>();
        var camera = Add<Camera>("Main Camera").gameObject.AddComponent<TransformRotate>();
        camera.MoveTo = new Vector3(0, 3, -10);
        camera.RotateTo = new Vector3(10, 40, 0);
        // Android is also the platform Application reports by default in this program.
        Label("RateUsIOSButton", "RATE US").gameObject.AddComponent<RemoveForPlatform>().RemoveOnPlatform = RemoveForPlatform.PlatformTypes.Android;
        Label("BuyCreditsButton", "BUY CREDITS").gameObject.AddComponent<HideForAmazonUnderground>();
    }

    static void CarSelect()
    {
        var switcher = Add<SwitchCars>("SwitchCars");
        // Each car gets a name, a price in credits, a purchase id, a score multiplier and an x
        // offset; the Mustang costs nothing and has no purchase id.
        switcher.Cars = new[]
        {
            ShowCar("Mustang", 0, "", 1, 0), ShowCar("SLS", 5000, "traffic_racing_unlock_car1", 2, 6),
            ShowCar("Ferrari", 15000, "traffic_racing_unlock_car2", 3, -6)
        };
        // Only the first car gets RotateAround.
        switcher.Cars[0].gameObject.AddComponent<RotateAround>();
        switcher.PriceText = Label("PriceText");
        switcher.CreditsText = Label("CreditsText");
        switcher.ScoreMultiplierText = Label("ScoreMultiplierText", "1x Score");
        // The unlock button starts hidden, while the start button is visible.
        switcher.UnlockCarButton = Label("UnlockCarButton", "UNLOCK", active: false).gameObject;
        switcher.StartButton = Label("StartButton", "START").gameObject;
        // A single load destroys the previous scene's root objects, so every scene that needs an
        // IAPManager builds its own.
        Add<IAPManager>("IAPManager");
    }

    static Transform ShowCar(string name, int price, string iapId, int multiplier, float x)
    {
        var info = Add<CarPurchaseInfo>(name);
        info.CarPrice = price;
        info.IAPId = iapId;
        info.ScoreMultiplier = multiplier;
        info.PriceTextModel = Label("PriceLabel", price + "c", info.gameObject).gameObject;
        // The cars sit on a curve: x = 6 or -6 gives z = 36 / 6 = 6, while the middle car at x = 0
        // stays at z = 0.
        info.transform.localPosition = new Vector3(x, 0, x * x / 6);
        return info.transform;
    }

    static void EnvSelect()
    {
        var select = Add<LevelSelect>("LevelSelect");
        Label("NormalLevelText", "NORMAL");
        select.DesertLevelText = Label("DesertLevelText", "DESERT LOCKED").gameObject;
        select.DesertPriceText = Label("DesertPriceText", "", select.DesertLevelText);
        select.LoadingText = Label("LoadingText", "LOADING...", active: false).gameObject;
        Add<IAPManager>("IAPManager");
    }

    static void GameBasic()
    {
        // Game is built first, so its Awake switches off the cars not chosen before their Drive wakes.
        var game = Add<Game>("Game");
        game.Arms = Obj("Arms");
        game.MovingRoad = Obj("MovingRoad").transform;
        // The first road strip is a Road-tagged body under MovingRoad, named as
        // roadRemove.InitialRoadStripName expects.
        Body("InitialRoadStrip", game.MovingRoad.gameObject, "Road");
        // Traffic hangs under MovingRoad, so cars that carGen puts here move with the road.
        var traffic = Obj("Traffic", game.MovingRoad.gameObject);
        // The multipliers 1, 2 and 3 match the ones given to the same cars in CarSelect.
        game.Cars = new[] { PlayerCar("Mustang", 1), PlayerCar("SLS", 2), PlayerCar("Ferrari", 3) };

        var pool = Add<CarPool>("CarPool");
        pool.MinCarSpeed = 60;
        pool.MaxCarSpeed = 120;
        pool.CarPrefabs = new[] { TrafficCar("Sedan"), TrafficCar("Truck"), TrafficCar("Van") };
        var carGen = Add<CarGenCollider>("CarGenCollider");
        carGen.CarParent = traffic.transform;
        carGen.CarGenTag = "LanePoint";
        // The car generator sits at z = 150; the removers keep the default position at the origin.
        carGen.transform.localPosition = new Vector3(0, 0, 150);
        Add<CarRemoveCollider>("CarRemoveCollider").CarGenTag = "Car";
        var roadRemove = Add<RoadRemoveCollider>("RoadRemoveCollider");
        roadRemove.RoadGenTag = "Road";
        roadRemove.InitialRoadStripName = "InitialRoadStrip";
        Add<TerrainRemoveCollider>("TerrainRemoveCollider").TerrainGenTag = "Terrain";
        Add<InterstitialsAds>("InterstitialsAds");
        Add<Achivements>("Achivements");
        Add<ShareHandler>("ShareHandler");

        game.ScoreText = Label("ScoreText", "0");
        game.SpeedText = Label("SpeedText");
        game.GearText = Label("GearText");
        game.GearRatioText = Label("GearRatioText");
        game.RPMText = Label("RPMText");
        game.ScoreTextParent = Obj("ScoreTextParent");
        // The popup label is marked as a prefab right after it is made, so it never wakes and
        // neither show nor Find sees it; only its copies are live.
        game.ScoreTextPrefab = Engine.Prefab(Label("ScoreTextPopup").gameObject);
        // The menu and the end canvas start hidden, and their labels wake only when they are
        // shown.
        game.Menu = Obj("Menu", active: false);
        game.SoundOnText = Label("SoundOnText", "", game.Menu);
        game.GameEndCanvas = Obj("GameEndCanvas", active: false);
        game.GameEndScoreText = Label("GameEndScoreText", "", game.GameEndCanvas);
        game.GameEndCreditsText = Label("GameEndCreditsText", "", game.GameEndCanvas);
    }

    static GameObject PlayerCar(string name, int multiplier)
    {
        var drive = Add<Drive>(name);
        drive.ScoreMultiplier = multiplier;
        drive.CarSoundClip = new AudioClip { name = name + "Engine" };
        var car = drive.gameObject;
        var engine = Obj("EngineSound", car);
        engine.AddComponent<SoundController>();
        engine.AddComponent<AudioSource>();
        drive.DriveCamera = Add<Camera>("Camera", car);
        var shake = drive.DriveCamera.gameObject.AddComponent<CameraShake>();
        // Turned off before the scene wakes, the shake gets Awake but not OnEnable.
        shake.enabled = false;
        shake.shake = 0.5f;
        foreach (string sound in new[] { "CrashSound", "CarPassingSound", "CarCollideSound", "CarHootSound" })
            Add<AudioSource>(sound, drive.DriveCamera.gameObject);
        Add<BumpCollider>("LeftSensor", car).CarSide = BumpCollider.CarSides.Left;
        Add<BumpCollider>("RightSensor", car).CarSide = BumpCollider.CarSides.Right;
        Add<CrashCollider>("CrashSensor", car);
        Add<FastPassCollider>("PassSensor", car);
        return car;
    }

    static GameObject TrafficCar(string name)
    {
        var car = Body(name, null, "Car");
        // The Car component points at its child crash collider, and a copy of the prefab gets that
        // field repointed to its own child.
        car.AddComponent<Car>().CrashCollider = Body("CrashCollider", car, "CrashCollider").GetComponent<BoxCollider>();
        Body("BumpCollider", car, "BumpCollider");
        Obj("BrakeLights", car, active: false);
        return Engine.Prefab(car);
    }

    /// <summary>A level: terrain blocks, one for each terrain type in order, and the road piece.</summary>
    static void Level(TerrainGen.TerrainType first, params string[] blocks)
    {
        var terrain = Add<TerrainGen>("TerrainGen");
        terrain.FirstTerrainTypes = new[] { first };
        terrain.MinTerrainBlockLength = 2;
        terrain.MaxTerrainBlockLength = 5;
        terrain.TerrainOffsetLeft = -20;
        terrain.TerrainOffsetRight = 20;
        // Block i gets terrain type i, so the names must follow the enum's order; in the normal
        // level, Rocks gets the value 0, Farmland 1 and City 2.
        terrain.TerrainBlockPrefabs = blocks.Select((block, i) => new TerrainGen.TerrainBlock
        {
            Type = (TerrainGen.TerrainType)i, TerrainPrefab = Engine.Prefab(Body(block, null, "Terrain"))
        }).ToArray();

        var road = Engine.Prefab(Body("RoadPiece", null, "Road"));
        // This gives four lane points at x = lane * 4 - 10, so -6, -2, 2 and 6, tagged LanePoint
        // as carGen looks for.
        for (int lane = 1; lane <= 4; lane++)
            Body("Lane" + lane, road, "LanePoint").transform.localPosition = new Vector3(lane * 4 - 10, 0, 0);
        var roadGen = Add<RoadGenCollider>("RoadGenCollider");
        roadGen.RoadPrefab = road.transform;
        roadGen.RoadGenTag = "Road";
        // Road pieces are 50 long, and the road generator sits at z = 100.
        roadGen.RoadLength = 50;
        roadGen.TerrainGenerator = terrain;
        roadGen.transform.localPosition = new Vector3(0, 0, 100);
    }
}
