using UnityEngine;

/// <summary>
/// A saved window whose content (rectGroup, scaled units) is dragged vertically with a finger while
/// the component is enabled. scrolling is the content's offset (0 at the top, negative further down);
/// after release it keeps moving by delta, which eases out. buttonLocked is set once a drag has
/// scrolled, until the finger lifts, so the drag presses none of the content's buttons.
/// </summary>
public abstract class IScrollableWindow : ISavedata
{
  protected Rect rectGroup;
  protected float scrolling;
  protected float delta;
  protected bool buttonLocked;

  /// Scrolled distance (scaled units) from which a drag locks the buttons.
  const float lockDistance = 10f;

  float lastY;
  float dragged;

  protected virtual void Update()
  {
    if (Input.touchCount > 0)
    {
      Touch touch = Input.GetTouch(0);
      if (touch.phase == TouchPhase.Began)
      {
        lastY = touch.position.y;
        dragged = 0f;
        delta = 0f;
        buttonLocked = false;
      }
      else if (touch.phase == TouchPhase.Moved)
      {
        // touch y is up, GUI y is down
        delta = (lastY - touch.position.y) / GuiScaling.factor;
        lastY = touch.position.y;
        dragged += Mathf.Abs(delta);
        if (dragged > lockDistance)
          buttonLocked = true;
        scrolling += delta;
      }
      else if (touch.phase == TouchPhase.Stationary)
      {
        delta = 0f;
      }
    }
    else
    {
      // the lock stays through the frame the finger lifts, when buttons react
      buttonLocked = false;
      scrolling += delta;
      delta *= 0.9f;
      if (Mathf.Abs(delta) < 0.01f)
        delta = 0f;
    }

    float min = Mathf.Min(0f, GuiScaling.scaledHeight - rectGroup.height);
    if (scrolling < min || scrolling > 0f)
    {
      scrolling = Mathf.Clamp(scrolling, min, 0f);
      delta = 0f;
    }
  }
}
