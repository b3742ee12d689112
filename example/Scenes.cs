// The engine's part that its scene files would do: builds each scene the scripts load, with the
// serialized fields filled as the scene would fill them. Plain objects, no art.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.AddScene("Start", BuildStart);
        SceneManager.AddScene("Options", () => Add<StartMenu>(Make("Menu"), "difficultySlider", Add<Slider>(Make("Difficulty")), "volumeSlider", Add<Slider>(Make("Volume"))));
        SceneManager.AddScene("Instructions", () => Add<StartMenu>(Make("Menu")));
        SceneManager.AddScene("Level1", BuildLevel1);
    }

    static void BuildStart()
    {
        Add<GameAds>(Make("GameAds"));
        Add<LevelManager>(Make("LevelManager"), "menuScreen", true);
        GameObject start = Make("StartButton"), go = Make("GoButton");
        start.AddComponent<Image>();
        go.AddComponent<Image>();
        Add<StartMenu>(Make("Menu"), "startButton", start, "goButton", go, "greenImage1", new Color(0f, 0.6f, 0f), "greenImage2", new Color(0.3f, 1f, 0.3f));
        GameObject cam = Make("Main Camera", null, new Vector3(0f, 3f, -6f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }

    static void BuildLevel1()
    {
        // a road tile 8 long, its floor box below the road, with a ground piece at each lane of row 3
        GameObject tile = Make("RoadTile");
        tile.tag = "Background";
        Box(tile, new Vector3(0f, -0.5f, 4f), new Vector3(5f, 0.8f, 8f), false);
        for (int lane = -2; lane <= 2; lane++) { Make("Ground", tile.transform, new Vector3(lane, 0f, 3f)); }
        RoadTile floorUnit = Prefab(tile).AddComponent<RoadTile>();

        GameObject barrel = Item("Barrel", "coinCost", -10);
        barrel.AddComponent<Obstacle>();
        GameObject pit = Item("Pit", "coinCost", -15);
        Add<Obstacle>(pit, "isPit", true);
        GameObject lamp = Item("Lamp", "coinCost", -10);
        GameObject lampLight = Make("LampLight", lamp.transform);
        Make("Pivot", lamp.transform).AddComponent<MyRotationPoint>();
        Add<Obstacle>(lamp, "daynightObject", lampLight);

        GameObject[] boosts =
        {
            Item("WallCoin", "coinCost", 1),
            Item("Coin", "coinCost", 1),
            Item("Shield", "Shield", true, "boostTime", 5f),
            Item("Turbo", "slowZone", 1.5f, "boostTime", 5f),
            Item("Slow", "slowZone", 0.5f, "boostTime", 5f),
            Item("CoinWall", "coinWall", true),
            Item("Luck", "luckBoost", -2f, "boostTime", 10f),
        };

        // HUD
        Image resumeGauge = Add<Image>(Make("ResumeGauge"), "fillMethod", Image.FillMethod.Horizontal);
        GameObject videoWindow = Make("VideoLoadingWindow");
        resumeGauge.transform.parent = videoWindow.transform;
        GameObject reviveWindow = Make("ReviveWindow");
        Add<Text>(Make("ReviveText", reviveWindow.transform), "text", "Watch a video to revive?");
        Button reward = Make("RewardButton").AddComponent<Button>();
        reward.gameObject.AddComponent<Image>();
        Make("RewardText", reward.transform).AddComponent<Text>();
        Button pause = Make("PauseButton").AddComponent<Button>();
        pause.gameObject.AddComponent<Image>();

        // the car
        GameObject car = Make("Car");
        car.tag = "Player";
        Make("CarPivot", car.transform);
        GameObject shadow = Make("CarShadow", car.transform);
        shadow.layer = LayerMask.NameToLayer("ShadowControl");
        Box(shadow, new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 2f), false);
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<EventTrigger>();
        GameObject headLights = Make("HeadLights", car.transform);
        headLights.AddComponent<Light>();
        headLights.SetActive(false);
        Add<PlayerMovement>(car, "carTurbo", Effect("CarTurbo"), "carShield", Effect("CarShield"), "carSlow", Effect("CarSlow"),
            "explosionCloud", Prefab("ExplosionCloud"), "rewardCloud", Prefab("RewardCloud"), "reviveCloud", Prefab("ReviveCloud"),
            "headLights", headLights, "carCrash", Clip("carCrash"), "carTurn", Clip("carTurn"), "carDrive", Clip("carDrive"),
            "coinHit", Clip("coinHit"), "boostHit", Clip("boostHit"));

        GameObject cam = Make("Main Camera", null, new Vector3(0f, 3f, -6f));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(new Vector3(15f, 0f, 0f));
        cam.AddComponent<Camera>();
        cam.AddComponent<Rigidbody>();
        cam.AddComponent<CameraMovement>();
        Make("TouchPad").AddComponent<TouchPadDragControl>();
        Make("TouchControl").AddComponent<TouchControl>();
        GameObject destroyer = Make("Destroyer", null, new Vector3(0f, 0f, -12f));
        Box(destroyer, new Vector3(0f, 1f, 0f), new Vector3(10f, 6f, 1f), true);
        destroyer.AddComponent<Rigidbody>();
        destroyer.AddComponent<MoveWithPlayer>();
        destroyer.AddComponent<Destroyer>();

        // a ramp on lane 2, its Boost and collider on a child
        GameObject ramp = Make("Ramp", null, new Vector3(2f, 0f, 100f));
        GameObject rampTop = Make("RampTop", ramp.transform);
        Box(rampTop, new Vector3(0f, 0.25f, 0f), new Vector3(1f, 0.5f, 2f), false);
        rampTop.AddComponent<Boost>();
        Make("Spinner", null, new Vector3(4f, 2f, 20f)).AddComponent<SpinMe>();
        Make("WorldDisk", null, new Vector3(0f, -50f, 200f)).AddComponent<WorldDisk>();

        Add<LevelManager>(Make("LevelManager"), "floorUnit", floorUnit,
            "obstaclesTypes", new[] { barrel, pit, lamp }, "boostItems", boosts,
            "FinishLineMarker", Item("FinishLine", "finishLine", true), "coinWallFlash", Prefab("CoinWallFlash"),
            "levelTimerGauge", Gauge("LevelGauge"), "boostTimer", Gauge("BoostGauge"), "ShieldBoostTimer", Gauge("ShieldGauge"),
            "TurboBoostTimer", Gauge("TurboGauge"), "levelTimerText", Label("Timer"), "currentLevelText", Label("Level"),
            "currentCoinCount", Label("Coins"), "totalDistance", Label("Distance"), "scoreDisplay", Label("Score"),
            "highScoreDisplay", Label("HighScore"), "rewardButton", reward, "pauseButton", pause, "pauseText", Add<Text>(Make("PauseText"), "text", "Pause"),
            "imagePaused", new Sprite { name = "Paused" }, "imageUnPaused", new Sprite { name = "UnPaused" },
            "VideoLoadingWindow", videoWindow, "ReviveWindow", reviveWindow, "resumeText", Label("ResumeText", videoWindow),
            "dayTimeLight", Make("DayLight").AddComponent<Light>(), "nightTimeLight", Make("NightLight").AddComponent<Light>(),
            "dayTimeSky", new Material { name = "DaySky" }, "nightTimeSky", new Material { name = "NightSky" });
    }

    // a pickup or obstacle: a CoinCost root with its collider on a child
    static GameObject Item(string name, params object[] cost)
    {
        GameObject root = Make(name);
        Add<CoinCost>(root, cost);
        Box(Make(name + "Collider", root.transform), new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 1f, 0.8f), true);
        return Prefab(root);
    }

    static Blink Effect(string name)
    {
        GameObject go = Make(name);
        go.AddComponent<Renderer>().sharedMaterial = new Material { name = name };
        return Prefab(go).AddComponent<Blink>();
    }

    static GameObject Prefab(GameObject go) { return Engine.Prefab(go); }

    static GameObject Prefab(string name) { return Engine.Prefab(Make(name)); }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static Image Gauge(string name) { return Make(name).AddComponent<Image>(); }

    static Text Label(string name, GameObject parent = null) { return Make(name, parent ? parent.transform : null).AddComponent<Text>(); }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    // a component with its serialized fields, given as name, value pairs
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            for (System.Type t = typeof(T); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(c, fields[i + 1]); break; }
            }
        }
        return c;
    }
}
