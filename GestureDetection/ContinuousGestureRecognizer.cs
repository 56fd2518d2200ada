/*
 * Recognizers for gestures that run over time pass state changes to listeners through RaiseEvent:
 * once when the gesture starts, once when it ends, and when it fails.
 */
namespace GestureDetection
{
    public delegate void ContinuousGestureEventHandler<TContinuousGesture>(object sender, TContinuousGesture e)
        where TContinuousGesture : ContinuousGesture;

    public abstract class ContinuousGestureRecognizer<T> : GestureRecognizerTS<T> where T : ContinuousGesture, new()
    {
        protected override void Reset(T gesture)
        {
            base.Reset(gesture);
        }

        protected override void OnStateChanged(Gesture sender)
        {
            base.OnStateChanged(sender);

            T g = (T)sender;

            switch(g.State)
            {
                case GestureRecognitionState.Started:
                    RaiseEvent(g);
                    break;
                case GestureRecognitionState.Ended:
                    RaiseEvent(g);
                    break;
                case GestureRecognitionState.Failed:
                    // A failure straight from Possible means the gesture never started, so
                    // listeners that never saw it begin are not told it failed.
                    if (g.PreviousState == GestureRecognitionState.Possible)
                        break;
                    RaiseEvent(g);
                    break;
            }
        }
    }
}
