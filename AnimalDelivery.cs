/*
 * Runs an animated transporter through Animator triggers: Start(bool), Open and Leave move it
 * forward, and the animation-event callbacks tell ParkManager, start or stop the particles, and
 * finally destroy the object.
 */
using UnityEngine;

[System.Serializable]
public class AnimalDelivery : MonoBehaviour
{
    public CameraTarget camTarget;
    public ParticleSystem particles;

    Animator animator;

    private void Awake()
    {
        // The Animator is cached here, so Start(bool), Open and Leave need Awake to have run
        // first.
        this.animator = this.GetComponent<Animator>();
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void Start(bool _instant)
    {
        this.animator.SetTrigger(_instant ? "start_instant" : "start");
        if (_instant && this.particles != null)
        {
            this.particles.Play();
        }
    }

    public void Open()
    {
        this.animator.SetTrigger("open");
    }

    /// <summary>
    /// The AnimationEvent parameter lets an animation clip event call this method.
    /// </summary>
    public void OnArrival(AnimationEvent _event)
    {
        ParkManager.OnTransporterArrived();
        if (particles != null)
        {
            particles.Play();
        }
    }

    public void OnOpened(AnimationEvent _event)
    {
        ParkManager.OnTransporterOpened();
        if (particles != null)
        {
            particles.Stop();
        }
    }

    public void Leave()
    {
        this.animator.SetTrigger("leave");
    }

    public void OnLeft(AnimationEvent _event)
    {
        // This removes the whole transporter object, which ends the sequence.
        Destroy(this.gameObject);
    }
}
