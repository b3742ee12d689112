// One short test a job of shared/JOBS.md, played as the player would from example/.
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test drives the game through Do, which takes commands in order: run with a number of
/// seconds, click with a script method and its arguments, and touch, begin, drag, end, tap, key and
/// axis input.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void J1_MenusAnimateAndLoadTheirScenes()
    {
        // The scale is set to 0 first, so the next assertion shows that the start menu sets it
        // back to 1 by itself.
        Time.timeScale = 0f;
        Do("run 0.25");
        Assert.Equal(1f, Time.timeScale);
        // The windows allow some timing slack around 0.25 after 0.25 s, and below around 0.75
        // after 1.25 s in all, so the fill is not simply the elapsed time.
        Assert.InRange(Image("StartButton").fillAmount, 0.23f, 0.27f);
        Do("run 1");
        Assert.InRange(Image("StartButton").fillAmount, 0.73f, 0.77f);
        // The button colour must equal the value held in the StartMenu field named greenImage2.
        Assert.Equal(Field<Color>(Live<StartMenu>(), "greenImage2"), Image("GoButton").color);

        // Each pair is a StartMenu method and the scene it should load. The short run is needed
        // because SceneManager.LoadScene only records the name and loads it at the end of a frame.
        // The steps run in this order in one session, so each click acts on the scene loaded by
        // the step before.
        foreach (string[] step in new[] { new[] { "LoadInstructions", "Instructions" }, new[] { "LoadStartMenu", "Start" }, new[] { "LoadOptions", "Options" }, new[] { "StartGame", "Level1" } })
        {
            Do("click StartMenu." + step[0], "run 0.02");
            Assert.Equal(step[1], Scene());
        }
    }

    [Fact]
    public void J2_OptionsShowSavedValuesAndSaveOnBack()
    {
        // These values are stored before the options scene opens, so its sliders must show them
        // when they start.
        PlayerPrefsManager.SetDifficulty(3f);
        PlayerPrefsManager.SetMasterVolume(0.5f);
        Do("click StartMenu.LoadOptions", "run 0.02");
        // FindObjectsOfType must return the sliders in the order difficulty, then volume, for this
        // sequence to match.
        Assert.Equal(new[] { 3f, 0.5f }, Object.FindObjectsOfType<Slider>().Select(s => s.value));

        Do("click StartMenu.SetDifficultyValue 2");
        Assert.Equal(3f, PlayerPrefsManager.GetDifficulty());
        Do("click StartMenu.LoadStartMenu", "run 0.02");
        Assert.Equal(2f, PlayerPrefsManager.GetDifficulty());
        Assert.Equal(0.5f, PlayerPrefsManager.GetMasterVolume());
        Assert.Equal("Start", Scene());
    }

    [Fact]
    public void J3_SettingsAreCheckedAndRecordsNeverLowered()
    {
        // With no stored values, CheckSettings writes the defaults: 1.5 for difficulty and 0.2 for
        // volume.
        PlayerPrefsManager.CheckSettings();
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("difficulty"));
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("master_volume"));

        // A difficulty of 5 is refused and the stored 1.5 stays. A raw 6 written past the manager
        // reads back as 4 and is also stored back as 4, so 4 is the top of the range.
        PlayerPrefsManager.SetDifficulty(5f);
        Assert.Equal(1.5f, PlayerPrefsManager.GetDifficulty());
        PlayerPrefs.SetFloat("difficulty", 6f);
        Assert.Equal(4f, PlayerPrefsManager.GetDifficulty());
        Assert.Equal(4f, PlayerPrefs.GetFloat("difficulty"));
        // A volume above 1 is refused, so 0.2 stays.
        PlayerPrefsManager.SetMasterVolume(1.5f);
        Assert.Equal(0.2f, PlayerPrefsManager.GetMasterVolume());

        // Records only rise. The score 50 after 100 is dropped, and the setters return true only
        // for a new record: 30 then 10 gives true then false, and level 3 then 2 gives the same.
        PlayerPrefsManager.SetHighScore(100);
        PlayerPrefsManager.SetHighScore(50);
        Assert.True(PlayerPrefsManager.SetMaxDistance(30f));
        Assert.False(PlayerPrefsManager.SetMaxDistance(10f));
        Assert.True(PlayerPrefsManager.SetMaxLevel(3));
        Assert.False(PlayerPrefsManager.SetMaxLevel(2));
        Assert.Equal(new object[] { 100, 30f, 3 }, new object[] { PlayerPrefsManager.GetHighScore(), PlayerPrefsManager.GetMaxDistance(), PlayerPrefsManager.GetMaxLevel() });
    }

    [Fact]
    public void J4_DrivingLaysTheRoadAndKeepsTheHud()
    {
        Level1();
        RoadTile[] safe = Object.FindObjectsOfType<RoadTile>().Where(t => t.transform.position.z < 48f).ToArray();
        Assert.Equal(5, safe.Length);
        Assert.All(safe, t => Assert.Empty(t.GetComponentsInChildren<Obstacle>()));
        Assert.All(safe, t => Assert.Single(t.GetComponentsInChildren<CoinCost>()));
        // The expected speed is 12 raised by 5 percent and then by 2.5 percent: 12 × 1.05 = 12.6,
        // and 12.6 × 1.025 = 12.915, checked to 3 decimals.
        Assert.Equal(12f * 1.05f * 1.025f, GameManager.QueryMovementSpeed(), 3);
        // Past z 48, each tile holds one or two obstacles. Each sits at local z 3, at a different
        // x, and no more than 2 off the centre.
        foreach (RoadTile t in Object.FindObjectsOfType<RoadTile>().Where(t => t.transform.position.z >= 48f))
        {
            Obstacle[] obstacles = t.GetComponentsInChildren<Obstacle>();
            Assert.InRange(obstacles.Length, 1, 2);
            Assert.Equal(obstacles.Length, obstacles.Select(o => o.transform.localPosition.x).Distinct().Count());
            Assert.All(obstacles, o => Assert.True(o.transform.localPosition.z == 3f && System.Math.Abs(o.transform.localPosition.x) <= 2f));
        }

        // The large coin stock keeps crashes during the long run from emptying the purse, which
        // would pause the game for a revive (see J8).
        Live<LevelManager>().AddCoin(10000);
        Do("run 9.9");
        float z = Car().position.z;
        // After 9.9 s the timer reads m:ss.cc. Both 0:09.9x and 0:10.0x are accepted to allow for
        // frame timing.
        Assert.Matches(@"^0:(09\.9\d|10\.0\d)$", Text("Timer"));
        // Distance and score both come from z, truncated separately. For z = 137, distance is
        // (int)13.7 = 13 and score is (int)20.55 = 20, not 13 × 1.5 = 19.
        Assert.Equal(((int)(z / 10f)).ToString(), Text("Distance"));
        Assert.Equal(((int)(z / 10f * 1.5f)).ToString(), Text("Score"));
        Assert.Equal(Text("Score"), Text("HighScore"));
        Assert.Equal(Coins().ToString(), Text("Coins"));
        // The gauge wraps every 160 units of z. For example, z = 200 gives 40 / 160 = 0.25,
        // checked to 2 decimals.
        Assert.Equal(z % 160f / 160f, Image("LevelGauge").fillAmount, 2);

        RoadTile[] tiles = Object.FindObjectsOfType<RoadTile>();
        // Tiles left behind must be gone: every tile's z + 8 lies less than 20 behind the car, and
        // the farthest one ends 64 to 72 ahead.
        Assert.All(tiles, t => Assert.True(t.transform.position.z + 8f > z - 20f));
        Assert.InRange(tiles.Max(t => t.transform.position.z) + 8f - z, 64f, 72f);
        // Tile number 19 carries the finish line: five finish-line coins at local z 0.
        RoadTile finish = tiles.Single(t => t.QueryTileNumber() == 19);
        Assert.Equal(5, finish.GetComponentsInChildren<CoinCost>().Count(c => c.QueryFinishLine() && c.transform.localPosition.z == 0f));

        Do("click PlayerMovement.PressVKeyRight", "run 0.5");
        Transform cam = Camera.main.transform;
        // After half a second of steering right, the camera must keep x at 0 and stay 6 behind the
        // car.
        Assert.Equal(0f, cam.position.x);
        Assert.Equal(-6f, cam.position.z - Car().position.z, 2);
    }

    [Fact]
    public void J5_DraggingTheCarSteersIt()
    {
        Level1();
        // While paused, a drag must not steer: the scale stays 0 and x stays 0.
        Do("click LevelManager.TogglePause", "begin 100 900", "drag 1000 900");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, Car().position.x);

        // A drag that starts at the screen centre (540 of the 1080-pixel width) and moves right
        // resumes the game and steers right.
        Do("begin 540 900", "drag 1000 900");
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Car().position.x, 1.3f, 1.45f);
        // Dragging far past the edge stops at x = 2. Once the drag has ended, a further drag moves
        // nothing.
        Do("drag 2000 900");
        Assert.Equal(2f, Car().position.x);
        Do("end 2000 900", "drag 540 900");
        Assert.Equal(2f, Car().position.x);
    }

    [Fact]
    public void J6_ArrowKeysAndAxisSteer()
    {
        Level1();
        // Coins are added so that a crash on the way cannot stop the car.
        Live<LevelManager>().AddCoin(10000);
        // The expected values imply steering at about 2 units a second: 0.5 s gives about 1, the
        // next second stops at the edge x = 2, and releasing holds it there.
        Do("click PlayerMovement.PressVKeyRight", "run 0.5");
        Assert.InRange(Car().position.x, 0.95f, 1.05f);
        Do("run 1");
        Assert.Equal(2f, Car().position.x);
        Do("click PlayerMovement.ReleaseVKey", "run 0.5");
        Assert.Equal(2f, Car().position.x);
        // Input.SetAxis holds its value until it is set again, so the axis is reset to 0 before
        // the left key is tested. Then 1 − 0.25 × 2 = 0.5.
        Do("axis Horizontal -1", "run 0.5");
        Assert.InRange(Car().position.x, 0.95f, 1.05f);
        Do("axis Horizontal 0", "click PlayerMovement.PressVKeyLeft", "run 0.25");
        Assert.InRange(Car().position.x, 0.45f, 0.55f);
    }

    [Fact]
    public void J7_TouchSteersFromBeganToEnded()
    {
        Level1();
        // Input set by the host is seen only in the next frame, so each touch is followed by a
        // short run before its effect is checked.
        Do("touch 1000 900 began", "run 0.02");
        Assert.InRange(Car().position.x, 1.3f, 1.45f);
        Do("touch 100 900 moved", "run 0.02", "touch 100 900 ended", "run 0.02");
        Assert.InRange(Car().position.x, -1.4f, -1.25f);
        // A moved touch after ended must leave the car where it was.
        Do("touch 1000 900 moved", "run 0.02");
        Assert.InRange(Car().position.x, -1.4f, -1.25f);
    }

    [Fact]
    public void J8_CrashesCostCoinsUntilTheReviveWindow()
    {
        Level1();
        Live<LevelManager>().AddCoin(100);
        // a solid box beside its trigger box: both messages come in the same step
        BoxCollider solid = Ahead(Obstacle(0)).transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
        solid.center = new Vector3(0f, 0.5f, 0f);
        solid.size = new Vector3(0.8f, 1f, 0.8f);
        // The first barrel costs 10 coins, 100 → 90, and shows the explosion.
        Do("run 0.3");
        Assert.Equal(90, Coins());
        Assert.True(Shown("ExplosionCloud"));

        // The pit costs 15, 90 → 75. Its object is still there, but it reports itself dead.
        GameObject pit = Ahead(Obstacle(1));
        Do("run 0.3");
        Assert.Equal(75, Coins());
        Assert.True(pit && pit.GetComponent<Obstacle>().QueryIsDead());

        // This leaves 75 − 70 = 5 coins. The next 10-coin crash would reach −5, but the purse
        // reads 0, and the game pauses to offer a revive.
        Live<LevelManager>().AddCoin(-70);
        Ahead(Obstacle(0));
        Do("run 0.3");
        Assert.Equal(0, Coins());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Watch a video to revive?", Text("ReviveText"));
    }

    [Fact]
    public void J9_PickupsTakeEffect()
    {
        Level1();
        LevelManager level = Live<LevelManager>();
        float speed = GameManager.QueryMovementSpeed();
        Ahead(Pickup(1));
        Do("run 0.3");
        Assert.Equal(1, Coins());

        Ahead(Pickup(2));
        Do("run 0.3");
        Assert.True(level.QueryShieldBoost() && Shown("CarShield"));
        Assert.InRange(Image("ShieldGauge").fillAmount, 0.8f, 0.99f);

        // Turbo multiplies the start speed by 1.5. Slow then gives 0.5 of the start speed, not
        // 0.75, and hides the turbo, so it replaces turbo rather than stacking. Five seconds later
        // the speed is back to the start value.
        Ahead(Pickup(3));
        Do("run 0.3");
        Assert.Equal(speed * 1.5f, GameManager.QueryMovementSpeed(), 2);
        Assert.True(Shown("CarTurbo"));
        Ahead(Pickup(4));
        Do("run 0.3");
        Assert.Equal(speed * 0.5f, GameManager.QueryMovementSpeed(), 2);
        Assert.True(Shown("CarSlow") && !Shown("CarTurbo"));
        Do("run 5");
        Assert.Equal(speed, GameManager.QueryMovementSpeed(), 2);

        GameObject wall = Ahead(Pickup(5));
        // A barrel placed 20 ahead of the coin wall and 1 to the side must be removed by the wall.
        GameObject barrel = Object.Instantiate(Obstacle(0), wall.transform.position + new Vector3(1f, 0f, 20f), Quaternion.identity);
        Do("run 0.3");
        // A destroyed object tests false through the Object bool operator, but the C# object
        // remains, so its transform can still be read on the next line.
        Assert.False(barrel);
        Assert.Contains(Object.FindObjectsOfType<CoinCost>(), c => c.transform.position.z == barrel.transform.position.z);
        Assert.True(Shown("CoinWallFlash"));

        Ahead(Pickup(6));
        Do("run 0.3");
        // The luck pickup sets the modifier to 2 × 1.5 = 3. LuckTest sets it to 10 and schedules
        // ClearLuckModifier with Invoke.
        Assert.Equal(2f * 1.5f, Field<float>(level, "luckModifier"));
        level.LuckTest();
        Assert.Equal(10f, Field<float>(level, "luckModifier"));
        Assert.True(level.IsInvoking("ClearLuckModifier"));

        Ahead(Field<GameObject>(level, "FinishLineMarker"));
        Do("run 0.3");
        // The level shown is 1 plus the whole number of 300-unit stretches covered. For example, z
        // = 310 shows "2".
        Assert.Equal((1 + (int)(Car().position.z / 300f)).ToString(), Text("Level"));
    }

    [Fact]
    public void J10_TheRampLiftsTheCar()
    {
        Level1();
        Live<LevelManager>().AddCoin(10000);
        // The car is held in the right lane at x = 2. The loop runs at most 40 half-second steps,
        // 20 s in all, so it ends even if the car never reaches z 105.
        Do("click PlayerMovement.PressVKeyRight");
        for (int i = 0; i < 40 && Car().position.z < 105f; i++) { Do("run 0.5"); }
        Assert.Equal(1f, GameManager.verticalVelocity);
        Assert.True(Car().position.y > 0f);
    }

    [Fact]
    public void J11_ATapOffTheCarPausesAndResumes()
    {
        Level1();
        AudioSource engine = Live<PlayerMovement>().GetComponent<AudioSource>();
        // A tap at x 100, away from the car, pauses the game, swaps the pause sprite and text, and
        // stops the engine sound. Toggling the pause undoes all three.
        Do("tap 100 900");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new object[] { "Paused", "Resume", false }, new object[] { Image("PauseButton").sprite.name, Text("PauseText"), engine.isPlaying });
        Do("click LevelManager.TogglePause");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new object[] { "UnPaused", "Pause", true }, new object[] { Image("PauseButton").sprite.name, Text("PauseText"), engine.isPlaying });
    }

    [Fact]
    public void J12_ARewardVideoPausesCreditsAndIsUsed()
    {
        Level1();
        Do("click LevelManager.RewardButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Now Playing Reward Video...", Text("ResumeText"));
        // The game stays paused from 0.1 s to 2.9 s after the click and resumes by 3.1 s, so this
        // wait runs on unscaled time.
        Do("run 0.1");
        Assert.Equal("Reward Earned, Resuming Game...", Text("ResumeText"));
        Do("run 2.8");
        Assert.Equal(0f, Time.timeScale);
        Do("run 0.2");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("USE\n\rREWARD", Text("RewardText"));

        float speed = GameManager.QueryMovementSpeed();
        // Using the reward gives 25 coins, the shield and the coin-wall flash, and sets the speed
        // to 0.65 of its value before the click.
        Do("click LevelManager.UseReward");
        Assert.Equal(25, Coins());
        Assert.True(Live<LevelManager>().QueryShieldBoost() && Shown("CoinWallFlash"));
        Assert.Equal(speed * 0.65f, GameManager.QueryMovementSpeed(), 2);
        Assert.StartsWith("View", Text("RewardText"));

        Do("click LevelManager.SetNoRewardVideos");
        Assert.False(Object.FindObjectsOfType<Button>().Single(b => b.name == "RewardButton").enabled);
    }

    [Fact]
    public void J13_ReviveGoesOnOrEndsTheGame()
    {
        Level1(1f);
        Do("click LevelManager.PromptForRevive", "run 0.1");
        Assert.Equal("Watch a video to revive?", Text("ReviveText"));
        // The range allows the 25 coins from the revive plus up to 5 picked up during the 3.2 s
        // run.
        Do("click LevelManager.TryRevive true", "run 3.2");
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Coins(), 25, 30);

        // With a stored reward of 1, the revive uses it at once, without a video wait: it resumes
        // within 0.1 s and leaves 0 rewards.
        Do("run 1", "click LevelManager.PromptForRevive", "click GameAds.AddRewards 1", "click LevelManager.TryRevive true", "run 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Live<GameAds>().QueryTotalRewards());
        Assert.False(GameManager.QueryGameOver());

        // Refusing ends the game. The stored max distance is the untruncated z / 10, unlike the
        // Distance text, and the high score equals the Score text.
        Do("run 1", "click LevelManager.PromptForRevive", "click LevelManager.TryRevive false", "run 0.1");
        Assert.True(GameManager.QueryGameOver());
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Shown("ReviveText"));
        Assert.Equal(Car().position.z / 10f, PlayerPrefsManager.GetMaxDistance());
        Assert.Equal(Text("Score"), PlayerPrefsManager.GetHighScore().ToString());
        Assert.True(PlayerPrefsManager.GetHighScore() > 0);
    }

    [Fact]
    public void J14_EscapeRestartAndMenu()
    {
        Level1();
        LevelManager first = Live<LevelManager>();
        Do("click LevelManager.RestartGame", "run 0.02");
        // The restart must build a new LevelManager, and the old one must test false after it is
        // destroyed.
        Assert.True(Scene() == "Level1" && Live<LevelManager>() != first && !first);
        Do("click LevelManager.StartMenu", "run 0.02");
        Assert.Equal("Start", Scene());

        Level1();
        // Escape shows one interstitial ad and then quits.
        Do("key Escape", "run 0.1");
        Assert.True(Application.hasQuit);
        Assert.Contains("[ad] interstitial YOUR_ADMOB_INTERSTITIAL_ID_ROAD_RALLY", console.ToString());

        // hasQuit is cleared so the second quit can be seen. The log still holds a single
        // interstitial line, so no second ad is shown after the restart.
        Application.hasQuit = false;
        Do("click LevelManager.RestartGame", "run 0.1", "key Escape", "run 0.1");
        Assert.True(Application.hasQuit);
        Assert.Single(console.ToString().Split('\n'), l => l.StartsWith("[ad] interstitial"));
    }

    [Fact]
    public void J15_DayAndNightSwitchTheScene()
    {
        Level1();
        LevelManager level = Live<LevelManager>();
        // The lamp obstacle is placed 30 ahead so its light is live when the day/night toggle
        // runs.
        GameObject lamp = Ahead(Obstacle(2), 30f);
        Do("click LevelManager.ToggleDayNight");
        Assert.Equal(new object[] { false, true, "NightSky", true, true },
            new object[] { Field<Light>(level, "dayTimeLight").enabled, Field<Light>(level, "nightTimeLight").enabled, RenderSettings.skybox.name, Shown("HeadLights"), Shown("LampLight") });
        Do("click LevelManager.ToggleDayNight");
        Assert.Equal(new object[] { true, false, "DaySky", false, false },
            new object[] { Field<Light>(level, "dayTimeLight").enabled, Field<Light>(level, "nightTimeLight").enabled, RenderSettings.skybox.name, Shown("HeadLights"), Shown("LampLight") });
    }

    [Fact]
    public void J16_AdsAreSetUpOnceForTheGame()
    {
        Do("run 0.02");
        GameAds ads = Live<GameAds>();
        // Right after start the reward video can be shown, and it leaves a pending reward of 1.
        Assert.True(ads.QueryCanShowAds());
        Assert.True(ads.DisplayRewardVideo());
        Assert.True(ads.QueryPendingReward() && ads.QueryPendingRewardAmount() == 1f);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
        // a load that fails once, as the plug-in tells it: a new video is asked for
        Unload(RewardBasedVideoAd.Instance);
        ads.HandleRewardBasedVideoFailedToLoad(RewardBasedVideoAd.Instance, new AdFailedToLoadEventArgs { Message = "no fill" });
        Assert.True(ads.DisplayRewardVideo());

        Level1();
        // The same GameAds instance must survive the load of Level1.
        Assert.Same(ads, Live<GameAds>());
        ads.DisplayAd();
        Assert.Contains("[ad] interstitial YOUR_ADMOB_INTERSTITIAL_ID_ROAD_RALLY", console.ToString());
        Assert.True(ads.QueryInterstitialDone());
        // after a close, and after a destroy, the next display shows a new one
        ads.DisplayAd();
        ads.DestroyAd();
        ads.DisplayAd();
        Assert.Equal(3, console.ToString().Split('\n').Count(l => l.StartsWith("[ad] interstitial")));
    }

    [Fact]
    public void J17_EffectsBlinkAndSpin()
    {
        // A run of 0 builds the level and starts its scripts without moving time.
        Do("click StartMenu.StartGame", "run 0");
        SpinMe spin = Live<SpinMe>();
        WorldDisk disk = Live<WorldDisk>();
        spin.xRotationsPerMinute = spin.zRotationsPerMinute = disk.xRotationsPerMinute = disk.zRotationsPerMinute = 0f;
        spin.yRotationsPerMinute = disk.yRotationsPerMinute = 10f;
        Do("click PlayerMovement.SetShieldMaxBoostTime 5");
        Blink blink = Live<Blink>();
        blink.StartBlink();
        // A quarter second into the blink, the alpha is about half, and red tracks alpha because
        // the white colour is scaled by it. StopBlink restores white.
        Do("run 0.25");
        Color c = blink.GetComponent<Renderer>().material.color;
        Assert.InRange(c.a, 0.45f, 0.55f);
        Assert.Equal(c.a, c.r);
        blink.StopBlink();
        Assert.Equal(Color.white, blink.GetComponent<Renderer>().material.color);
        // a tinted copy, its rate set before its first frame: a 0.25 s fade of its own colour
        Blink tinted = Object.Instantiate(Field<Blink>(Live<PlayerMovement>(), "carShield"));
        Color own = new Color(1f, 0.5f, 0f);
        tinted.GetComponent<Renderer>().material.color = own;
        tinted.SetBlinkRate(2f);
        tinted.StartBlink();
        // After 0.1 s of a 0.25 s fade the alpha is 1 − 0.1 / 0.25 = 0.6. The colour (1, 0.5, 0)
        // is scaled by it to (0.6, 0.3, 0), and StopBlink restores the tint.
        Do("run 0.1");
        c = tinted.GetComponent<Renderer>().material.color;
        Assert.InRange(c.a, 0.55f, 0.65f);
        Assert.Equal(new[] { c.a, c.a / 2f, 0f }, new[] { c.r, c.g, c.b });
        tinted.StopBlink();
        Assert.Equal(own, tinted.GetComponent<Renderer>().material.color);

        Do("run 0.65");
        // Time run since the rates were set is 0.25 + 0.1 + 0.65 = 1 s. At 10 turns a minute,
        // which is 60° a second, the spinner reads 60° about y. The disk must not read 60°.
        Assert.Equal(60f, spin.transform.rotation.eulerAngles.y, 0);
        Assert.NotEqual(60f, disk.transform.rotation.eulerAngles.y, 2);

        Obstacle lamp = Ahead(Obstacle(2), 30f).GetComponent<Obstacle>();
        // SetObstacle leaves the rotation point's local y at a multiple of 45°, and SetRotate
        // leaves its world y at a whole number of degrees.
        lamp.SetObstacle();
        Assert.Equal(0f, lamp.GetComponentInChildren<MyRotationPoint>().transform.localRotation.eulerAngles.y % 45f, 2);
        lamp.GetComponentInChildren<MyRotationPoint>().SetRotate();
        float y = lamp.GetComponentInChildren<MyRotationPoint>().transform.rotation.eulerAngles.y;
        Assert.Equal(System.Math.Round(y), y, 2);
    }

    [Fact]
    public void J18_TheWebLinkOpensTheGamesPage()
    {
        Level1();
        // The stub Application.OpenURL only writes the address to the console, so the test looks
        // for that log line.
        Do("click LevelManager.GotoWebSite");
        Assert.Contains("OpenURL http://www.rally-demo-studio.example/game-demos/road-rally-demo/", console.ToString());
    }
}
