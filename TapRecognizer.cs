using GestureDetection;
using UnityEngine;

public class TapGesture : DiscreteGesture
{
}

/// <summary>
/// A short touch that hardly moves; raised once on release.
/// </summary>
public class TapRecognizer : DiscreteGestureRecognizer<TapGesture>
{
    /// Longest touch, in seconds, that still counts as a tap.
    public float maxDuration = 0.5f;
    /// How far the finger may move, as a fraction of the screen height.
    public float moveTolerance = 0.05f;

    protected override void OnTouch(TapGesture gesture, bool released)
    {
        if ((gesture.Position - gesture.StartPosition).magnitude > moveTolerance * Screen.height || gesture.ElapsedTime > maxDuration)
            SetState(gesture, GestureRecognitionState.Failed);
        else if (released)
            SetState(gesture, GestureRecognitionState.Ended);
    }
}
