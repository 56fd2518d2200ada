/*
 * Plays a state's sound when an animator state starts, either looped on the animator's AudioSource
 * or as a one-shot. It then reports the state to the Animal as an action start. On exit it applies
 * an optional yaw turn, stops a looped sound and reports the action finished.
 */
using UnityEngine;


public class AnimalAnimatorEvents : StateMachineBehaviour
{
  public AudioClip sound;
  public bool soundLooped;
  public AnimalState state = AnimalState.undef;
  public float soundVolume = 1;
  public float rotateOnExit;
  private Animal animal;


  override public void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
  {
    // The Animal component is looked up on first use and then cached for later state changes.
    if (animal == null) { animal = GetAnimal(_animator.gameObject); }

    AudioSource audioSource = _animator.GetComponent<AudioSource>();
    if (sound != null && audioSource != null)
    {
      if (soundLooped)
      {
        audioSource.clip = sound;
        audioSource.loop = true;
        audioSource.volume = soundVolume;
        audioSource.Play();
      }
      else { audioSource.PlayOneShot(sound, soundVolume); }
    }

    animal.OnActionStarted(state);
  }


  override public void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
  {
    if (animal == null) { animal = GetAnimal(_animator.gameObject); }

    if (rotateOnExit != 0) { _animator.transform.Rotate(new Vector3(0, rotateOnExit, 0)); }

    if (soundLooped && _animator.GetComponent<AudioSource>() != null) { _animator.GetComponent<AudioSource>().Stop(); }

    animal.OnActionFinished(state);
  }


  private Animal GetAnimal(GameObject _obj)
  {
    return _obj.GetComponent<Animal>();
  }
}
