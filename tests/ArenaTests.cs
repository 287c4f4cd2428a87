/*
 * Drives the arena scene end to end. Arena loads scene 2 and builds, in the order a scene would
 * join them, the player car, the opponent and tank prefabs and the SimulatorManager components,
 * then activates them; each test then advances the engine clock and checks spawning, damage,
 * scoring, death, pickups and collisions through labels, saved values and the captured log. Saved
 * settings under the t_ prefix are written before Arena, so the scripts see them as they wake. The
 * fields keep what Arena built so the tests can act on it later; the last test builds its own
 * slow-motion banner and smart collider instead.
 */
using System.Linq;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : SceneTest
{
    /// <summary>
    /// Set by Arena and read by the tests: none is valid before Arena runs, and a Restart followed
    /// by Arena replaces all four.
    /// </summary>
    VoxelArenaManager arena;
    VoxelDamageManager player;
    GameObject body;
    TimeManager timer;

    /// <summary>The arena as its scene joins it: opponent and tank prefabs, the player car, the
    /// managers on SimulatorManager, labels, slider and two spawn points. Saved settings are set
    /// before it starts.</summary>
    void Arena()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        // These layer numbers match those given to the car (9) and its body (10) below, so lookups
        // by layer name resolve to them.
        Engine.Layers["ThePlayer"] = 9;
        Engine.Layers["PlayerBody"] = 10;
        Prefix();
        Achievements();
        Ads();
        MenuHandlerGameplay sounds = Add<MenuHandlerGameplay>("MenuHandlerGameplay");
        sounds.blastSFX = sounds.coinsSFX = sounds.batterySFX = AudioClip.Create("sfx", 100, 1, 100, false);
        timer = Add<TimeManager>("TimeManager");
        // Car gives each prefab a rigidbody, AI, damage manager and particle children; spawned
        // copies carry the Unity "(Clone)" suffix that Opponents filters on.
        VehicleList.Instance.opponentCars = new[] { Car(Engine.Prefab(new GameObject("Opponent"))) };
        VehicleList.Instance.aiTankEnemy = Car(Engine.Prefab(new GameObject("Tank")));

        // Built inactive so PlayerHandler and the vehicle controller wake only after tag, layer,
        // boost particles and body exist; Car retags it, so the Player tag has to be set after
        // Car.
        GameObject car = Off("Player", null, typeof(EVP.VehicleController), typeof(PlayerHandler));
        player = Car(car).GetComponent<VoxelDamageManager>();
        player.isPlayer = true;
        car.tag = "Player";
        car.layer = 9;
        car.GetComponent<PlayerHandler>().boostParticles = Off("BoostParticles", car);
        body = Make("Body", car, typeof(Collider));
        body.tag = "Chasis";
        body.layer = 10;
        car.SetActive(true);
        Add<GameManager>("GameManager").playerObject = car;
        Add<LeaderboardManager>("LeaderboardManager");

        // The three managers share one object and stay inactive until every field below is set, so
        // their startup sees the pool size, labels, spawn points and health drop.
        GameObject sim = Off("SimulatorManager", null, typeof(SimulatorManager), typeof(VoxelArenaManager), typeof(PowerUpManagerVoxel));
        arena = sim.GetComponent<VoxelArenaManager>();
        // The first test finds exactly this many inactive opponent clones before any spawn.
        arena.maxPoolSize = 4;
        arena.minimap = Add<MiniMap>("MiniMap");
        arena.oppCounterLabel = Add<Text>("OppCounter");
        arena.scoreLabel = Add<Text>("Score");
        arena.redTextLabel = Make("Red", null, typeof(Text));
        arena.greenTextLabel = Make("Green", null, typeof(Text));
        arena.playerSlider = Add<Slider>("HP");
        arena.spawnPositionsParent = Make("Spawns", null).transform;
        // Spawn points at x 10 and 20; the tests check spawned positions against these x values.
        Make("Spawn1", arena.spawnPositionsParent.gameObject).transform.position = new Vector3(10f, 0f, 0f);
        Make("Spawn2", arena.spawnPositionsParent.gameObject).transform.position = new Vector3(20f, 0f, 0f);
        // A recycled opponent ends up at this y of -100, which is how the kill test sees it went
        // back to the pool.
        arena.inactivePosition = Make("Inactive", null).transform;
        arena.inactivePosition.position = new Vector3(0f, -100f, 0f);
        GameObject drop = Engine.Prefab(new GameObject("HealthDrop"));
        drop.AddComponent<PowerUpVoxel>().giveHealth = true;
        sim.GetComponent<PowerUpManagerVoxel>().healthPowerUp = drop;
        sim.SetActive(true);
        // A zero-length run lets the newly activated scripts start before the test goes on.
        Engine.Run(0f);
    }

    static GameObject Car(GameObject car)
    {
        car.tag = "OtherPlayerCar";
        car.AddComponent<Rigidbody>();
        car.AddComponent<SAICSmartAICar>();
        VoxelDamageManager damage = car.AddComponent<VoxelDamageManager>();
        damage.voxelVolume = car.AddComponent<Volume>();
        Make("Exploder", car, typeof(Exploder));
        damage.smokeParticle = Off("Smoke", car);
        damage.fireParticle = Off("Fire", car);
        damage.explosionParticle = Off("Explosion", car);
        damage.hpCanvas = Make("HPCanvas", car);
        return car;
    }

    /// <summary>
    /// Filters on activeSelf, so an opponent counts by its own active flag, not its parents'.
    /// </summary>
    GameObject[] Opponents(bool active)
    {
        return Engine.Objects.Where(g => g.name == "Opponent(Clone)" && g.activeSelf == active).ToArray();
    }

    /// <summary>
    /// Hits in these tests name their source by the attacker's Exploder child.
    /// </summary>
    GameObject Exploder(VoxelDamageManager car)
    {
        return car.transform.Find("Exploder").gameObject;
    }

    [Fact]
    public void OpponentsSpawnFromThePoolOnTheSavedSettingsWhileInGame()
    {
        // Fixed seed so random choices made while spawning repeat on every run.
        Random.InitState(3);
        PlayerPrefs.SetInt("t__maxOpponentsCar", 3);
        PlayerPrefs.SetInt("t__spawnDelayCar", 1);
        Arena();
        Assert.Equal(4, Opponents(false).Length);

        // After 5.05 seconds exactly one opponent is active, and the minimap holds the same
        // objects as its blips.
        Engine.Run(5.05f);
        Assert.Single(Opponents(true));
        Assert.Equal(Opponents(true), arena.minimap.blips);
        // While inGame is false no further opponent appears over two seconds.
        GameManager.I.inGame = false;
        Engine.Run(2f);
        Assert.Single(Opponents(true));
        GameManager.I.inGame = true;
        // Back in game, spawning reaches the saved maximum of three, below the pool size of four,
        // and one of them sits on the x = 20 spawn point.
        Engine.Run(5f);
        Assert.Equal(3, Opponents(true).Length);
        Assert.Contains(Opponents(true), g => g.transform.position.x == 20f);
    }

    [Fact]
    public void HitsCountAtLeastFortyAndScoreRoundsUpByMode()
    {
        Arena();
        Engine.Run(1.1f);
        VoxelDamageManager opponent = arena.allAiTransforms[0].GetComponent<VoxelDamageManager>();
        // A 12-chunk hit sourced from the player records 40 on the opponent and 12 on the player;
        // the label shows $10 at 40 opponent chunks and $22 once another 45 bring it to 85.
        opponent.UpdateChunks(12, Exploder(player));
        Assert.Equal(40, opponent.destroyedChunks);
        Assert.Equal(12, player.destroyedChunks);
        Assert.Equal("Total Damage: $10", arena.scoreLabel.text);
        opponent.UpdateChunks(45, Exploder(player));
        Assert.Equal("Total Damage: $22", arena.scoreLabel.text);

        // A 20-chunk hit sourced from the opponent's exploder moves the opponent from 85 to 125
        // and the player from 12 to 97.
        player.UpdateChunks(20, Exploder(opponent));
        Assert.Equal(125, opponent.destroyedChunks);
        Assert.Equal(97, player.destroyedChunks);
        // The slider is read after the next frame; its 903 and the player's 97 chunks sum to 1000.
        Engine.Run(0f);
        Assert.Equal(903f, arena.playerSlider.value);
        Assert.False(opponent.smokeParticle.activeSelf);
        // Smoke is still off at 125 chunks and is on once a further 400 are recorded.
        opponent.UpdateChunks(400, Exploder(opponent));
        Assert.True(opponent.smokeParticle.activeSelf);

        // With isItWar set, 45 chunks leave totalDamage at 128; in a fresh arena with t_isSpecial
        // set to Yes the same 45 give 6.
        arena.isItWar = true;
        arena.UpdateScore(45);
        Assert.Equal(128, arena.totalDamage);
        Restart();
        PlayerPrefs.SetString("t_isSpecial", "Yes");
        Arena();
        arena.UpdateScore(45);
        Assert.Equal(6, arena.totalDamage);
    }

    [Fact]
    public void KilledOpponentIsCountedRewardedAndRecycled()
    {
        PlayerPrefs.SetString("t_isSpecial", "No");
        Arena();
        // Starting from 60 seconds left, the kill checked below must push the timer to between 61
        // and 74.
        timer.timeLeft = 60f;
        Engine.Run(5.05f);
        VoxelDamageManager opponent = Opponents(true)[0].GetComponent<VoxelDamageManager>();
        Vector3 diedAt = opponent.transform.position;

        // After a killing hit and a second hit on the already dead car, the counter label and the
        // KillsArena achievement both read 1.
        opponent.UpdateChunks(1000, Exploder(player));
        opponent.UpdateChunks(50, Exploder(player));
        Assert.Equal("Opponents crushed: 1", arena.oppCounterLabel.text);
        Assert.Equal(1, Value(Achievement.aType.KillsArena));
        Assert.True(opponent.isDead);
        Engine.Run(1.3f);
        Assert.InRange(timer.timeLeft, 61f, 74f);

        // 15.3 more seconds reset the opponent to the pool: neither dead nor active, chunks back
        // to 0, parked at y -100, with a health drop left at the x where it died.
        Engine.Run(15.3f);
        Assert.False(opponent.isDead || opponent.isActive);
        Assert.Equal(0, opponent.destroyedChunks);
        Assert.Equal(-100f, opponent.transform.position.y);
        Assert.Equal(diedAt.x, Engine.Objects.Single(g => g.name == "HealthDrop(Clone)").transform.position.x);
    }

    [Fact]
    public void PlayerDeathEndsTheGameOnceAndBanksTheCashOnTheModesBoard()
    {
        // War mode with 20 coins banked: the 40-chunk score banks 5, so coins end at 25 and the
        // war board lists 5 for the player.
        PlayerPrefs.SetInt("t_WarMode", 1);
        PlayerPrefs.SetInt("t_PlayerCoins", 20);
        Arena();
        // Signed in so the final score can reach the war board.
        Prime31.PlayGameServices.authenticate();
        arena.UpdateScore(40);
        // A 1000-chunk hit kills the player; the further hit a second later and the three-second
        // run still end the game only once, as the single "Game over: Fail" log line shows.
        player.UpdateChunks(1000, Exploder(player));
        Assert.Equal("Player crushed!", arena.redTextLabel.GetComponent<Text>().text);
        Engine.Run(1f);
        player.UpdateChunks(10, Exploder(player));
        Engine.Run(3f);
        Assert.False(GameManager.I.inGame);
        Assert.Equal(1, Count("Game over: Fail"));
        Assert.True(AdManager.I.bannerShown);
        Assert.Equal(25, Saved("PlayerCoins"));
        Assert.Equal(5, Value(Achievement.aType.TotalCash));
        LeaderboardManager.Instance.ShowLeaderboardWar();
        Assert.Contains("Leaderboard YOUR_WAR_LEADERBOARD_ID:" + System.Environment.NewLine + "  1. You 5", Log);
    }

    PowerUpVoxel Pickup(string name)
    {
        // Built active with a trigger collider and an inactive particle child; the kind of pickup
        // is set by the caller afterwards.
        GameObject go = Make(name, null, typeof(PowerUpVoxel), typeof(MeshRenderer), typeof(Collider));
        go.GetComponent<Collider>().isTrigger = true;
        go.GetComponent<PowerUpVoxel>().explodeParticle = Off("Particle", go);
        return go.GetComponent<PowerUpVoxel>();
    }

    [Fact]
    public void PickupsPayCoinsRepairBoostAndBomb()
    {
        Arena();
        Engine.Run(0.6f);
        PowerUpVoxel coin = Pickup("Coin");
        coin.isCoin = true;
        coin.coinValue = 10;
        PowerUpVoxel health = Pickup("Health");
        health.giveHealth = true;
        Pickup("Boost").giveBoost = true;
        PowerUpVoxel bomb = Pickup("Bomb");
        bomb.explode = true;
        bomb.power = 800f;
        Engine.Run(0f);
        // The player starts at 600 chunks; the health pickup brings it to 267.
        player.destroyedChunks = 600;

        // Each pickup is fed the player's body collider in this order, as if the car drove through
        // all four.
        foreach (string name in new[] { "Coin", "Health", "Boost", "Bomb" })
            GameObject.Find(name).SendMessage("OnTriggerEnter", body.GetComponent<Collider>());

        Assert.Equal("Cash Collected: $10", arena.scoreLabel.text);
        Assert.False(coin.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(267, player.destroyedChunks);
        Assert.Equal(50f, player.GetComponent<PlayerHandler>().currentBoost);
        Assert.True(bomb.explodeParticle.activeSelf);
        Assert.Contains("Explosion force 800 (Impulse) on Player", Log);
        Assert.Equal(new[] { 1, 1 }, new[] { Value(Achievement.aType.HealthPicked), Value(Achievement.aType.BombsPicked) });
        // 0.6 seconds after collection the coin is destroyed, so the Unity object test on it is
        // false.
        Engine.Run(0.6f);
        Assert.False(coin);
    }

    [Fact]
    public void CollisionsMoveTheExploderCountSpeedAndSkipTheFloorUntilTheNextContact()
    {
        // Super bounce mode is set before the arena wakes; with the player at speed 120 the
        // collision logs a 250000 force on the opponent.
        PlayerPrefs.SetInt("t__superBounceMode", 1);
        Arena();
        Engine.Run(0f);
        GameObject other = arena.allAiTransforms[0].gameObject;
        other.transform.position = new Vector3(3f, 1f, 2f);
        player.GetComponent<EVP.VehicleController>().speed = 120f;

        // The player's exploder moves to the contact point raised 0.25 in y, and TopSpeed counts
        // 1.
        player.SendMessage("OnCollisionEnter", new Collision(other, other.transform.position));
        Assert.Equal("(3.00, 1.25, 2.00)", Exploder(player).transform.position.ToString());
        Assert.Equal(1, Value(Achievement.aType.TopSpeed));
        Assert.Contains("Explosion force 250000 (Force) on Opponent(Clone)", Log);

        // A floor contact 0.1 seconds after a car contact leaves the exploder at x 3, while a
        // later car contact moves it to 6.
        Engine.Run(0.1f);
        GameObject floor = Make("Floor", null);
        floor.tag = "Floor";
        floor.transform.position = new Vector3(9f, 0f, 9f);
        player.SendMessage("OnCollisionEnter", new Collision(floor, floor.transform.position));
        Assert.Equal(3f, Exploder(player).transform.position.x);

        Engine.Run(0.1f);
        other.transform.position = new Vector3(6f, 1f, 2f);
        player.SendMessage("OnCollisionEnter", new Collision(other, other.transform.position));
        Assert.Equal(6f, Exploder(player).transform.position.x);

        // For a spawned opponent, a floor contact after a contact with the player is not skipped:
        // its exploder moves to the floor's x of 9.
        Engine.Run(5f);
        VoxelDamageManager ai = Opponents(true)[0].GetComponent<VoxelDamageManager>();
        ai.SendMessage("OnCollisionEnter", new Collision(player.gameObject, Vector3.zero));
        Engine.Run(0.1f);
        ai.SendMessage("OnCollisionEnter", new Collision(floor, floor.transform.position));
        Assert.Equal(9f, Exploder(ai).transform.position.x);
    }

    [Fact]
    public void TankRunShowsCashAndSpawnsTheTankAfterTheDelay()
    {
        // Tank-run mode with a two-second delay: the label shows cash, maxOpponents is 2, and with
        // this seed the tank appears between 1.9 and 2.1 seconds at the x = 20 spawn point.
        Random.InitState(5);
        PlayerPrefs.SetInt("t_TankRunMode", 1);
        PlayerPrefs.SetInt("t__spawnDelayCar", 2);
        Arena();
        Assert.Equal("Cash Collected: $0", arena.scoreLabel.text);
        Assert.Equal(2, arena.maxOpponents);
        Engine.Run(1.9f);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Tank(Clone)");
        Engine.Run(0.2f);
        Assert.Equal(20f, Engine.Objects.Single(g => g.name == "Tank(Clone)").transform.position.x);
    }

    [Fact]
    public void SlowMotionBannerBlinksAndSmartColliderTakesTheChosenChunk()
    {
        // The banner blinks: both children are off by 0.34 seconds and on again by 0.64, and both
        // stay off once the script is disabled.
        GameObject banner = Off("SloMoBanner", null, typeof(SloMoCamUI));
        SloMoCamUI blink = banner.GetComponent<SloMoCamUI>();
        blink.bgImg = Make("Background", banner);
        blink.textLabel = Make("Text", banner);
        banner.SetActive(true);
        Engine.Run(0.34f);
        Assert.False(blink.bgImg.activeSelf || blink.textLabel.activeSelf);
        Engine.Run(0.3f);
        Assert.True(blink.bgImg.activeSelf && blink.textLabel.activeSelf);
        blink.enabled = false;
        Engine.Run(1f);
        Assert.False(blink.bgImg.activeSelf || blink.textLabel.activeSelf);

        GameObject chunks = Make("Chunks", null);
        // Two chunk meshes under one container; with isFront set, after 1.1 seconds the mesh
        // collider holds the second one.
        Mesh[] meshes = { new Mesh(), new Mesh() };
        foreach (Mesh mesh in meshes)
            Add<MeshFilter>("Chunk", chunks).sharedMesh = mesh;
        GameObject front = Off("FrontCollider", null, typeof(MeshCollider), typeof(SmartCollider));
        front.GetComponent<SmartCollider>().chunkContainer = chunks;
        front.GetComponent<SmartCollider>().isFront = true;
        front.SetActive(true);
        Engine.Run(1.1f);
        Assert.Same(meshes[1], front.GetComponent<MeshCollider>().sharedMesh);
    }
}
