// Each test plays a new app run through example/'s own start, scenes and commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    // the scripts' and the stand-ins' static state as the app launches, taken before any test plays
    static readonly Dictionary<FieldInfo, object> atLaunch = new[] { typeof(GameManager), typeof(GameAds), typeof(Engine), typeof(Physics), typeof(Input), typeof(Time), typeof(Application), typeof(SceneManager), typeof(RewardBasedVideoAd) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
    static readonly MethodInfo copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    protected readonly StringWriter console = new StringWriter();

    // each test is a new app run
    protected Play()
    {
        foreach (KeyValuePair<FieldInfo, object> f in atLaunch)
        {
            f.Key.SetValue(null, f.Value == null || f.Value is string || f.Value.GetType().IsValueType ? f.Value : copy.Invoke(f.Value, null));
        }
        PlayerPrefs.path = Path.GetTempFileName();
        Console.SetOut(console);
        Program.Start();
    }

    // example/ commands; each must be taken
    protected static void Do(params string[] lines)
    {
        foreach (string line in lines) { Assert.Equal("", Program.Command(line)); }
    }

    protected static void Level1(float seconds = 0.1f) { Do("click StartMenu.StartGame", "run " + seconds); }

    protected static T Live<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    protected static string Scene() { return SceneManager.GetActiveScene().name; }

    protected static string Text(string name) { return Object.FindObjectsOfType<Text>().First(t => t.gameObject.name == name).text; }

    protected static Image Image(string name) { return Object.FindObjectsOfType<Image>().First(t => t.gameObject.name == name); }

    protected static bool Shown(string name) { return Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name); }

    protected static Transform Car() { return Live<PlayerMovement>().transform; }

    protected static int Coins() { return Live<LevelManager>().QueryCoins(); }

    // a serialized field, as the scene holds it, or a script's own state
    protected static T Field<T>(object o, string name)
    {
        for (Type t = o.GetType(); ; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { return (T)f.GetValue(o); }
        }
    }

    // clears the road of obstacles and pickups, then puts a copy of the prefab dz ahead of the car
    protected static GameObject Ahead(GameObject prefab, float dz = 2f)
    {
        foreach (CoinCost c in Object.FindObjectsOfType<CoinCost>()) { Object.Destroy(c.gameObject); }
        Do("run 0.02");
        return Object.Instantiate(prefab, Car().position + new Vector3(0f, 0f, dz), Quaternion.identity);
    }

    // an ad as the plug-in leaves it when its load fails or has not come in yet
    protected static void Unload(object ad) { ad.GetType().GetField("loaded", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ad, false); }

    protected static GameObject Obstacle(int type) { return Field<GameObject[]>(Live<LevelManager>(), "obstaclesTypes")[type]; }

    protected static GameObject Pickup(int index) { return Field<GameObject[]>(Live<LevelManager>(), "boostItems")[index]; }
}
