/*
 * Open loads a build index, empties the root list and calls a builder, which makes its objects
 * through Obj, Hidden, Add, Label and Button. Obj keeps each root inactive and in the list, and it
 * parents a child before adding components, so nothing built through Obj is active until Open
 * activates the roots in creation order and runs a zero-second frame. Common makes the managers
 * that both scenes share. BuildMenu wires the menus, achievements, rewards and leaderboard list to
 * their handlers, and BuildArena makes the cars, pickups, HUD and spawn points. SetLayers fills
 * the layer table that BuildArena reads by name, so it must run before Arena.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PicaVoxel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lays out the menu (build 0) and arena (build 2) scenes from the game's classes, with the values
/// the scene files would hold, as Unity does when it loads a scene: every object exists with its
/// fields set before the first Awake.
/// </summary>
static class Scenes
{
    /// <summary>
    /// VehicleList gets this as its prefsPrefix, and Program's pref command puts it before each
    /// key, so saved keys share one naming, such as va_PlayerCoins.
    /// </summary>
    public const string Prefix = "va_";

    /// <summary>
    /// Holds the inactive roots of the scene being built; Open empties it before building and
    /// activates its members after the builder returns.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>The layer table of the project's tag manager.</summary>
    public static void SetLayers()
    {
        // BuildArena and Pickup look these up by name, so a missing entry would fail there;
        // Program calls this once at start.
        Engine.Layers["Default"] = 0;
        Engine.Layers["UI"] = 5;
        Engine.Layers["Pickups"] = 8;
        Engine.Layers["ThePlayer"] = 9;
        Engine.Layers["PlayerBody"] = 10;
    }

    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        // Only RectTransform goes to the constructor; every other type is added after the object
        // is placed. A child is therefore already under an inactive root when its components
        // arrive, and their Awake waits for activation, as it does in Unity.
        GameObject go = new GameObject(name, components.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent == null)
        {
            // A root is switched off before anything is added to it, and Open switches it back on
            // once the whole scene exists.
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent.transform;
        }
        foreach (Type t in components.Where(t => t != typeof(RectTransform)))
        {
            go.AddComponent(t);
        }
        return go;
    }

    static GameObject Hidden(string name, GameObject parent, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        // For a child, this lasts after Open activates the roots, because Open changes only the
        // roots' own flags; the object stays off until some code shows it.
        go.SetActive(false);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent, typeof(T)).GetComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Button(string name, GameObject parent, Action onClick, params Type[] components)
    {
        // Button is added first, then any extra types. With a null onClick the caller wires
        // listeners itself, as the play and clear buttons do.
        Button button = Obj(name, parent, new[] { typeof(Button) }.Concat(components).ToArray()).GetComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(() => onClick());
        }
        return button;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // The clip is mono at 44100 samples a second, with the count truncated: 1.5 seconds gives
        // 66150 samples and 0.5 gives 22050.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    static void Open(int buildIndex, Action build)
    {
        SceneManager.LoadScene(buildIndex);
        // Without this, the static list would still hold the previous scene's roots, and the loop
        // below would activate them again.
        roots.Clear();
        build();
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        // A zero-second engine run follows, so the new scene has had one frame before Open
        // returns.
        Engine.Run(0f);
    }

    static GameObject AdManagerPrefab()
    {
        // The AdManager is a prefab made outside the root list, so Open does not activate it;
        // StaticManager holds it.
        GameObject prefab = Engine.Prefab(new GameObject("AdManager"));
        AdManager ad = prefab.AddComponent<AdManager>();
        ad.amh = prefab.AddComponent<AdManagerHelper>();
        string configUrl = Environment.GetEnvironmentVariable("AD_CONFIG_URL");
        // External config is on only when AD_CONFIG_URL is set and not empty; otherwise configUrl
        // is null or empty.
        ad.isExternal = !string.IsNullOrEmpty(configUrl);
        ad.configUrl = configUrl;
        ad.androidBannerUnitId = "YOUR_BANNER_AD_UNIT_ID";
        ad.androidInterstitialUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        ad.androidNativeUnitId = "YOUR_NATIVE_AD_UNIT_ID";
        ad.androidRewardedId = "YOUR_REWARDED_AD_UNIT_ID";
        return prefab;
    }

    /// <summary>What both scenes hold: the saved-key prefix, the ad manager, the leaderboards and the
    /// achievements.</summary>
    static AchievementsManager Common(out VehicleList vehicles)
    {
        // Roots are activated in creation order, so these four shared managers come before each
        // scene's own roots.
        Add<StaticManager>("StaticManager", null).adManager = AdManagerPrefab();
        vehicles = Add<VehicleList>("VehicleList", null);
        vehicles.prefsPrefix = Prefix;
        LeaderboardManager boards = Add<LeaderboardManager>("LeaderboardManager", null);
        boards.leaderboardArena = "arena";
        boards.leaderboardTank = "tank";
        boards.leaderboardWar = "war";
        boards.leaderboardRun = "run";
        AchievementsManager achievements = Add<AchievementsManager>("AchievementsManager", null);
        // There is one achievement per enum value, with the value's name as its id. levels and
        // cashRewards pair by index, so the second level, 25, goes with the second reward, 250.
        foreach (Achievement.aType type in Enum.GetValues(typeof(Achievement.aType)))
        {
            achievements.achievements.Add(new Achievement
            {
                id = type.ToString(),
                description = "Reach the " + type + " target",
                type = type,
                levels = new List<int> { 5, 25, 100 },
                cashRewards = new List<int> { 100, 250, 1000 }
            });
        }
        return achievements;
    }

    public static void Menu()
    {
        Open(0, BuildMenu);
    }

    static void BuildMenu()
    {
        VehicleList vehicles;
        AchievementsManager achievements = Common(out vehicles);
        Add<AnalyticsManager>("AnalyticsManager", null);
        Add<GPGSActions>("GPGSActions", null);
        Add<Showroom>("Showroom", null);

        AchievementManager tiers = Add<AchievementManager>("AchievementManager", null);
        // Each kind of tier has three thresholds, lowest first.
        tiers.earnScoreData = new[] { 25000, 50000, 100000 };
        tiers.collectCoinsData = new[] { 500, 1000, 5000 };
        tiers.passRingsData = new[] { 10, 50, 100 };
        tiers.crashesData = new[] { 5, 20, 50 };

        RewardsHandler rewards = Add<RewardsHandler>("RewardsHandler", null);
        // Unity Ads stays on unless USE_UNITY_ADS is exactly 0; an unset variable gives null,
        // which is not "0".
        rewards.useUnity = Environment.GetEnvironmentVariable("USE_UNITY_ADS") != "0";
        rewards.rewardAmount = 50;
        // 10800 seconds is three hours.
        rewards.differenceInSeconds = 10800;
        rewards.rewardClip = Clip("reward", 1f);

        GameObject checker = Obj("CheckUnlocks", null, typeof(CheckUnlocks), typeof(ShowroomHandler));
        ShowroomHandler showroom = checker.GetComponent<ShowroomHandler>();
        showroom.unlockByCash = true;
        // Prices and unlock flags pair by index: vehicle 0 is free and starts unlocked, while
        // vehicle 3 costs 3000 and starts locked.
        showroom.vehiclePrices = new[] { 0, 500, 1500, 3000 };
        showroom.isUnlocked = new[] { true, false, false, false };
        // CheckUnlocks gets the ShowroomHandler that sits on its own object.
        checker.GetComponent<CheckUnlocks>().sh = showroom;

        GameObject canvas = Obj("Canvas", null);
        MenuHandlerMainMenu menus = Add<MenuHandlerMainMenu>("MenuHandlerMainMenu", canvas);
        menus.coinsLabel = Label("CoinsLabel", canvas);
        menus.blackBg = Hidden("BlackBg", canvas);
        GameObject main = Obj("MainMenu", canvas, typeof(AnalyticsUI));
        GameObject achievementsMenu = Hidden("AchievementsMenu", canvas);
        GameObject leaderboardsMenu = Hidden("LeaderboardsMenu", canvas);
        GameObject notLogged = Hidden("NotLoggedMenu", canvas, typeof(AnalyticsUI));
        menus.showroomMenu = Hidden("ShowroomMenu", canvas, typeof(AnalyticsUI));
        menus.unlockMenu = Hidden("UnlockMenu", canvas);
        // EnableMenu switches only these five; BlackBg and UnlockMenu are not in the list, so it
        // leaves them alone.
        menus.menus = new List<GameObject> { main, achievementsMenu, leaderboardsMenu, notLogged, menus.showroomMenu };
        achievements.notif = Obj("AchievementNotice", canvas);

        Button("RewardButton", main, null, typeof(CashStartButton));
        // The play listener is added after the call, because the CheckLoggedUI it targets is
        // created by that same Button call.
        CheckLoggedUI play = Button("PlayButton", main, null, typeof(CheckLoggedUI)).GetComponent<CheckLoggedUI>();
        play.currentMenu = main;
        play.nextMenu = menus.showroomMenu;
        play.notLoggedMenu = notLogged;
        play.GetComponent<Button>().onClick.AddListener(play.CheckSignStatusAndLoadMenu);
        ClearData clear = Button("ClearDataButton", main, null, typeof(ClearData)).GetComponent<ClearData>();
        clear.GetComponent<Button>().onClick.AddListener(clear.Clear);
        Button("LeaderboardButton", main, () => LeaderboardManager.Instance.ShowLeaderboards());
        Button("LeaderboardsButton", main, () => menus.EnableMenu(leaderboardsMenu));
        Button("AchievementsButton", main, () => menus.EnableMenu(achievementsMenu));
        Button("BannerButton", main, () => AdManager.I.DisplayBanner());
        Button("NativeButton", main, () =>
        {
            AdManager ads = AdManager.I;
            ads.amh.RequestNativeExpressAdView(ads.iosNativeUnitId, ads.androidNativeUnitId, ads.nativeDpWidth, ads.nativeDpHeight);
            ads.amh.ShowNative();
        });
        Button("HideBannerButton", main, () => AdManager.I.HideBanner());
        Button("InterstitialButton", main, () => AdManager.I.DisplayInterstitial());

        foreach (Achievement.aType type in Enum.GetValues(typeof(Achievement.aType)))
        {
            // Each achievement type gets a button named after it, with description, progress and
            // prize labels as children.
            AchievementButton button = Button(type + "Button", achievementsMenu, null, typeof(AchievementButton)).GetComponent<AchievementButton>();
            button.type = type;
            button.descLabel = Label("Desc", button.gameObject);
            button.progressLabel = Label("Progress", button.gameObject);
            button.prizeLabel = Label("Prize", button.gameObject);
        }
        Button("BackButton", achievementsMenu, null, typeof(AchievementView));
        // Four tiers, with i % 2 as the index: Tier1 is Score 0, Tier2 Score 1, Tier3 Coins 0 and
        // Tier4 Crashes 1.
        AchievementUI.Achievement[] kinds = { AchievementUI.Achievement.Score, AchievementUI.Achievement.Score, AchievementUI.Achievement.Coins, AchievementUI.Achievement.Crashes };
        for (int i = 0; i < kinds.Length; i++)
        {
            AchievementUI tier = Add<AchievementUI>("Tier" + (i + 1), achievementsMenu);
            tier.selectedAchievement = kinds[i];
            tier.achievementIndex = i % 2;
            Label("Text", tier.gameObject);
            GameObject badge = Obj("Badge", tier.gameObject, typeof(Image), typeof(AchievementUnlockedBG));
            // The badge starts on the locked sprite; onSprite holds the unlocked one.
            badge.GetComponent<Image>().sprite = new Sprite { name = "locked" };
            badge.GetComponent<AchievementUnlockedBG>().onSprite = new Sprite { name = "unlocked" };
        }

        // The reward screens start hidden: the start screen holds the watch and back buttons, and
        // the OK view holds a next button.
        rewards.rewardStartScreen = Hidden("RewardStartScreen", canvas, typeof(CashStartScreen));
        Label("Label", Button("WatchButton", rewards.rewardStartScreen, null, typeof(CashWatchButton)).gameObject);
        Button("RewardBackButton", rewards.rewardStartScreen, null, typeof(CashBackButton));
        rewards.rewardOKView = Hidden("RewardOKView", canvas);
        Button("NextButton", rewards.rewardOKView, null, typeof(CashNextButton));
        rewards.rewardNOKView = Hidden("RewardNOKView", canvas);

        LeaderboardsManager list = Add<LeaderboardsManager>("LeaderboardsManager", leaderboardsMenu);
        list.androidLeaderboardID = "arena";
        list.rowScoreTemplate = Obj("RowTemplate", leaderboardsMenu, typeof(RectTransform));
        // The row template sits 200 units up and has Rank, Name and Score labels as children.
        list.rowScoreTemplate.transform.localPosition = new Vector3(0f, 200f, 0f);
        Label("Rank", list.rowScoreTemplate);
        Label("Name", list.rowScoreTemplate);
        Label("Score", list.rowScoreTemplate);
        list.scorePlaceholder = Obj("ScorePlaceholder", leaderboardsMenu);
        list.loadingText = Label("LoadingText", leaderboardsMenu, "Loading...").gameObject;
        // Methods of the list are passed as the buttons' Action handlers.
        list.testScoreButton = Button("TestScoreButton", leaderboardsMenu, list.SubmitDummyScore).gameObject;
        Label("Label", list.testScoreButton);
        Button("NextPageButton", leaderboardsMenu, list.NextPage);
        Button("PrevPageButton", leaderboardsMenu, list.PrevPage);
        Button("ReloadButton", leaderboardsMenu, list.LoadScoresForLeaderboard);
        // The back button goes to the main menu through EnableMenu, which hides the leaderboards
        // menu.
        Button("LeaderboardsBackButton", leaderboardsMenu, () => menus.EnableMenu(main));
    }

    public static void Arena()
    {
        Open(2, BuildArena);
    }

    /// <summary>A car with its voxel damage, particles, HP canvas and "Exploder" child.</summary>
    static GameObject Car(GameObject car, bool isPlayer)
    {
        // Every car gets a child named Exploder, which Program's hit command passes as the
        // attacker.
        VoxelDamageManager damage = car.AddComponent<VoxelDamageManager>();
        damage.isPlayer = isPlayer;
        damage.voxelVolume = car.AddComponent<Volume>();
        car.AddComponent<Rigidbody>();
        Obj("Exploder", car, typeof(Exploder));
        damage.smokeParticle = Obj("Smoke", car);
        damage.fireParticle = Obj("Fire", car);
        damage.explosionParticle = Obj("Explosion", car);
        damage.hpCanvas = Obj("HPCanvas", car);
        return car;
    }

    static GameObject Opponent(string name)
    {
        // Opponents are prefabs kept out of the root list; the three in opponentCars share one
        // name, so a command has to pick one with NAME#N.
        GameObject car = Car(Engine.Prefab(new GameObject(name)), false);
        car.tag = "OtherPlayerCar";
        car.AddComponent<Collider>();
        car.AddComponent<SAICSmartAICar>().COM = Obj("COM", car).transform;
        return car;
    }

    /// <summary>A spinning pickup on the pickups layer with a trigger collider.</summary>
    static PowerUpVoxel Pickup(GameObject go, Vector3 at)
    {
        // This uses layer 8 from SetLayers. The trigger collider makes Program's touch send
        // OnTriggerEnter to the pickup.
        go.layer = Engine.Layers["Pickups"];
        go.transform.localPosition = at;
        go.AddComponent<Collider>().isTrigger = true;
        go.AddComponent<MeshRenderer>();
        PowerUpVoxel pickup = go.AddComponent<PowerUpVoxel>();
        pickup.explodeParticle = Hidden("ExplosionParticle", go);
        return pickup;
    }

    static void BuildArena()
    {
        VehicleList vehicles;
        Common(out vehicles);
        vehicles.opponentCars = new[] { Opponent("Opponent"), Opponent("Opponent"), Opponent("Opponent") };
        vehicles.aiTankEnemy = Opponent("Tank");

        GameObject player = Car(Obj("Player", null), true);
        player.tag = "Player";
        player.layer = Engine.Layers["ThePlayer"];
        player.AddComponent<EVP.VehicleController>().centerOfMass = Obj("COM", player).transform;
        player.AddComponent<PlayerHandler>().boostParticles = Hidden("BoostParticles", player);
        // This code adds no Collider to the player root; Body carries the collider, tagged Chasis
        // on layer PlayerBody, so a touch aimed at the player has to name Body.
        GameObject body = Obj("Body", player, typeof(Collider));
        body.tag = "Chasis";
        body.layer = Engine.Layers["PlayerBody"];

        GameManager game = Add<GameManager>("GameManager", null);
        game.playerObject = player;
        // LoadingBg starts hidden under the GameManager.
        game.loadBg = Hidden("LoadingBg", game.gameObject);

        MenuHandlerGameplay gameplay = Add<MenuHandlerGameplay>("MenuHandlerGameplay", null);
        gameplay.blastSFX = Clip("blast", 1.5f);
        gameplay.coinsSFX = Clip("coins", 0.5f);
        gameplay.batterySFX = Clip("battery", 0.5f);
        gameplay.CrossPromos.Add(Hidden("CrossPromo", gameplay.gameObject, typeof(JSON_CrossPromo)).GetComponent<JSON_CrossPromo>());

        // The round starts with 120 seconds, and TimeManager.AddTimeByAIDeath adds to it.
        Add<TimeManager>("TimeManager", null).timeLeft = 120f;

        // The three components share one object, so GameManager.EndGame can reach
        // VoxelArenaManager through GetComponent on the SimulatorManager's object.
        GameObject simulator = Obj("SimulatorManager", null, typeof(SimulatorManager), typeof(VoxelArenaManager), typeof(PowerUpManagerVoxel));
        GameObject pickups = Obj("Pickups", null);
        // The health drop is a prefab at the origin; PowerUpManagerVoxel.DropHealth clones it at a
        // given transform and activates the copy.
        PowerUpVoxel drop = Pickup(Engine.Prefab(new GameObject("HealthDrop")), Vector3.zero);
        drop.giveHealth = true;
        simulator.GetComponent<PowerUpManagerVoxel>().healthPowerUp = drop.gameObject;

        VoxelArenaManager arena = simulator.GetComponent<VoxelArenaManager>();
        arena.minimap = Add<MiniMap>("MiniMap", null);
        GameObject hud = Obj("HUD", null);
        arena.oppCounterLabel = Label("OppCounterLabel", hud);
        arena.dmgCounterLabel = Label("DmgCounterLabel", hud);
        // The red and green labels get their Text child first and are then hidden.
        arena.redTextLabel = Obj("RedLabel", hud);
        Label("Text", arena.redTextLabel);
        arena.redTextLabel.SetActive(false);
        arena.greenTextLabel = Obj("GreenLabel", hud);
        Label("Text", arena.greenTextLabel);
        arena.greenTextLabel.SetActive(false);
        arena.scoreLabel = Label("ScoreLabel", hud);
        arena.playerSlider = Add<Slider>("HPSlider", hud);

        arena.spawnPositionsParent = Obj("SpawnPoints", null).transform;
        // i * 20 - 30 places the four spawn points at x = -30, -10, 10 and 30, all at z = 40.
        for (int i = 0; i < 4; i++)
        {
            Obj("SpawnPoint" + (i + 1), arena.spawnPositionsParent.gameObject).transform.localPosition = new Vector3(i * 20f - 30f, 0f, 40f);
        }
        arena.inactivePosition = Obj("InactivePosition", null).transform;
        // The inactive position is 100 units below the origin.
        arena.inactivePosition.localPosition = new Vector3(0f, -100f, 0f);

        // Four pickups sit one per quadrant, 5 units out on each axis: a coin worth 10, health,
        // boost, and a bomb with radius 5 and power 800.
        PowerUpVoxel coin = Pickup(Obj("Coin", pickups), new Vector3(5f, 0f, 5f));
        coin.isCoin = true;
        coin.coinValue = 10;
        coin.gameObject.AddComponent<Coin>();
        Pickup(Obj("Health", pickups), new Vector3(-5f, 0f, 5f)).giveHealth = true;
        Pickup(Obj("Boost", pickups), new Vector3(5f, 0f, -5f)).giveBoost = true;
        PowerUpVoxel bomb = Pickup(Obj("Bomb", pickups), new Vector3(-5f, 0f, -5f));
        bomb.explode = true;
        bomb.radius = 5f;
        bomb.power = 800f;

        SloMoCamUI slowMotion = Add<SloMoCamUI>("SloMoBanner", hud);
        slowMotion.bgImg = Obj("Background", slowMotion.gameObject);
        slowMotion.textLabel = Label("Text", slowMotion.gameObject, "SLOW MOTION").gameObject;

        GameObject chunks = Obj("Chunks", player);
        for (int i = 0; i < 2; i++)
        {
            // Two meshes, ChunkMesh0 and ChunkMesh1, sit under Chunks, which the front
            // SmartCollider uses as its container.
            Add<MeshFilter>("Chunk" + i, chunks).sharedMesh = new Mesh { name = "ChunkMesh" + i };
        }
        SmartCollider smart = Obj("FrontCollider", player, typeof(MeshCollider), typeof(SmartCollider)).GetComponent<SmartCollider>();
        smart.chunkContainer = chunks;
        smart.isFront = true;

        WarpBoost warp = Add<WarpBoost>("WarpBoost", player);
        warp.warpParticle = Hidden("WarpParticle", warp.gameObject);
        // The camera is a scene root, while WarpBoost sits under the player.
        warp.mainCam = Add<Camera>("MainCamera", null);
    }
}
