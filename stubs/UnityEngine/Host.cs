// Stand-in for the engine's player loop and scene management: the registry of objects and components, the
// lifecycle (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, OnDisable, OnDestroy),
// messages found by name through reflection, Instantiate's copy of a hierarchy, scenes the host registers, and the
// host's own API (frames, injected touches, the screen dump) that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
  public static class Host
  {
    public const float FrameTime = 1f / 30f;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Component> comps = new List<Component>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
    internal static int pendingScene = -1;
    static bool loading;

    // ---- scenes and frames ----

    public static void RegisterScene(int index, Action build) => scenes[index] = build;

    public static void LoadScene(int index)
    {
      foreach (GameObject go in objects.ToArray())
        if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go, true);
      loading = true;
      try { scenes[index](); }
      finally { loading = false; }
      foreach (Component c in comps.ToArray()) RefreshComp(c);
    }

    public static void Step()
    {
      Time.Advance();
      Input.Apply();
      Component[] all = comps.ToArray();
      foreach (Component c in all)
        if (c is MonoBehaviour && c.on && !c.started && !c.destroyed) { c.started = true; Send(c, "Start"); }
      // Each of FixedUpdate and Update is sent exactly once per Step here, whereas Unity runs
      // FixedUpdate on its own fixed timestep, which can be zero, one or several times per
      // rendered frame.
      foreach (string msg in new[] { "FixedUpdate", "Update" })
        foreach (Component c in all)
          if (c.on && c.started && !c.destroyed) Send(c, msg);
      foreach (Coroutine co in coroutines.ToArray())
        if (!co.done && Ready(co)) Advance(co);
      coroutines.RemoveAll(co => co.done);
      foreach (Component c in all)
        if (c.on && c.started && !c.destroyed) Send(c, "LateUpdate");
      foreach (Component c in comps.ToArray())
        if (c is IFrameUpdate f && c.on)
          try { f.FrameUpdate(); } catch (Exception e) { Debug.LogException(e); }
      foreach (EventType pass in new[] { EventType.Layout, EventType.Repaint })    // OnGUI runs once per event
      {
        Event.current.type = pass;
        GUI.BeginFrame();
        foreach (Component c in comps.ToArray())
          if (c.on && !c.destroyed) { GUI.depth = 0; Send(c, "OnGUI"); }    // each script draws at its own depth
      }
      foreach (var d in destroys.ToArray())
        if (d.at <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.obj, true); }
      if (pendingScene >= 0) { int n = pendingScene; pendingScene = -1; LoadScene(n); }
    }

    public static void Run(float seconds)
    {
      for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
    }

    // ---- injected touches (finger 0, screen pixels, y up) ----

    static void StepTouch(TouchPhase phase, Vector2 p)
    {
      Input.next = new Touch { fingerId = 0, phase = phase, position = p };
      Step();
    }

    public static void Tap(float x, float y)
    {
      StepTouch(TouchPhase.Began, new Vector2(x, y));
      StepTouch(TouchPhase.Ended, new Vector2(x, y));
      Step();
    }

    public static void Drag(float x1, float y1, float x2, float y2, float seconds) => Drag(seconds, new Vector2(x1, y1), new Vector2(x2, y2));

    /// <summary>A finger moved along the points in straight legs, in seconds overall.</summary>
    public static void Drag(float seconds, params Vector2[] path)
    {
      int n = Math.Max(2, (int)Math.Round(seconds / FrameTime / (path.Length - 1)));
      StepTouch(TouchPhase.Began, path[0]);
      for (int k = 1; k < path.Length; k++)
        for (int i = 1; i <= n; i++) StepTouch(TouchPhase.Moved, Vector2.Lerp(path[k - 1], path[k], i / (float)n));
      StepTouch(TouchPhase.Ended, path[path.Length - 1]);
      Step();
    }

    public static void Pause(bool paused) => SendAll("OnApplicationPause", paused, true);
    static void SendAll(string msg, object arg, bool hasArg)
    {
      foreach (Component c in comps.ToArray())
        if (c.on) Send(c, msg, arg, hasArg);
    }

    public static void Reset()
    {
      foreach (GameObject go in objects.ToArray()) DestroyNow(go, false);
      objects.Clear();
      comps.Clear();
      coroutines.Clear();
      destroys.Clear();
      scenes.Clear();
      pendingScene = -1;
      loading = false;
      Time.Reset();
      Input.Reset();
      GUI.BeginFrame();
      PlayerPrefs.Reload();
      Random.InitState(1);
      Screen.width = 1024;
      Screen.height = 768;
      SystemInfo.systemMemorySize = 1024;
      Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
      QualitySettings.level = 2;
    }

    public static GameObject CreatePrefab(string name) => new GameObject(name) { prefab = true };

    public static string Dump()
    {
      StringBuilder sb = new StringBuilder();
      GUI.DumpLastFrame(sb);
      Physics.DumpColliders(sb);
      return sb.ToString();
    }

    // ---- lifecycle ----

    internal static bool InScene(GameObject go) => !go.destroyed && !go.transform.root.gameObject.prefab;

    internal static void Refresh(Object o)
    {
      GameObject go = o as GameObject ?? (o as Component)?.gameObject;
      if (go == null || loading) return;
      foreach (Component c in go.comps.ToArray()) RefreshComp(c);
      foreach (Transform child in go.transform) Refresh(child.gameObject);
    }

    /// <summary>Awake on first activation, then OnEnable/OnDisable as the component turns on or off.</summary>
    internal static void RefreshComp(Component c)
    {
      if (loading || c.destroyed) return;
      bool active = InScene(c.go) && c.go.activeInHierarchy;
      if (active && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
      if (c.destroyed) return;
      bool on = active && c.awoken && (!(c is Behaviour b) || b.isEnabled);
      if (on == c.on) return;
      c.on = on;
      Send(c, on ? "OnEnable" : "OnDisable");
      if (!on && !c.go.activeInHierarchy) StopCoroutines(c);
    }

    static void StopCoroutines(Component c) => coroutines.ForEach(co => { if (co.owner == c) co.done = true; });

    internal static List<Object> FindAll(Type type)
    {
      List<Object> found = new List<Object>();
      if (type.IsAssignableFrom(typeof(GameObject)))
        found.AddRange(objects.FindAll(g => InScene(g) && g.activeInHierarchy));
      found.AddRange(comps.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed && InScene(c.go) && c.go.activeInHierarchy));
      return found;
    }

    // ---- destroys ----

    internal static void DestroyLater(Object obj, float delay)
    {
      if (obj != null) destroys.Add((obj, Time.time + delay));
    }

    internal static void DestroyNow(Object obj, bool messages)
    {
      // A Transform is left alone without any message here, whereas Unity refuses to destroy a
      // Transform component and logs an error.
      if ((object)obj == null || obj.destroyed) return;
      if (obj is GameObject go)
      {
        List<GameObject> tree = new List<GameObject>();
        Collect(go, tree);
        foreach (GameObject g in tree)
          foreach (Component c in g.comps.ToArray()) Disable(c, messages);
        foreach (GameObject g in tree)
          foreach (Component c in g.comps.ToArray())
            if (messages && c.awoken && !c.destroyed) Send(c, "OnDestroy");
        foreach (GameObject g in tree)
        {
          foreach (Component c in g.comps) { c.destroyed = true; comps.Remove(c); }
          g.destroyed = true;
          objects.Remove(g);
        }
        go.transform.Detach();
      }
      else if (obj is Component c && !(c is Transform))
      {
        Disable(c, messages);
        if (messages && c.awoken) Send(c, "OnDestroy");
        c.destroyed = true;
        comps.Remove(c);
        c.go.comps.Remove(c);
      }
      else if (!(obj is Transform)) obj.destroyed = true;
    }

    static void Collect(GameObject go, List<GameObject> tree)
    {
      tree.Add(go);
      foreach (Transform child in go.transform) Collect(child.gameObject, tree);
    }

    static void Disable(Component c, bool messages)
    {
      if (c.on && !c.destroyed)
      {
        c.on = false;
        if (messages) Send(c, "OnDisable");
      }
      StopCoroutines(c);
    }

    // ---- messages ----

    /// <summary>Calls the MonoBehaviour's method by name (private and inherited too); with an argument the overload
    /// whose parameter accepts it, else one without parameters. Returns whether a receiver was found.</summary>
    internal static bool Send(Component c, string name, object arg = null, bool hasArg = false)
    {
      if (!(c is MonoBehaviour mb)) return false;
      MethodInfo pick = null;
      foreach (MethodInfo m in Methods(c.GetType(), name))
      {
        ParameterInfo[] ps = m.GetParameters();
        if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
        { pick = m; break; }
        if (ps.Length == 0 && pick == null) pick = m;
      }
      if (pick == null) return false;
      try
      {
        object result = pick.Invoke(c, pick.GetParameters().Length == 1 ? new[] { arg } : null);
        if (result is IEnumerator routine) mb.StartCoroutine(routine);
      }
      catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
      return true;
    }

    static MethodInfo[] Methods(Type type, string name)
    {
      if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
      List<MethodInfo> list = new List<MethodInfo>();
      for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters
              && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
            list.Add(m);
      return methods[(type, name)] = list.ToArray();
    }

    // ---- coroutines ----

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      Coroutine co = new Coroutine { owner = owner, routine = routine };
      coroutines.Add(co);
      Advance(co);
      return co;
    }

    static bool Ready(Coroutine co) => co.wait switch
    {
      WaitForSeconds _ => Time.time >= co.until - 1e-4f,
      Coroutine inner => inner.done,
      _ => true,
    };

    static void Advance(Coroutine co)
    {
      try
      {
        if (co.owner.destroyed || !co.routine.MoveNext()) { Finish(co); return; }
      }
      catch (Exception e) { Debug.LogException(e); Finish(co); return; }
      co.wait = co.routine.Current;
      if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
      else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
    }

    /// <summary>A coroutine waiting for the finished one resumes in the same frame.</summary>
    static void Finish(Coroutine co)
    {
      co.done = true;
      foreach (Coroutine waiting in coroutines.ToArray())
        if (waiting.wait == co && !waiting.done) Advance(waiting);
    }

    // ---- Instantiate ----

    /// <summary>Copies a GameObject's hierarchy (or the one a component sits on) with new component instances and
    /// their serialized fields; references into the copied hierarchy point at the copies. Other objects: a shallow copy.</summary>
    internal static Object Clone(Object original, bool deferLifecycle = false)
    {
      GameObject source = original as GameObject ?? (original as Component)?.gameObject;
      if (source == null)
      {
        Object o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
        o.id = Object.NewId();
        o.name = original.name + "(Clone)";
        return o;
      }
      Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      GameObject root = CopyTree(source, null, map);
      root.name = source.name + "(Clone)";
      foreach (var pair in map)
        if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
      if (!deferLifecycle) Refresh(root);
      return map[original];
    }

    static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
    {
      GameObject go = new GameObject(src.name) { layer = src.layer, self = src.self };
      Transform st = src.transform, t = go.transform;
      map[src] = go;
      map[st] = t;
      t.localPosition = st.localPosition;
      t.localRotation = st.localRotation;
      t.localScale = st.localScale;
      if (parent != null) t.AttachTo(parent);
      foreach (Component c in src.comps)
        if (!(c is Transform) && !c.destroyed)
        {
          Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
          if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
          go.Attach(copy);
          map[c] = copy;
        }
      foreach (Transform child in st) CopyTree(child.gameObject, t, map);
      return go;
    }

    static bool IsEngine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
    {
      for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
           && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(IsEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
          object v = CopyValue(f.GetValue(src), map, depth, out bool ok);
          if (ok) f.SetValue(dst, v);
        }
    }

    /// <summary>The engine's serialization rules: objects by reference (remapped), arrays and lists element-wise,
    /// [Serializable] classes deeply; other classes (dictionaries, delegates...) are not serialized.</summary>
    static object CopyValue(object v, Dictionary<Object, Object> map, int depth, out bool ok)
    {
      ok = true;
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
      Type t = v.GetType();
      if (t.IsValueType || v is string) return v;
      if (v is Array a && a.Rank == 1)
      {
        Array n = Array.CreateInstance(t.GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1, out _), i);
        return n;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
      {
        IList n = (IList)Activator.CreateInstance(t);
        foreach (object x in (IList)v) n.Add(CopyValue(x, map, depth + 1, out _));
        return n;
      }
      bool plain = t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
      if (plain && depth < 10 && (IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false)))
      {
        object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
          n = Activator.CreateInstance(t, true);
        CopyFields(v, n, map, depth + 1);
        return n;
      }
      ok = false;
      return null;
    }
  }
}
