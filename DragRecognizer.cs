using GestureDetection;
using UnityEngine;

public class DragGesture : ContinuousGesture
{
}

/// <summary>
/// Starts once the finger has moved past moveTolerance, raises Updated on each frame it moves and
/// Ended when it lifts.
/// </summary>
public class DragRecognizer : ContinuousGestureRecognizer<DragGesture>
{
    /// Move needed to start the drag, as a fraction of the screen height.
    public float moveTolerance = 0.02f;

    protected override void OnTouch(DragGesture gesture, bool released)
    {
        if (gesture.State == GestureRecognitionState.Possible)
        {
            if ((gesture.Position - gesture.StartPosition).magnitude > moveTolerance * Screen.height)
                SetState(gesture, GestureRecognitionState.Started);
        }
        else if (released)
        {
            SetState(gesture, GestureRecognitionState.Ended);
        }
        else
        {
            // Started and Ended are raised by OnStateChanged; the updates in between are raised here.
            SetState(gesture, GestureRecognitionState.InProgress);
            if (gesture.DeltaMove.sqrMagnitude > 0)
                RaiseEvent(gesture);
        }
    }
}
