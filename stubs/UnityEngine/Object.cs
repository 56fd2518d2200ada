// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, coroutine yield instructions, the script attributes, SceneManager): plain objects kept in Host's
// registry; the lifecycle, messages, destroys, Instantiate and the frame loop live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  /// <summary>
  /// Imitates the engine's object model with plain objects. Each Object takes an id from a static
  /// counter, and its destroyed flag makes it compare equal to null and convert to false. A
  /// GameObject registers itself in Host.objects and its components in Host.comps. Changes of
  /// activity, enabled state, parent or components are handed to Host.Refresh or Host.RefreshComp.
  /// Transforms keep a parent and a child list, and work out world position, rotation and scale
  /// from their local values through each parent.
  /// </summary>
  public interface IFrameUpdate { void FrameUpdate(); }

  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

  public class Object
  {
    static int nextId;
    [NonSerialized] internal int id = NewId();
    internal static int NewId() => ++nextId;
    [NonSerialized] internal bool destroyed;
    [NonSerialized] string objName;
    public virtual string name { get => objName; set => objName = value; }
    public override string ToString() => $"{name} ({GetType().FullName})";
    public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
    public override int GetHashCode() => id;

    static bool IsNull(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);

    public static void Destroy(Object obj) => Host.DestroyLater(obj, 0f);
    public static void DontDestroyOnLoad(Object obj)
    {
      GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
      if (go != null) go.transform.root.gameObject.keep = true;
    }

    public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
      T copy = (T)Host.Clone(original, true);
      Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
      if (t != null) { t.position = position; t.rotation = rotation; }
      Host.Refresh(copy);
      return copy;
    }

    public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
    public static Object[] FindObjectsOfType(Type type) => Host.FindAll(type).ToArray();
  }

  public sealed class GameObject : Object
  {
    [NonSerialized] internal readonly List<Component> comps = new List<Component>();
    [NonSerialized] internal bool self = true, prefab, keep;
    public int layer;
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
      this.name = name;
      Host.objects.Add(this);
      transform = new Transform();
      Attach(transform);
    }
    internal void Attach(Component c) { c.go = this; comps.Add(c); Host.comps.Add(c); }

    public GameObject gameObject => this;
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
      if (self == value) return;
      self = value;
      Host.Refresh(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
      Component c = (Component)Activator.CreateInstance(type, true);
      Attach(c);
      Host.RefreshComp(c);
      return c;
    }

    public Component GetComponent(Type type) => comps.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public T[] GetComponents<T>() => comps.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
      T[] all = GetComponentsInChildren<T>(includeInactive);
      return all.Length > 0 ? all[0] : default;
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
      List<T> found = new List<T>();
      Collect(this, includeInactive, found);
      return found.ToArray();
    }
    static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
    {
      if (!includeInactive && !go.activeInHierarchy) return;
      found.AddRange(go.GetComponents<T>());
      foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
    }
    /// <summary>
    /// Walks up every parent whatever its active state; Unity's GetComponentInParent by default
    /// returns only components on active objects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
      for (Transform t = transform; t != null; t = t.parent)
      {
        T c = t.gameObject.GetComponent<T>();
        if (c != null) return c;
      }
      return default;
    }

    public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
      Send(methodName, value, true, options);
    void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
    {
      if (!activeInHierarchy) return;
      bool received = false;
      foreach (Component c in comps.ToArray())
        if (!c.destroyed) received |= Host.Send(c, methodName, value, hasArg);
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError($"SendMessage {methodName} has no receiver!");
    }

    public static GameObject Find(string name) =>
      Host.objects.Find(g => g.name == name && !g.destroyed && Host.InScene(g) && g.activeInHierarchy);
  }

  public class Component : Object
  {
    [NonSerialized] internal GameObject go;
    [NonSerialized] internal bool awoken, on, started;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
  }

  public class Behaviour : Component
  {
    [NonSerialized] internal bool isEnabled = true;
    public bool enabled
    {
      get => isEnabled;
      set { if (isEnabled == value) return; isEnabled = value; Host.RefreshComp(this); }
    }
    public bool isActiveAndEnabled => on;
  }

  public class MonoBehaviour : Behaviour
  {
    public bool useGUILayout = true;
    public static void print(object message) => Debug.Log(message);
    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
  }

  public sealed class Transform : Component, IEnumerable
  {
    [NonSerialized] Transform parentT;
    [NonSerialized] readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => parentT; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
      Vector3 pos = position, scale = lossyScale;
      Quaternion rot = rotation;
      parentT?.children.Remove(this);
      parentT = p;
      p?.children.Add(this);
      if (worldPositionStays)
      {
        position = pos;
        rotation = rot;
        Vector3 ps = p != null ? p.lossyScale : Vector3.one;
        localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
      }
      Host.Refresh(gameObject);
    }
    internal void Detach() { parentT?.children.Remove(this); parentT = null; }
    internal void AttachTo(Transform p) { parentT = p; p.children.Add(this); }

    public Transform root => parentT == null ? this : parentT.root;
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Matrix4x4 localToWorldMatrix =>
      parentT == null ? Matrix4x4.TRS(localPosition, localRotation, localScale) : parentT.localToWorldMatrix * Matrix4x4.TRS(localPosition, localRotation, localScale);
    public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
    public Vector3 position
    {
      get => parentT == null ? localPosition : parentT.localToWorldMatrix.MultiplyPoint3x4(localPosition);
      set => localPosition = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint3x4(value);
    }
    public Quaternion rotation
    {
      get => parentT == null ? localRotation : parentT.rotation * localRotation;
      set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
  }

  public class YieldInstruction { }
  public sealed class WaitForSeconds : YieldInstruction
  {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  public sealed class Coroutine : YieldInstruction
  {
    internal IEnumerator routine;
    internal MonoBehaviour owner;
    internal object wait;
    internal float until;
    internal bool done;
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute
  {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    /// <summary>Loads the scene when the current frame ends (Host.LoadScene).</summary>
    public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
  }
}
