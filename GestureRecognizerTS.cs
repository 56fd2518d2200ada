/*
 * Follows one touch at a time and moves a single reused gesture object through its states for one
 * recognizer. Update hands the tracked finger to Track, which updates position and DeltaMove and
 * lets the subclass's OnTouch choose the next state. Begin then picks up a new touch once the
 * gesture is back to Ready. SetState only records real changes and reports them through the
 * OnStateChanged hook. Subclasses call RaiseEvent to send the gesture to OnGesture listeners.
 */
using UnityEngine;

/// <summary>
/// Follows one finger at a time through the engine's touches: a touch that begins makes the gesture
/// Possible, OnTouch moves it on every frame after that, and Ended or Failed resets it to Ready.
/// A release that the recognizer did not turn into Ended fails the gesture.
/// </summary>
public abstract class GestureRecognizerTS<T> : MonoBehaviour where T : Gesture, new()
{
    public event GestureEventHandler<T> OnGesture;

    /// <summary>
    /// One gesture object is reused for every touch, so listeners must not keep it past the event.
    /// </summary>
    T gesture = new T();

    protected abstract void OnTouch(T gesture, bool released);

    protected void Update()
    {
        // A gesture that ends or fails here is reset to Ready, so a touch beginning in the same
        // frame starts the next gesture at once.
        if (gesture.State != GestureRecognitionState.Ready)
            Track(gesture);
        if (gesture.State == GestureRecognitionState.Ready)
            Begin(gesture);
    }

    void Begin(T g)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                // Fingers was cleared by Reset, so Fingers[0] is always the one finger that Track
                // follows.
                g.Fingers.Add(new Finger(touch.fingerId));
                g.StartPosition = touch.position;
                g.Position = touch.position;
                g.DeltaMove = Vector2.zero;
                g.StartTime = Time.time;
                SetState(g, GestureRecognitionState.Possible);
                return;
            }
        }
    }

    void Track(T g)
    {
        bool found = false;
        for (int i = 0; i < Input.touchCount && !found; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.fingerId != g.Fingers[0].Index)
                continue;
            found = true;
            // The delta is taken before Position is overwritten; for example a finger moving from
            // (100,200) to (110,195) gives DeltaMove (10,-5).
            g.DeltaMove = touch.position - g.Position;
            g.Position = touch.position;
            bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            // A cancelled touch never reaches OnTouch; since it counts as released and cannot be
            // Ended by the subclass, it always fails.
            if (touch.phase != TouchPhase.Canceled)
                OnTouch(g, released);
            if (released && g.State != GestureRecognitionState.Ended)
                SetState(g, GestureRecognitionState.Failed);
        }
        // If the followed finger is no longer among the touches, the gesture fails instead of
        // waiting for it.
        if (!found)
            SetState(g, GestureRecognitionState.Failed);

        if (g.State == GestureRecognitionState.Ended || g.State == GestureRecognitionState.Failed)
            Reset(g);
    }

    protected void SetState(T g, GestureRecognitionState state)
    {
        // Repeated InProgress calls are ignored here, so OnStateChanged fires once per change and
        // per-frame updates need RaiseEvent.
        if (g.State == state)
            return;
        g.PreviousState = g.State;
        g.State = state;
        OnStateChanged(g);
    }

    protected virtual void OnStateChanged(Gesture sender)
    {
    }

    protected void RaiseEvent(T g)
    {
        if (OnGesture != null)
            OnGesture(g);
    }

    protected virtual void Reset(T g)
    {
        // Reset writes the state directly, so going back to Ready raises no OnStateChanged.
        g.State = GestureRecognitionState.Ready;
        g.PreviousState = GestureRecognitionState.Ready;
        g.Fingers.Clear();
    }
}
