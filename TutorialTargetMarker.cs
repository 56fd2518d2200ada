/*
 * Points the player at a tutorial target in one of two ways: particles that fly from the look-at
 * position to a world box, or a pulsing texture drawn over a screen point. Tutorial calls
 * SetTarget to choose the mode. Update advances either the flight progress or the marker pulse,
 * and OnGUI draws the marker.
 */
using UnityEngine;

public class TutorialTargetMarker : MonoBehaviour 
{
	public Texture2D 	texMarker;
	public float		markerSize = 128f;
	public float 		markerSpeed;
	public float		particlesSpeed;
	
	private ParticleSystem particles;
	private Vector3 particlesStart;
	private Vector3 particlesTarget;
	private BoxCollider particlesTargetCollider;
	
	private Vector2 posMarker;
	
	private bool markerActive = false;
	private float markerCounter = 0f;
	
	private bool particlesActive = false;
	private float particlesFactor = 0f;
	private float particlesCounter = 0f;
	
	void Awake()
	{
		particles = GetComponent<ParticleSystem>();
		
		useGUILayout = false;
	}
	
	void Update()
	{
		if(particlesActive)
		{
			// A start value of -1 gives a one-second wait; after that, progress moves at
			// particlesFactor per second.
			if(particlesCounter < 0f)
			{
				particlesCounter += Time.deltaTime;
			}
			else
			{
				particlesCounter += particlesFactor * Time.deltaTime;
			}

			// new target
			if(particlesCounter > 1f)
			{
				particlesCounter = 0f;
				particlesStart = HeadTracker.GetLookatPosition();
				SetupParticles();
				
				Vector2 targetOnScreen = Game.WorldToScreenPoint(new Vector3(particlesTarget.x, 1f, particlesTarget.z));
				
				// When the target is already on screen, the particles stop and this check repeats
				// about once a second (factor 1).
				if(GuiScaling.realScreenRect.Contains(targetOnScreen))
				{
					particles.Stop();
					particlesFactor = 1f;
				}
				else if(!particles.isPlaying)
					particles.Play();
			}
			
			if(particles.isPlaying && particlesCounter >= 0f)
			{
				
				// Lerps from the current look-at position, so the path follows head movement.
				Vector3 pos = Vector3.Lerp(HeadTracker.GetLookatPosition(), particlesTarget, particlesCounter);
				
				Vector2 posOnScreen = Game.WorldToScreenPoint(pos);
				if(!GuiScaling.realScreenRect.Contains(posOnScreen))
				{
					// Leaving the screen ends this flight; the next frame pushes the counter past
					// 1 and restarts it.
					particlesCounter = 1f;
				}
				else
				{
					// Flips y against realHeight before building the camera ray.
					posOnScreen.y = GuiScaling.realHeight - posOnScreen.y;
					
					Ray cameraScreenPoint = Camera.main.ScreenPointToRay(posOnScreen);
	            	RaycastHit hitInfoDest = new RaycastHit();
					
					if(particlesTargetCollider.Raycast(cameraScreenPoint, out hitInfoDest, 100f))
					{
						// Reaching the target collider also ends the flight.
						particlesCounter = 1f;
					}
				}
					
				
				transform.position = pos;
			}
		}
		
		
		if(markerActive && !HUD.IsPopupActive())
		{
			markerCounter += markerSpeed * Time.deltaTime;
			
			// Keeps the pulse inside 0..1 once the initial negative wait is over.
			while(markerCounter > 1f)
				markerCounter -= 1f;
		}
	}
	
	void OnGUI()
	{
		if(!markerActive || HUD.IsPopupActive() || markerCounter < 0f || Game.state != Game.GameState.ingame)
			return;
		
		GuiScaling.SetScaling(true);
		
		// Fades in over the first quarter: a counter of 0.1 gives alpha 0.4 and, with size 128, a
		// width of 115.2.
		if(markerCounter < 0.25f)
			GUI.color = new Color(1f, 1f, 1f, markerCounter * 4f);
		
		// The marker shrinks from full size toward zero as the counter nears 1.
		float size = markerSize * (1f - markerCounter);
			
		GUI.DrawTexture(new Rect(posMarker.x - 0.5f*size, posMarker.y - 0.5f*size, size, size), texMarker);
		
		GUI.color = Color.white;
		
		GuiScaling.SetScaling(false);
	}
	
	public void SetTarget(TutorialTarget _target)
	{
		// Update and OnGUI run only while the object is active, which is only while a target is
		// set.
		gameObject.SetActive(_target != TutorialTarget.none);
		switch(_target)
		{
		case TutorialTarget.none:
			particles.Stop();
			particlesActive = false;
			markerActive = false;
			break;
			
		case TutorialTarget.box:
			particlesStart = HeadTracker.GetLookatPosition();
			particlesTargetCollider = ParkManager.GetTutorialTarget(_target);
			// Without a tutorial collider, the previous mode is left unchanged.
			if(particlesTargetCollider != null)
			{
				particlesTarget = particlesTargetCollider.transform.position;
				// Aims two units above the collider's position.
				particlesTarget.y += 2f;
				
				SetupParticles();
				particles.Play();
				particlesActive = true;
				markerActive = false;
				particlesCounter = -1f;
			}
			break;
			
		case TutorialTarget.tabFood:
			posMarker = Inventory.GetButtonCenter(_target);
			
			particles.Stop();
			particlesActive = false;
			markerActive = true;
			markerCounter = -1f;
			break;
			
		case TutorialTarget.clipboard:
			// With no open animal box, the marker is left unchanged.
			if(ParkManager.actAnimalBox != null)
			{
				posMarker = Game.WorldToScaledScreenPoint(ParkManager.actAnimalBox.clipboard.transform.position);
			
				particles.Stop();
				particlesActive = false;
				markerActive = true;
				markerCounter = -1f;
			}
			break;
			
		default:
			posMarker = HUD.GetButtonCenter(_target);
			
			particles.Stop();
			particlesActive = false;
			markerActive = true;
			markerCounter = -1f;
			break;
		}
	}
	
	private void SetupParticles()
	{
		float distance = Vector3.Distance(HeadTracker.GetLookatPosition(), particlesTarget);
		// The factor makes the flight last distance/speed seconds: speed 5 over 20 units gives
		// 0.25, or four seconds; zero distance falls back to 0.1.
		if(distance <= 0f)
			particlesFactor = 0.1f;
		else
			particlesFactor = particlesSpeed / distance;
	}	
}
