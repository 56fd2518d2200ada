/*
 * Destroys its own object once its particle system is missing or no longer alive; stroke mode
 * instead waits until playback has stopped and no particles remain.
 */
using UnityEngine;

public class ParticleInstanceAutoDestroy : MonoBehaviour
{
	
	
	public bool strokeMode = false;
    // Update is called once per frame
	void Update () {
		ParticleSystem ps = (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));
		if(!strokeMode) {
			if(ps == null || !ps.IsAlive()) {
				Destroy(gameObject);
				return;
			}
		}
			
		if(strokeMode) {
			if(ps == null || (!ps.isPlaying && ps.particleCount == 0)) {
				Destroy(gameObject);
			}
		}
	}
}
