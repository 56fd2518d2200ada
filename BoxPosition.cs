/*
 * Marks a spot inside an animal box that an animal can be sent to. On Start it registers with the
 * nearest AnimalBox found up its parent chain and then turns off its own Update. OnPlaced plays
 * the placement particles and keeps Update running only until they finish, at which point the
 * particle object is destroyed.
 */
using UnityEngine;

public enum MoveStyle
{
    undef,
    shortest,
    onWall,
    curved
}

public class BoxPosition : MonoBehaviour {

	public Transform target;
	public AnimalActionType action;
	public ParticleSystem particlesOnPlacing;
    public MoveStyle moveStyle;

    public int randWeight = 1;
	public float durationMin = -1f;
	public float durationMax = -1f;

	AnimalBox box;

	// Use this for initialization
	void Start () {
		// With no target set, the spot is this object's own position.
		if(target == null)
		{
			target = transform;
		}
        for( Transform t = transform; t != null; t = t.parent)
        {
            box = t.GetComponent<AnimalBox>();
            if(box != null)
            {
                box.AddPosition(this);
                break;
            }
        }
        enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(particlesOnPlacing != null && !particlesOnPlacing.isPlaying)
		{
			Destroy(particlesOnPlacing.gameObject);
            enabled = false;
		}	
	}

	public void OnPlaced()
	{
		if(particlesOnPlacing != null)
		{
			Game.EnableParticleEmission(particlesOnPlacing, true);
			particlesOnPlacing.Play();
            enabled = true;
		}
        else
        {
            enabled = false;
        }
	}
}
