using UnityEngine;

public class SimpleRotationAnimator : MonoBehaviour 
{
	public	GameObject			AnimObject;
	public  Vector3				Rotation;
	
	// Update is called once per frame
	void Update () 
	{
		// Rotation is in degrees per second on each axis.
		AnimObject.transform.Rotate(Rotation * Time.deltaTime);
	}
}
