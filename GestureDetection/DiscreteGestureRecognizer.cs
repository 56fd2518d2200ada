/*
 * Recognizers for one-shot gestures raise a single event, when the gesture reaches Ended; every
 * other state change only passes through the base handler.
 */
namespace GestureDetection
{
    public class DiscreteGesture : Gesture
    {

    }

    public delegate void DiscreteGestureEventHandler<TDiscreteGesture>(object sender, TDiscreteGesture e)
        where TDiscreteGesture : DiscreteGesture;

    public abstract class DiscreteGestureRecognizer<T> : GestureRecognizerTS<T> where T : DiscreteGesture, new()
    {
        protected override void OnStateChanged(Gesture sender)
        {
            base.OnStateChanged(sender);

            T g = (T)sender;

            if (g.State == GestureRecognitionState.Ended)
                RaiseEvent(g);
        }
    }
}
