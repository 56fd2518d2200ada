// Stand-in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJNIHelper,
// jvalue): answers exactly the Java calls the scripts make, on this machine. UnityPlayer.currentActivity.getFilesDir()
// is <ZOO_DATA or the working directory>/files; java.util.Locale.getDefault() comes from LANG; java.util.HashMap and
// java.lang.String hold their values; com.flurry.android.FlurryAgent stands in for the analytics service by printing
// one line per call ("Flurry: <method> <name> {k=v, ...}"). Any other class or method throws AndroidJavaException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public class AndroidJavaException : Exception
  {
    public AndroidJavaException(string message) : base(message) { }
  }

  /// <summary>
  /// Holds only the object field l, unlike Unity's jvalue, which also has a field for each
  /// primitive type, so bool, int and float arguments reach CreateJNIArgArray's output as empty
  /// values.
  /// </summary>
  public struct jvalue
  {
    public IntPtr l;
  }

  public class AndroidJavaObject : IDisposable
  {
    static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
    static long nextHandle;

    internal readonly string className;
    internal object value; // String: string; HashMap: ordered key/value list; File: path; Locale: its name
    readonly bool isClass;
    IntPtr handle;

    public AndroidJavaObject(string className, params object[] args) : this(className, New(className, args), false) { }

    internal AndroidJavaObject(string className, object value, bool isClass)
    {
      this.className = className;
      this.value = value;
      this.isClass = isClass;
    }

    static object New(string className, object[] args)
    {
      switch (className)
      {
        case "java.util.HashMap": return new List<KeyValuePair<string, string>>();
        case "java.lang.String": return args.Length > 0 ? args[0]?.ToString() ?? "" : "";
        default: throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
      }
    }

    internal static IntPtr Register(object o)
    {
      IntPtr h = new IntPtr(++nextHandle);
      handles[h] = o;
      return h;
    }

    internal static object Lookup(IntPtr h) => handles.TryGetValue(h, out object o) ? o : null;

    public IntPtr GetRawObject() => handle != IntPtr.Zero ? handle : handle = Register(this);
    /// <summary>
    /// Registers a new handle holding the class name on every call and never removes it, unlike
    /// Unity, which returns the object's one class reference.
    /// </summary>
    public IntPtr GetRawClass() => Register(className);

    public void Dispose()
    {
      if (handle != IntPtr.Zero) handles.Remove(handle);
      handle = IntPtr.Zero;
    }

    public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args, false);
    public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
    public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(methodName, args, true);
    public T GetStatic<T>(string fieldName) => (T)Field(fieldName, true);

    object Field(string fieldName, bool isStatic)
    {
      if (isStatic && className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
        return new AndroidJavaObject("android.app.Activity", null, false);
      throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
    }

    internal object Invoke(string method, object[] args, bool isStatic)
    {
      switch (className + (isStatic ? "." : "#") + method)
      {
        case "android.app.Activity#getFilesDir":
          string dir = Environment.GetEnvironmentVariable("ZOO_DATA");
          string files = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir, "files"));
          Directory.CreateDirectory(files);
          return new AndroidJavaObject("java.io.File", files, false);
        case "java.io.File#getCanonicalPath":
        case "java.util.Locale#toString":
        case "java.lang.String#toString":
          return value;
        case "java.util.Locale.getDefault":
          string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
          lang = lang.Split('.', '@')[0];
          return new AndroidJavaObject("java.util.Locale", lang == "" || lang == "C" || lang == "POSIX" ? "en_US" : lang, false);
        case "java.util.HashMap#put":
          List<KeyValuePair<string, string>> map = (List<KeyValuePair<string, string>>)value;
          string key = Text(args[0]);
          int at = map.FindIndex(kv => kv.Key == key);
          string old = at >= 0 ? map[at].Value : null;
          if (at >= 0) map[at] = new KeyValuePair<string, string>(key, Text(args[1]));
          else map.Add(new KeyValuePair<string, string>(key, Text(args[1])));
          return old == null ? null : new AndroidJavaObject("java.lang.String", old, false);
        case "com.flurry.android.FlurryAgent.init":
          Console.WriteLine("Flurry: init " + args[1]);
          return null;
        case "com.flurry.android.FlurryAgent.onStartSession":
        case "com.flurry.android.FlurryAgent.onEndSession":
          Console.WriteLine("Flurry: " + method);
          return null;
        case "com.flurry.android.FlurryAgent.logEvent":
        case "com.flurry.android.FlurryAgent.endTimedEvent":
          string line = "Flurry: " + method + " " + args[0];
          foreach (object a in args.Skip(1))
          {
            if (a is bool timed) line += timed ? " timed" : "";
            else if (a is AndroidJavaObject m && m.className == "java.util.HashMap")
              line += " {" + string.Join(", ", ((List<KeyValuePair<string, string>>)m.value).Select(kv => kv.Key + "=" + kv.Value)) + "}";
          }
          Console.WriteLine(line);
          return method == "logEvent" ? new AndroidJavaObject("com.flurry.android.FlurryEventRecordStatus", "kFlurryEventRecorded", false) : null;
      }
      throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + (isStatic ? " static " : " ") + method);
    }

    static string Text(object o) => o is AndroidJavaObject j ? j.value?.ToString() : o?.ToString();
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    static readonly string[] known = { "com.unity3d.player.UnityPlayer", "java.util.Locale", "com.flurry.android.FlurryAgent" };

    public AndroidJavaClass(string className) : base(className, null, true)
    {
      if (!known.Contains(className)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
    }
  }

  public static class AndroidJNIHelper
  {
    /// <summary>
    /// Ignores the class and the signature and gives a new handle for any name, so the method is
    /// only looked up by name when CallObjectMethod runs, unlike Unity, which resolves it by name
    /// and signature here.
    /// </summary>
    public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => AndroidJavaObject.Register(methodName);

    public static jvalue[] CreateJNIArgArray(object[] args) => args.Select(a =>
      a is bool || a is int || a is float ? new jvalue()
      : new jvalue { l = a == null ? IntPtr.Zero : (a as AndroidJavaObject ?? new AndroidJavaObject("java.lang.String", a.ToString())).GetRawObject() }).ToArray();
  }

  public static class AndroidJNI
  {
    public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
    {
      AndroidJavaObject target = (AndroidJavaObject)AndroidJavaObject.Lookup(obj);
      object result = target.Invoke((string)AndroidJavaObject.Lookup(methodID), args.Select(a => AndroidJavaObject.Lookup(a.l)).ToArray(), false);
      return result is AndroidJavaObject r ? r.GetRawObject() : IntPtr.Zero;
    }
  }
}
