using UnityEngine;
using System.Reflection;

/// <summary>
/// Decides who handles a touch. Requests of a frame are collected up to the start of the next frame
/// (this component is created first, so its Update runs first); after every script's Update of that
/// frame the highest one is granted and its object gets OnGetFocus. While focus is held or the
/// manager is locked, requests are dropped.
/// </summary>
public class FocusManager : MonoBehaviour
{
  static object requestObj;
  static FocusPriority requestPriority = FocusPriority.none;

  static object holder;
  static FocusPriority holderPriority = FocusPriority.none;

  static object grantObj;
  static FocusPriority grantPriority;

  static bool locked;

  void Awake()
  {
    requestObj = null;
    requestPriority = FocusPriority.none;
    holder = null;
    holderPriority = FocusPriority.none;
    locked = false;
  }

  void Update()
  {
    grantObj = requestObj;
    grantPriority = requestPriority;
    requestObj = null;
    requestPriority = FocusPriority.none;
  }

  void LateUpdate()
  {
    if (!locked && holder == null && grantObj != null)
    {
      holder = grantObj;
      holderPriority = grantPriority;

      if (holder is GameObject)
        ((GameObject)holder).SendMessage("OnGetFocus", SendMessageOptions.DontRequireReceiver);
      else if (holder is Component)
        ((Component)holder).gameObject.SendMessage("OnGetFocus", SendMessageOptions.DontRequireReceiver);
      else
      {
        MethodInfo m = holder.GetType().GetMethod("OnGetFocus", BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
        if (m != null)
          m.Invoke(holder, null);
      }
    }
    grantObj = null;
  }

  /// The first of the highest requests in a frame wins.
  public static void RequestFocus(object _obj, FocusPriority _priority)
  {
    if (locked || holder != null)
      return;
    if (requestObj == null || _priority > requestPriority)
    {
      requestObj = _obj;
      requestPriority = _priority;
    }
  }

  /// null or the holder itself releases the focus.
  public static void ReleaseFocus(object _obj)
  {
    if (_obj == null || _obj == holder)
    {
      holder = null;
      holderPriority = FocusPriority.none;
    }
  }

  public static FocusPriority GetFocusPriority()
  {
    return holderPriority;
  }

  /// While locked nothing is granted and requests are dropped.
  public static void Lock(bool _lock)
  {
    locked = _lock;
    if (_lock)
    {
      requestObj = null;
      requestPriority = FocusPriority.none;
    }
  }
}
