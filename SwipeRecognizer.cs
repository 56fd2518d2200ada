using GestureDetection;
using UnityEngine;

public static class FingerGestures
{
    public enum SwipeDirection
    {
        Left,
        Right,
        Up,
        Down,
        None
    }
}

public class SwipeGesture : DiscreteGesture
{
    public FingerGestures.SwipeDirection Direction { get; internal set; }
}

/// <summary>
/// A quick stroke: released within maxDuration after moving at least minDistance. The direction is
/// the dominant axis of the move (y up).
/// </summary>
public class SwipeRecognizer : DiscreteGestureRecognizer<SwipeGesture>
{
    /// Longest stroke, in seconds.
    public float maxDuration = 0.5f;
    /// Shortest stroke, as a fraction of the screen height.
    public float minDistance = 0.1f;

    protected override void OnTouch(SwipeGesture gesture, bool released)
    {
        if (gesture.ElapsedTime > maxDuration)
        {
            SetState(gesture, GestureRecognitionState.Failed);
        }
        else if (released)
        {
            Vector2 move = gesture.Position - gesture.StartPosition;
            if (move.magnitude < minDistance * Screen.height)
                return;
            if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
                gesture.Direction = move.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
            else
                gesture.Direction = move.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
            SetState(gesture, GestureRecognitionState.Ended);
        }
    }
}
