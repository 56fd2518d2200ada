using UnityEngine;

public class FingerDownEvent
{
    public Finger Finger;
    public Vector2 Position;    // screen pixels, y up
}

public class FingerUpEvent
{
    public Finger Finger;
    public Vector2 Position;
}

/// <summary>
/// Raises OnFingerDown for every touch that begins this frame.
/// </summary>
public class FingerDownDetector : MonoBehaviour
{
    public event System.Action<FingerDownEvent> OnFingerDown;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began && OnFingerDown != null)
                OnFingerDown(new FingerDownEvent { Finger = new Finger(touch.fingerId), Position = touch.position });
        }
    }
}

/// <summary>
/// Raises OnFingerUp for every touch that ends (or is cancelled) this frame.
/// </summary>
public class FingerUpDetector : MonoBehaviour
{
    public event System.Action<FingerUpEvent> OnFingerUp;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && OnFingerUp != null)
                OnFingerUp(new FingerUpEvent { Finger = new Finger(touch.fingerId), Position = touch.position });
        }
    }
}
