/*
 * Plays an optional one-shot sound when a babies animator state starts. When the watch state ends,
 * it tells the currently viewed box that watching is done, which brings back the box camera and
 * inventory.
 */
using UnityEngine;

public class BabiesAnimatorEvents : StateMachineBehaviour
{
  public AudioClip sound;
  public BabiesState state = BabiesState.undef;
  public float soundVolume = 1;
  public Babies babies;


  override public void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
  {
    AudioSource audioSource = _animator.GetComponent<AudioSource>();
    if (sound != null && audioSource != null)
    {
      audioSource.PlayOneShot(sound, soundVolume);
    }
  }


  override public void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
  {
    if (state == BabiesState.watch) { ParkManager.actAnimalBox.OnWatchBabiesDone(); }
  }
}
