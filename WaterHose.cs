/*
 * Slides a hose over one second between its editor-placed position and a hidden position, and
 * turns its particle emission on or off. Show activates the object before it slides in; sliding
 * out ends by deactivating it.
 */
using UnityEngine;

public class WaterHose : MonoBehaviour {
	
	public GameObject 	objPosInActive;
	public ParticleSystem 	particles;
	
	private Vector3 posActive;
	private Vector3 posInactive;
	
	private bool show = false;
	private float moveCounter = 0f;
	
	void Start() {
		
		posActive 		= transform.position; // take position from editor - sound is created this position !
		
		posInactive = objPosInActive.transform.position;
		
		transform.position = posInactive;
		
		show = false;
		moveCounter = 0f;
		// Starts hidden and inactive, and only Show(true) reactivates it.
		gameObject.SetActive(false);
		Game.EnableParticleEmission(particles, false);
	}

	void Update () 
	{		
		if(show && moveCounter < 1f)
		{
			moveCounter = Mathf.Clamp01(moveCounter + Time.deltaTime);
			transform.position = Vector3.Lerp(posInactive, posActive, moveCounter);
			
		}
		else if(!show && moveCounter > 0f)
		{
			moveCounter -= Time.deltaTime;
			if(moveCounter < 0f)
			{
				moveCounter = 0f;
				gameObject.SetActive(false);
			}
			else
				transform.position = Vector3.Lerp(posInactive, posActive, moveCounter);			
		}
	}
	
	public void Show(bool _show, bool _active)
	{
		show = _show;
		if(_show)
			gameObject.SetActive(true);	
		// Emission follows _active, separately from visibility.
		Game.EnableParticleEmission(particles, _active);
	}
	
	public bool IsVisible()
	{
		return show;
	}
}
