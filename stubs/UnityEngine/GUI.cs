// Stand-in for the engine's immediate-mode GUI module (UnityEngine.GUI, GUIStyle, GUIContent): nothing is
// rendered; every draw of the frame is recorded with its absolute screen rect (group offsets and GUI.matrix
// applied, pixels, y down) for the host's screen dump, and GUI.Button answers a touch that ends inside it. Each
// frame's OnGUI runs for a layout event, then for the repaint event, whose draws are the frame's (Event.current).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
  public enum TextAnchor { UpperLeft, MiddleCenter = 4, LowerLeft = 6, LowerRight = 8 }

  public enum EventType { Layout, Repaint }

  public class Event
  {
    public static Event current = new Event();
    public EventType type = EventType.Repaint;
  }

  [Serializable]
  public class GUIStyleState
  {
    public Texture2D background;
  }

  [Serializable]
  public class GUIStyle
  {
    public string name = "";
    public GUIStyleState normal = new GUIStyleState();
    public Font font;
    public float fixedWidth, fixedHeight;
    public RectOffset margin = new RectOffset();
  }

  [Serializable]
  public class GUIContent
  {
    public static GUIContent none => new GUIContent();
    public string text = "";
    public Texture image;
  }

  public static class GUI
  {
    struct Draw { public string kind, content; public Rect rect; public int depth; public float alpha; }

    static readonly List<Draw> draws = new List<Draw>();
    static readonly Stack<Vector2> groups = new Stack<Vector2>();

    public static Matrix4x4 matrix = Matrix4x4.identity;
    public static Color color = Color.white;
    public static int depth;

    /// <summary>Host: starts recording a new frame.</summary>
    public static void BeginFrame()
    {
      draws.Clear();
      groups.Clear();
      matrix = Matrix4x4.identity;
      color = Color.white;
      depth = 0;
    }

    /// <summary>Host: one line per draw of the last frame, in draw order.</summary>
    public static void DumpLastFrame(StringBuilder sb)
    {
      CultureInfo c = CultureInfo.InvariantCulture;
      foreach (Draw d in draws)
      {
        sb.Append(string.Format(c, "{0} ({1:0}, {2:0}, {3:0}, {4:0}){5} depth {6}", d.kind, d.rect.x, d.rect.y, d.rect.width, d.rect.height, d.content, d.depth));
        if (d.alpha < 1f) sb.Append(string.Format(c, " alpha {0:0.##}", d.alpha));
        sb.AppendLine();
      }
    }

    static Rect ToScreen(Rect r)
    {
      Vector2 o = groups.Count > 0 ? groups.Peek() : Vector2.zero;
      Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0));
      Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax + o.x, r.yMax + o.y, 0));
      return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
    }

    static Rect Record(string kind, Rect r, string text, Texture image, GUIStyle style)
    {
      string content = "";
      if (!string.IsNullOrEmpty(text)) content += " \"" + text + "\"";
      if (image != null) content += " [" + image.name + "]";
      if (style != null && style.normal.background != null) content += " bg[" + style.normal.background.name + "]";
      Rect abs = ToScreen(r);
      draws.Add(new Draw { kind = kind, content = content, rect = abs, depth = depth, alpha = color.a });
      return abs;
    }

    public static void Label(Rect position, string text) { Record("Label", position, text, null, null); }
    public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }
    public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text, content.image, style); }

    public static void Box(Rect position, string text) { Record("Box", position, text, null, null); }

    public static bool Button(Rect position, string text) => Clicked(Record("Button", position, text, null, null));
    public static bool Button(Rect position, string text, GUIStyle style) => Clicked(Record("Button", position, text, null, style));
    public static bool Button(Rect position, GUIContent content, GUIStyle style) => Clicked(Record("Button", position, content.text, content.image, style));

    /// <summary>True when a touch ends inside the absolute rect this frame (touch y is up, GUI y down).</summary>
    static bool Clicked(Rect abs)
    {
      if (Event.current.type != EventType.Repaint) return false;
      foreach (Touch t in Input.touches)
        if (t.phase == TouchPhase.Ended && t.position.x >= abs.xMin && t.position.x <= abs.xMax
            && Screen.height - t.position.y >= abs.yMin && Screen.height - t.position.y <= abs.yMax)
          return true;
      return false;
    }

    public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, null, image, null); }

    public static void BeginGroup(Rect position) { BeginGroup(position, null, null, null); }
    public static void BeginGroup(Rect position, Texture image) { BeginGroup(position, null, image, null); }

    static void BeginGroup(Rect position, string text, Texture image, GUIStyle style)
    {
      Record("Group", position, text, image, style);
      Vector2 o = groups.Count > 0 ? groups.Peek() : Vector2.zero;
      groups.Push(new Vector2(o.x + position.x, o.y + position.y));
    }

    public static void EndGroup()
    {
      if (groups.Count > 0) groups.Pop();
    }
  }
}
