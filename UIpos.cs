using UnityEngine;

/// <summary>
/// Slides a GUI rect (scaled units, y down) between an off and an on position. Progress runs from
/// 0 (off) to 1 (on) at _speed per second.
/// </summary>
public class UIpos
{
  public Rect rectOn;
  public Rect rectOff;
  public Rect rectCurrent;

  float speed;
  bool on;
  float progress;

  public UIpos(Rect _rectOn, Rect _rectOff, float _speed, bool _on)
  {
    rectOn = _rectOn;
    rectOff = _rectOff;
    speed = _speed;
    on = _on;
    progress = _on ? 1f : 0f;
    rectCurrent = _on ? _rectOn : _rectOff;
  }

  public void SetOnOff(bool _on)
  {
    on = _on;
  }

  /// Call once a frame.
  public void Update()
  {
    progress = Mathf.MoveTowards(progress, on ? 1f : 0f, speed * Time.deltaTime);
    rectCurrent = new Rect(Mathf.Lerp(rectOff.x, rectOn.x, progress),
                           Mathf.Lerp(rectOff.y, rectOn.y, progress),
                           Mathf.Lerp(rectOff.width, rectOn.width, progress),
                           Mathf.Lerp(rectOff.height, rectOn.height, progress));
  }

  /// On, or still sliding out.
  public bool IsVisible()
  {
    return on || progress > 0f;
  }

  /// Fully on.
  public bool IsReady()
  {
    return progress >= 1f;
  }

  public bool IsIn(Vector2 _scaledGuiPos)
  {
    return rectCurrent.Contains(_scaledGuiPos);
  }

  /// _x, _y are touch pixels with y counted from the bottom.
  public bool IsInScaled(int _x, int _y)
  {
    return GuiScaling.IsFingerInScaledRect(new Vector2(_x, _y), rectCurrent);
  }

  public float GetProgress()
  {
    return progress;
  }
}
