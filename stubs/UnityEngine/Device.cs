// Stand-in for the engine's device and player services (Time, Input and Touch, Application, Screen, SystemInfo,
// QualitySettings, Handheld, PlayerPrefs, Resources and TextAsset, Debug): fixed 1/30 s frames, touches the host
// injects, device settings the host can set, PlayerPrefs in a file under ZOO_DATA, Resources from the output folder,
// the log on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
  public static class Time
  {
    public static int frameCount { get; private set; }
    public static float time { get; private set; }
    public static float deltaTime => Host.FrameTime;
    /// <summary>
    /// Starts at the frame time rather than Unity's default of 0.02 s.
    /// </summary>
    public static float fixedDeltaTime { get; set; } = Host.FrameTime;
    internal static void Advance() { frameCount++; time = (float)(frameCount * (double)Host.FrameTime); }
    internal static void Reset() { frameCount = 0; time = 0f; fixedDeltaTime = Host.FrameTime; }
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch
  {
    public int fingerId;
    public TouchPhase phase;
    public Vector2 position;
  }

  public enum KeyCode { Space = 32 }

  public static class Input
  {
    internal static Touch? next;
    static Touch? touch;
    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static Vector3 acceleration { get; set; }
    /// <summary>
    /// At most one touch exists in a frame, unlike Unity, which reports every finger on the screen.
    /// </summary>
    public static int touchCount => touch.HasValue ? 1 : 0;
    public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKey(KeyCode key) => keys.Contains(key);
    /// <summary>Host: holds a key down or releases it.</summary>
    public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
    internal static void Apply()
    {
      touch = next;
      next = null;
    }
    internal static void Reset() { next = touch = null; keys.Clear(); acceleration = Vector3.zero; }
  }

  public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

  public static class Application
  {
    public static bool isEditor => false;
    /// <summary>
    /// A fixed string, unlike Unity, which gives the version set for the built app.
    /// </summary>
    public static string version => "1.0";
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
  }

  public static class Screen
  {
    public static int width { get; set; } = 1024;
    public static int height { get; set; } = 768;
  }

  public static class SystemInfo
  {
    public static int systemMemorySize { get; set; } = 1024;
  }

  public static class QualitySettings
  {
    internal static int level = 2;
    public static string[] names => new[] { "low", "medium", "high" };
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
    {
      level = index;
      Console.WriteLine($"QualitySettings.SetQualityLevel({index}) {names[index]}");
    }
  }

  public enum AndroidActivityIndicatorStyle { Small = 2 }

  public static class Handheld
  {
    public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Console.WriteLine("Handheld: activity indicator style " + style);
    public static void StartActivityIndicator() => Console.WriteLine("Handheld: activity indicator started");
  }

  /// <summary>Keeps its keys in `playerprefs.txt` (one JSON object: key -> [type, value]) in ZOO_DATA or the current folder.</summary>
  public static class PlayerPrefs
  {
    static Dictionary<string, string[]> prefs;
    internal static string Folder => Environment.GetEnvironmentVariable("ZOO_DATA") is string d && d != "" ? d : Directory.GetCurrentDirectory();
    static string FilePath => Path.Combine(Folder, "playerprefs.txt");
    static Dictionary<string, string[]> Prefs => prefs ??= File.Exists(FilePath)
      ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
      : new Dictionary<string, string[]>();
    internal static void Reload() => prefs = null;

    static string Get(string key, string type) => Prefs.TryGetValue(key, out string[] e) && e[0] == type ? e[1] : null;
    /// <summary>
    /// Rewrites the whole file on each set, unlike Unity, which keeps changes in memory until Save
    /// or quit.
    /// </summary>
    static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }

    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
    public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
    public static void SetString(string key, string value) => Set(key, "string", value);
    public static void Save()
    {
      Directory.CreateDirectory(Folder);
      File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Prefs, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
    }
  }

  public class TextAsset : Object
  {
    public byte[] bytes { get; }
    public TextAsset(byte[] bytes) { this.bytes = bytes; }
  }

  public static class Resources
  {
    /// <summary>`Resources/<path>` beside the program, with any extension: images as a Texture2D, other files as a TextAsset.</summary>
    public static Object Load(string path)
    {
      string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full);
      string file = File.Exists(full) ? full : Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir, Path.GetFileName(full) + ".*"),
        f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) : null;
      if (file == null) return null;
      byte[] data = File.ReadAllBytes(file);
      string ext = Path.GetExtension(file).ToLowerInvariant();
      Object asset;
      if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
      {
        // JPEG files and PNG files under 24 bytes give a 2 by 2 texture whatever their real size,
        // and no pixels are loaded, unlike Unity, which imports the image.
        bool png = ext == ".png" && data.Length >= 24;
        asset = new Texture2D(png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 2,
                              png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 2);
      }
      else asset = new TextAsset(data);
      asset.name = Path.GetFileName(path);
      return asset;
    }
    public static T Load<T>(string path) where T : Object => Load(path) as T;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void LogException(Exception e)
    {
      Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message}");
      string[] lines = Array.FindAll((e.StackTrace ?? "").Split('\n'), l => !l.Contains(" System.Reflection."));
      // Prints at most four stack lines, leaving out reflection frames, unlike Unity, which logs
      // the whole trace.
      for (int i = 0; i < lines.Length && i < 4; i++) Console.WriteLine(lines[i].TrimEnd());
    }
  }
}
