/*
 * Shrinks a litter pile to nothing and hides it after FadeOut is called; Restore brings it back.
 */
using UnityEngine;

public class LitterPile : MonoBehaviour
{
	public bool				fadeOut { get; protected set; }
	private float			fadeCounter;
	// Use this for initialization
	void Start ()
	{
		fadeCounter = 1f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!fadeOut || !GetComponent<Renderer>().enabled || (fadeOut && fadeCounter < 0f))
		{
			return;
		}
		
		// Scale falls from 1 to 0 in about half a second.
		fadeCounter -= 2.0f * Time.deltaTime;
		
		if(fadeCounter < 0f)
		{
			// Scale and counter are reset while the pile is hidden, so a later Restore shows it at
			// full size.
			fadeCounter = 1f;
			GetComponent<BoxCollider>().enabled = false;
			transform.localScale = Vector3.one;
			GetComponent<Renderer>().enabled = false;
		}
		else
		{
			transform.localScale = new Vector3(fadeCounter, fadeCounter, fadeCounter);
		}
	}
	
	public void FadeOut()
	{
		if(GetComponent<Renderer>().enabled)
		{
			Debug.Log("FadeOut");
			fadeOut = true;
			BoxCollider col = GetComponent<BoxCollider>();
			if(col != null)
			{
				col.enabled = false;
			}
		}
	}
	
	public void Restore(bool _renderer)
	{
		// true only turns the renderer back on; false resets scale and collider but leaves the
		// renderer as it is.
		if(_renderer)
		{
			fadeOut = false;
			GetComponent<Renderer>().enabled = true;
		}
		else
		{
			fadeOut = false;
			fadeCounter = 1f;
			transform.localScale = Vector3.one;
			GetComponent<BoxCollider>().enabled = true;
			transform.localScale = new Vector3(fadeCounter, fadeCounter, fadeCounter);
		}
	}
}
