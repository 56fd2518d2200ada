using System.Collections.Generic;
using UnityEngine;

// The gesture types live in the global namespace: the game's scripts name them without a using, and
// the GestureDetection recognizers see global types too.

public enum GestureRecognitionState
{
    Ready,      // no finger tracked
    Possible,   // a finger is down, nothing recognized yet
    Started,
    InProgress,
    Ended,
    Failed
}

public delegate void GestureEventHandler<T>(T gesture);

public class Finger
{
    public int Index { get; private set; }

    public Finger(int index)
    {
        Index = index;
    }
}

public class Gesture
{
    public GestureRecognitionState State { get; internal set; }
    public GestureRecognitionState PreviousState { get; internal set; }
    public List<Finger> Fingers { get; private set; } = new List<Finger>();

    /// <summary>
    /// Screen pixels, y up, as the engine reports touches. DeltaMove is the move since the last frame.
    /// </summary>
    public Vector2 StartPosition { get; internal set; }
    public Vector2 Position { get; internal set; }
    public Vector2 DeltaMove { get; internal set; }

    public float StartTime { get; internal set; }
    public float ElapsedTime { get { return Time.time - StartTime; } }
}

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended
}

public class ContinuousGesture : Gesture
{
    /// <summary>
    /// A failed gesture that had started reports Ended, so listeners always close what they began.
    /// </summary>
    public ContinuousGesturePhase Phase
    {
        get
        {
            switch (State)
            {
                case GestureRecognitionState.Started:
                    return ContinuousGesturePhase.Started;
                case GestureRecognitionState.InProgress:
                    return ContinuousGesturePhase.Updated;
                case GestureRecognitionState.Ended:
                case GestureRecognitionState.Failed:
                    return ContinuousGesturePhase.Ended;
                default:
                    return ContinuousGesturePhase.None;
            }
        }
    }
}
