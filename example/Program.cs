using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for one small zoo. Registers the scenes, loads the loader (scene 0) and
/// reads the device's input from standard input, one command a line, until it ends:
/// wait S | tap X Y | drag X1 Y1 X2 Y2 [X3 Y3 ...] S | screen | accel X Y Z | online on|off
/// (screen pixels, y up). At the end the app goes to the background (OnApplicationPause(true)).
/// Device settings: ZOO_MEMORY_MB, ZOO_SCREEN (WxH), ZOO_SEED, ZOO_DATA (PlayerPrefs and files), LANG, ZOO_DEBUG_URL.
/// </summary>
public static class Program
{
  public static void Main()
  {
    string memory = Environment.GetEnvironmentVariable("ZOO_MEMORY_MB");
    if (!string.IsNullOrEmpty(memory)) { SystemInfo.systemMemorySize = int.Parse(memory); }
    string screen = Environment.GetEnvironmentVariable("ZOO_SCREEN");
    if (!string.IsNullOrEmpty(screen))
    {
      string[] size = screen.Split('x');
      Screen.width = int.Parse(size[0]);
      Screen.height = int.Parse(size[1]);
    }
    string seed = Environment.GetEnvironmentVariable("ZOO_SEED");
    if (!string.IsNullOrEmpty(seed)) { UnityEngine.Random.InitState(int.Parse(seed)); }

    ZooScene.Register();
    Host.LoadScene(0);
    string line;
    while ((line = Console.ReadLine()) != null)
    {
      Command(line.Trim());
    }
    Host.Pause(true);
  }

  static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

  public static void Command(string line)
  {
    string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0 || a[0].StartsWith("#")) { return; }
    Console.WriteLine("> " + line);
    switch (a[0])
    {
      case "wait": Host.Run(F(a[1])); break;
      case "tap": Host.Tap(F(a[1]), F(a[2])); break;
      case "drag":
        Vector2[] path = new Vector2[(a.Length - 2) / 2];
        for (int i = 0; i < path.Length; i++) { path[i] = new Vector2(F(a[1 + 2 * i]), F(a[2 + 2 * i])); }
        Host.Drag(F(a[a.Length - 1]), path);
        break;
      case "screen": Console.Write(Host.Dump()); break;
      case "accel": Input.acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); Host.Step(); break;
      case "online":
        Application.internetReachability = a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Host.Step();
        break;
      default: Console.WriteLine("unknown command: " + line); break;
    }
  }
}
