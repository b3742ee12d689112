// Stand-in for the Unity engine's platform members: time, input that the host sets, the camera,
// the application, logging, PlayerPrefs kept in a plain file, and the audio, light and material
// state that the scripts set. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float time;
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // What the host sets here is seen by the scripts in the next frame.
    public static class Input
    {
        static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
        static List<KeyCode> keys = new List<KeyCode>(), nextKeys = new List<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

        public static void SetTouch(Vector2 position, TouchPhase phase) { nextTouches.Add(new Touch { position = position, phase = phase }); }

        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        // held until set again
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void BeginFrame()
        {
            touches = nextTouches;
            keys = nextKeys;
            nextTouches = new List<Touch>();
            nextKeys = new List<KeyCode>();
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // the active camera tagged MainCamera
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }

        // A perspective camera: z is the distance along its forward; a negative z lands behind it,
        // mirrored.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = p.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * p.x / Screen.width - 1f) * halfWidth, (2f * p.y / Screen.height - 1f) * halfHeight, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class Application
    {
        public static bool isMobilePlatform;
        public static bool hasQuit;

        public static bool isEditor { get { return false; } }

        public static void Quit()
        {
            hasQuit = true;
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    // Kept in a plain file, a line a key, so values last from one run to the next. The file is
    // named by the PLAYERPREFS environment setting, else playerprefs.txt in the working folder.
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(path)) { return new Dictionary<string, string>(); }
            return File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }

        static void Write(string key, string value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "\t" + p.Value));
        }

        static string Value(string key, string type)
        {
            string v;
            return Read().TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
        }

        public static float GetFloat(string key) { string v = Value(key, "f:"); return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture); }

        public static void SetFloat(string key, float value) { Write(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }

        public static int GetInt(string key) { string v = Value(key, "i:"); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }

        public static void SetInt(string key, int value) { Write(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        // a sound effect over the clip: there is no sound device, so it leaves nothing behind
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Light : Behaviour
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(Material source = null)
        {
            if (source == null) { return; }
            name = source.name;
            color = source.color;
        }

        public bool HasProperty(string propertyName) { return propertyName == "_Color"; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        internal bool own;

        // the renderer's own copy, made at the first read
        public Material material
        {
            get
            {
                if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; }
                return sharedMaterial;
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active, pending;

        // the host's builder for a scene name
        public static void AddScene(string sceneName, Action build) { builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        // done at the end of the frame
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) { return; }
            active = pending;
            pending = null;
            Engine.Load(builders[active]);
        }
    }
}
