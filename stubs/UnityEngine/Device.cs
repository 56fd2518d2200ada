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
    public static float fixedDeltaTime { get; set; } = Host.FrameTime;
    public static float unscaledDeltaTime => Host.FrameTime;
    public static float timeScale { get; set; } = 1f;
    public static float realtimeSinceStartup => time;
    internal static void Advance() { frameCount++; time = (float)(frameCount * (double)Host.FrameTime); }
    internal static void Reset() { frameCount = 0; time = 0f; fixedDeltaTime = Host.FrameTime; timeScale = 1f; }
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch
  {
    public int fingerId;
    public TouchPhase phase;
    public Vector2 position, deltaPosition;
    public float deltaTime;
    public int tapCount;
  }

  public enum KeyCode
  {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323,
  }

  public static class Input
  {
    internal static Touch? next;
    static Touch? touch;
    static Vector3 mouse;
    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static Vector3 acceleration { get; set; }
    public static bool multiTouchEnabled { get; set; } = true;
    public static int touchCount => touch.HasValue ? 1 : 0;
    public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
    public static Touch GetTouch(int index) => touches[index];
    public static Vector3 mousePosition => mouse;
    public static bool GetMouseButton(int button) =>
      button == 0 && touch.HasValue && touch.Value.phase != TouchPhase.Ended && touch.Value.phase != TouchPhase.Canceled;
    public static bool GetMouseButtonDown(int button) => button == 0 && touch.HasValue && touch.Value.phase == TouchPhase.Began;
    public static bool GetMouseButtonUp(int button) => button == 0 && touch.HasValue && touch.Value.phase == TouchPhase.Ended;
    public static bool GetKey(KeyCode key) => keys.Contains(key);
    /// <summary>Host: holds a key down or releases it.</summary>
    public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
    internal static void Apply()
    {
      touch = next;
      next = null;
      if (touch.HasValue) mouse = touch.Value.position;
    }
    internal static void Reset() { next = touch = null; mouse = Vector3.zero; keys.Clear(); acceleration = Vector3.zero; multiTouchEnabled = true; }
  }

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
  public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

  public static class Application
  {
    public static bool isEditor => false;
    public static bool isMobilePlatform => true;
    public static string version => "1.0";
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int targetFrameRate { get; set; } = 30;
    public static string persistentDataPath => PlayerPrefs.Folder;
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    public static void Quit() => Host.Quit();
  }

  public static class Screen
  {
    public static int width { get; set; } = 1024;
    public static int height { get; set; } = 768;
    public static float dpi { get; set; } = 160f;
  }

  public static class SystemInfo
  {
    public static int systemMemorySize { get; set; } = 1024;
    public static string deviceModel { get; set; } = "Stand-in device";
    public static string operatingSystem => "Android OS";
  }

  public static class QualitySettings
  {
    internal static int level = 2;
    public static string[] names => new[] { "low", "medium", "high" };
    public static int GetQualityLevel() => level;
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
    {
      level = index;
      Console.WriteLine($"QualitySettings.SetQualityLevel({index}) {names[index]}");
    }
  }

  public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

  public static class Handheld
  {
    public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Console.WriteLine("Handheld: activity indicator style " + style);
    public static void StartActivityIndicator() => Console.WriteLine("Handheld: activity indicator started");
    public static void StopActivityIndicator() => Console.WriteLine("Handheld: activity indicator stopped");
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
    static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }

    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "float") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
    public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
    public static void SetString(string key, string value) => Set(key, "string", value);
    public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
    public static void DeleteAll() { Prefs.Clear(); Save(); }
    public static void Save()
    {
      Directory.CreateDirectory(Folder);
      File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Prefs, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
    }
  }

  public class TextAsset : Object
  {
    public byte[] bytes { get; }
    public string text => new StreamReader(new MemoryStream(bytes)).ReadToEnd();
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
        bool png = ext == ".png" && data.Length >= 24;
        asset = new Texture2D(png ? data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19] : 2,
                              png ? data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23] : 2);
      }
      else asset = new TextAsset(data);
      asset.name = Path.GetFileName(path);
      return asset;
    }
    public static T Load<T>(string path) where T : Object => Load(path) as T;
    public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
    public static void Log(object message, Object context) => Console.WriteLine(message);
    public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogWarning(object message, Object context) => LogWarning(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void LogError(object message, Object context) => LogError(message);
    public static void LogException(Exception e)
    {
      Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message}");
      string[] lines = Array.FindAll((e.StackTrace ?? "").Split('\n'), l => !l.Contains(" System.Reflection."));
      for (int i = 0; i < lines.Length && i < 4; i++) Console.WriteLine(lines[i].TrimEnd());
    }
    public static void LogException(Exception e, Object context) => LogException(e);
  }
}
