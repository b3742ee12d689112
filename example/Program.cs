// The start: does the engine's part. It builds the scenes (Scenes.cs), runs the game as on a
// phone, and takes the player's input, one command a line on standard input:
//   click Type.Method [value]   a UI button or slider: that public method on the live component
//   begin|drag|end|tap x y      pointer events at screen point (x, y) to the TouchPadDragControl
//   touch x y began|moved|ended the first touch on Input for the next frame
//   key Escape                  a key pressed
//   axis Horizontal v           the axis held at v
//   run seconds                 runs frames
//   show                        the scene, time scale, car and every Text on screen
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    // As on a phone, from the Start scene.
    public static void Start()
    {
        Application.isMobilePlatform = true;
        Scenes.Register();
        SceneManager.LoadScene("Start");
        Engine.Run(0f);
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Carries out one command line and returns what it prints.
    public static string Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    return "";
                case "click":
                    return Click(w[1], w.Length > 2 ? w[2] : null);
                case "begin":
                case "drag":
                case "end":
                case "tap":
                    return Pointer(w[0], new PointerEventData { position = new Vector2(Number(w[1]), Number(w[2])) });
                case "touch":
                    Input.SetTouch(new Vector2(Number(w[1]), Number(w[2])), Enum.Parse<TouchPhase>(w[3], true));
                    return "";
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    return "";
                case "axis":
                    Input.SetAxis(w[1], Number(w[2]));
                    return "";
                case "run":
                    Engine.Run(Number(w[1]));
                    return "";
                case "show":
                    return Show();
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidCastException)
        {
            return "bad command: " + line + "\n";
        }
        catch (TargetInvocationException e)
        {
            return "ERROR: " + e.InnerException + "\n";
        }
        return "unknown command: " + line + "\n";
    }

    static string Click(string target, string value)
    {
        string[] tm = target.Split('.');
        Type type = typeof(LevelManager).Assembly.GetType(tm[0]);
        Object live = type == null ? null : Object.FindObjectOfType(type);
        MethodInfo method = live ? type.GetMethod(tm.Last(), BindingFlags.Instance | BindingFlags.Public) : null;
        if (method == null) { return "no live " + target + "\n"; }
        ParameterInfo[] ps = method.GetParameters();
        object[] args = ps.Select(p => p.ParameterType == typeof(bool) ? bool.Parse(value) : Convert.ChangeType(Number(value), p.ParameterType)).ToArray();
        method.Invoke(live, args);
        return "";
    }

    static string Pointer(string kind, PointerEventData data)
    {
        TouchPadDragControl pad = Object.FindObjectOfType<TouchPadDragControl>();
        if (!pad) { return "no live TouchPadDragControl\n"; }
        if (kind == "begin") { pad.OnBeginDrag(data); }
        else if (kind == "drag") { pad.OnDrag(data); }
        else if (kind == "end") { pad.OnEndDrag(data); }
        else { pad.OnPointerClick(data); }
        return "";
    }

    static string Show()
    {
        PlayerMovement car = Object.FindObjectOfType<PlayerMovement>();
        string s = "scene " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture)
            + (car ? ", car " + car.transform.position : "") + "\n";
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            s += "  " + t.gameObject.name + ": " + t.text.Replace("\n", "\\n").Replace("\r", "\\r") + "\n";
        }
        return s;
    }
}
