// Stand-in for the engine's camera and physics modules (Camera, Ray, RaycastHit, Physics, Collider, BoxCollider,
// LayerMask): one camera model, looking straight down (-Y) from its position whatever its rotation, perspective
// with a vertical fieldOfView; ScreenPointToRay and WorldToScreenPoint are exact inverses. Raycasts test enabled
// BoxColliders of active scene objects as world-aligned boxes. DumpColliders lists their screen rects for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public float fieldOfView = 60f;

    public static Camera main
    {
      get
      {
        foreach (Camera c in Object.FindObjectsOfType<Camera>())
          if (c.isActiveAndEnabled) return c;
        return null;
      }
    }

    float Focal => Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

    /// <summary>Screen pixels (y up) and the depth below the camera.</summary>
    public Vector3 WorldToScreenPoint(Vector3 p)
    {
      Vector3 c = transform.position;
      float d = c.y - p.y, f = Focal;
      return new Vector3(Screen.width * 0.5f + (p.x - c.x) * f / d, Screen.height * 0.5f + (p.z - c.z) * f / d, d);
    }

    public Ray ScreenPointToRay(Vector3 s)
    {
      float f = Focal;
      return new Ray(transform.position, new Vector3((s.x - Screen.width * 0.5f) / f, -1f, (s.y - Screen.height * 0.5f) / f));
    }
  }

  public struct Ray
  {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
      this.origin = origin;
      this.direction = direction.normalized;
    }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
  }

  public struct RaycastHit
  {
    public Collider collider;
    public float distance;
  }

  public struct LayerMask
  {
    static readonly string[] names = { "Default", null, null, null, null, null, null, null, "dirt", "item_reciever", "litter" };

    public static int NameToLayer(string name) => name == null ? -1 : Array.IndexOf(names, name);
  }

  public class Collider : Component
  {
    public bool enabled = true;

    internal bool Live => enabled && gameObject.activeInHierarchy;

    internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }

    /// <summary>Slab test of the world-aligned box; hits only from outside, as the engine does.</summary>
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
      hitInfo = new RaycastHit();
      if (!Live || !Box(out Vector3 min, out Vector3 max)) return false;
      float tmin = 0f, tmax = maxDistance;
      float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
      float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
      for (int i = 0; i < 3; i++)
      {
        if (Math.Abs(d[i]) < 1e-9f)
        {
          if (o[i] < lo[i] || o[i] > hi[i]) return false;
          continue;
        }
        float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
        tmin = Math.Max(tmin, Math.Min(t1, t2));
        tmax = Math.Min(tmax, Math.Max(t1, t2));
        if (tmin > tmax) return false;
      }
      if (o[0] >= lo[0] && o[0] <= hi[0] && o[1] >= lo[1] && o[1] <= hi[1] && o[2] >= lo[2] && o[2] <= hi[2]) return false;
      hitInfo = new RaycastHit { collider = this, distance = tmin };
      return true;
    }
  }

  public class BoxCollider : Collider
  {
    public Vector3 center = Vector3.zero;
    public Vector3 size = Vector3.one;

    internal override bool Box(out Vector3 min, out Vector3 max)
    {
      Vector3 s = transform.lossyScale, p = transform.position;
      Vector3 c = p + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
      Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
      min = c - h;
      max = c + h;
      return true;
    }
  }

  public static class Physics
  {
    /// <summary>Nearest hit among the enabled BoxColliders of active scene objects whose layer is in the mask.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
      hitInfo = new RaycastHit();
      bool found = false;
      foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
      {
        if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
        if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hitInfo.distance))
        {
          hitInfo = h;
          found = true;
        }
      }
      return found;
    }

    /// <summary>Host: each visible collider's top face on screen (pixels, y up as touches use it).</summary>
    public static void DumpColliders(StringBuilder sb)
    {
      Camera cam = Camera.main;
      if (cam == null) return;
      Rect screen = new Rect(0, 0, Screen.width, Screen.height);
      foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
      {
        if (!c.Live || !c.Box(out Vector3 min, out Vector3 max)) continue;
        Vector3 a = cam.WorldToScreenPoint(new Vector3(min.x, max.y, min.z));
        Vector3 b = cam.WorldToScreenPoint(new Vector3(max.x, max.y, max.z));
        if (a.z <= 0f) continue;
        Rect r = Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        if (!r.Overlaps(screen)) continue;
        Transform parent = c.transform.parent;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Collider {0}{1} layer {2} ({3:0}, {4:0}, {5:0}, {6:0})",
          c.gameObject.name, parent != null ? " (in " + parent.gameObject.name + ")" : "", c.gameObject.layer, r.x, r.y, r.width, r.height));
      }
    }
  }
}
