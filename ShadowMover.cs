using UnityEngine;

public class ShadowMover : MonoBehaviour {
	
	public Transform transformDog;
	public Transform transformDogBack;
	
	void Start () {
		// not rendered with dog
		GameObject projector = GameObject.Find("projector");
		if(projector != null)
		{
			Projector proj = (Projector)projector.GetComponent(typeof(Projector));
			if(proj != null)
				proj.ignoreLayers = proj.ignoreLayers^(1 << 10);	// has to be after CameraControler awake
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(transformDog != null)
		{
			// Position follows transformDogBack, while rotation follows transformDog.
			gameObject.transform.position = transformDogBack.position;
			gameObject.transform.rotation = transformDog.rotation;
		}
	}
}
