using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh process for each run of the start (statics, engine, data folder) and its log.</summary>
public static class Zoo
{
  static StringWriter log;
  static List<(FieldInfo, object)> initial;

  /// <summary>A new device: empty data folder, fresh statics, the scenes registered; nothing loaded yet.</summary>
  public static void NewDevice(bool tutorial = false)
  {
    string dir = Path.Combine(Path.GetTempPath(), "zoo-tests", Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dir);
    Environment.SetEnvironmentVariable("ZOO_DATA", dir);
    Restart(tutorial, false);
  }

  /// <summary>The app started again on the same device: statics as in a new process, the saved data kept.</summary>
  public static void Restart(bool tutorial = false, bool load = true)
  {
    Host.Reset();
    if (initial == null)
    {
      initial = new List<(FieldInfo, object)>();
      foreach (Assembly a in new[] { typeof(Game).Assembly, typeof(Store.IngameStore).Assembly })
        foreach (Type t in a.GetTypes())
        {
          if (t.ContainsGenericParameters || t.Namespace == "UnityEngine") continue;
          RuntimeHelpers.RunClassConstructor(t.TypeHandle);
          foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            if (!f.IsInitOnly && !f.IsLiteral) initial.Add((f, f.GetValue(null)));
        }
    }
    foreach ((FieldInfo f, object v) in initial)
      f.SetValue(null, v is Array arr ? arr.Clone() : v is ICollection c ? Activator.CreateInstance(v.GetType(), c) : v);
    log = new StringWriter();
    Console.SetOut(log);
    ZooScene.withTutorial = tutorial;
    ZooScene.Register();
    if (load) Start();
  }

  /// <summary>Loads the zoo (scene 1) and runs until the game has started.</summary>
  public static void Start()
  {
    Host.LoadScene(1);
    Host.Run(0.5f);
  }

  /// <summary>What was logged since the last call.</summary>
  public static string Log()
  {
    string s = log.ToString();
    log.GetStringBuilder().Clear();
    return s;
  }

  /// <summary>The screen point (y up) of a world position, as a touch gives it.</summary>
  public static Vector2 Screen(Vector3 world)
  {
    Vector3 p = Camera.main.WorldToScreenPoint(world);
    return new Vector2(p.x, p.y);
  }

  public static void Tap(Vector3 world) { Vector2 p = Screen(world); Host.Tap(p.x, p.y); }

  /// <summary>Taps a GUI point given in GUI pixels (y down).</summary>
  public static void TapGui(float x, float y) { Host.Tap(x, UnityEngine.Screen.height - y); }
}
