// Stands in for Unity's device side: Screen, Application, PlayerPrefs, Input and Debug, set up
// from the environment (UNITY_SCREEN, UNITY_PLATFORM, UNITY_PERSISTENT_DATA_PATH).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public enum ScreenOrientation
{
    Portrait = 1,
    LandscapeLeft = 3,
    LandscapeRight
}

public enum RuntimePlatform
{
    OSXEditor,
    WindowsEditor,
    LinuxEditor,
    Android,
    WP8Player
}

public enum KeyCode
{
    Escape = 27
}

public enum TouchPhase
{
    Began,
    Moved,
    Ended
}

public struct Touch
{
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public TouchPhase phase { get; set; }
}

/// <summary>Size from UNITY_SCREEN (default 1080x1920); a landscape orientation makes width the longer side.</summary>
public static class Screen
{
    private static readonly int[] size = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1080x1920").Split('x').Select(int.Parse).ToArray();

    public static ScreenOrientation orientation { get; set; } = size[0] > size[1] ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
    private static bool Wide => orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
    public static int width => Wide ? size.Max() : size.Min();
    public static int height => Wide ? size.Min() : size.Max();
}

/// <summary>Platform from UNITY_PLATFORM (default Android); data folder from UNITY_PERSISTENT_DATA_PATH.</summary>
public static class Application
{
    public static RuntimePlatform platform
        => Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android;

    public static bool isEditor => platform is RuntimePlatform.OSXEditor or RuntimePlatform.WindowsEditor or RuntimePlatform.LinuxEditor;
    /// <summary>
    /// This stub returns a fixed string, while Unity returns the product name set in the Player
    /// Settings.
    /// </summary>
    public static string productName => "Fancy";

    public static string persistentDataPath
    {
        get
        {
            string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(p))
                p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName);
            Directory.CreateDirectory(p);
            return p;
        }
    }

    /// <summary>
    /// Here Quit only logs and sets EngineHost.QuitRequested, whereas a built Unity player shuts
    /// the application down.
    /// </summary>
    public static void Quit()
    {
        Debug.Log("[app] Quit");
        EngineHost.QuitRequested = true;
    }
}

public static class PlayerPrefs
{
    private static Dictionary<string, string> prefs;
    private static string FileName => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    private static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();

    public static string GetString(string key, string defaultValue = "") => Prefs.GetValueOrDefault(key, defaultValue);

    /// <summary>
    /// Each SetString rewrites the whole prefs file at once, while Unity keeps changes until
    /// PlayerPrefs.Save or the application quits.
    /// </summary>
    public static void SetString(string key, string value)
    {
        Prefs[key] = value;
        File.WriteAllText(FileName, JsonSerializer.Serialize(Prefs));
    }
}

public static class Input
{
    internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    internal static Touch[] touchList = new Touch[0];

    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static int touchCount => touchList.Length;
    public static Touch GetTouch(int index) => touchList[index];
    public static Touch[] touches => (Touch[])touchList.Clone();
}

/// <summary>A line each on standard output; warnings and errors marked.</summary>
public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message ?? "Null");
    public static void LogWarning(object message) => Console.WriteLine("[Warning] " + (message ?? "Null"));
    public static void LogError(object message) => Console.WriteLine("[Error] " + (message ?? "Null"));
}
