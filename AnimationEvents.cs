/*
 * Receives animation events on an animated object. Sound events use the event's object reference
 * as the clip and its float as the volume, on the object's AudioSource. Other events start a
 * referenced particle system, turn the object around its up axis, or set parameters on the cached
 * Animator by the event's string name.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour 
{
  private Animator animator;
	

  private void Awake()
  {
    // Cached once in Awake, so the animator setters need an Animator on the same object.
    if (animator == null) { animator = (Animator)GetComponent(typeof(Animator)); }
  }


  //--Audio-----------------------------------------------------
  public void OnPlaySound(AnimationEvent _event) //audioclip = objectReference!!
  {
    // Ignored unless an AudioSource exists and the referenced object is an AudioClip.
    if (GetComponent<AudioSource>() != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
      GetComponent<AudioSource>().PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
  }


  public void OnPlaySoundLooped(AnimationEvent _event) //audioclip = objectReference!!
  {
    if (GetComponent<AudioSource>() != null && _event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
    {
      GetComponent<AudioSource>().clip = (AudioClip)_event.objectReferenceParameter;
      GetComponent<AudioSource>().loop = true;
      GetComponent<AudioSource>().volume = _event.floatParameter;
      GetComponent<AudioSource>().Play();
    }
  }


  public void OnStopSound(AnimationEvent _event)
  {
    if (GetComponent<AudioSource>() != null) { GetComponent<AudioSource>().Stop(); }
  }


  //--Animator-----------------------------------------------------
  private void SetBool(AnimationEvent _event)
  {
    // Any nonzero int counts as true; e.g. 2 turns the bool on and 0 turns it off.
    animator.SetBool(_event.stringParameter, _event.intParameter != 0);
  }


  private void SetFloat(AnimationEvent _event)
  {
    animator.SetFloat(_event.stringParameter, _event.floatParameter);
  }


  private void SetInt(AnimationEvent _event)
  {
    animator.SetInteger(_event.stringParameter, _event.intParameter);
  }


  private void SetTrigger(AnimationEvent _event)
  {
    animator.SetTrigger(_event.stringParameter);
  }


  //--Particle-----------------------------------------------------
  public void OnStartParticleSystem(AnimationEvent _event) //particlesystem = objectReference!!
  {
    if (_event.objectReferenceParameter != null && _event.objectReferenceParameter is ParticleSystem)
      ((ParticleSystem)_event.objectReferenceParameter).Play();
  }


  //--Rotation-----------------------------------------------------
  public void OnRotate(AnimationEvent _event) //rotate in parameter y degree eulerangle
  {
    // The float parameter is degrees around the up axis; e.g. 90 gives a quarter turn.
    transform.Rotate(new Vector3(0, _event.floatParameter, 0));
    Debug.Log("OnRotate " + Time.time);
  }


  //--Action-----------------------------------------------------
  public void OnActionFinished(AnimationEvent _event) //called when one animator action has finished
  {
  }
}
