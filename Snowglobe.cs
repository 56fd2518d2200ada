using UnityEngine;

public class Snowglobe : MonoBehaviour {
	
	public float minShakeDiff = 0.6f;
	public float maxShakeDiff = 0.6f;
	public float minShakeTime = 0.5f;
	
	public float minEmissionRate;
	public float maxEmissionRate;
	
	private static bool instanceActive = false;
	
	public float startEmissionRateStart = 20f;
	public float startEmissionDuration = 5f;
	public float startEmissionFade = 10f;
	
	private ParticleSystem pSystem;
	
	private Vector3 accOld;
	private Vector3 acc;
	private float shakeTime;
	private float shakeDiff;
	
	private Vector3 camOffset;
	private float emissionRate;
	
	
	private float startEmissionCounter;
	private float startEmissionRate;
	private bool duplicate;
	
	void Awake()
	{
		pSystem = (ParticleSystem)gameObject.GetComponent(typeof(ParticleSystem));
		Game.EnableParticleEmission(pSystem, false);
		
		acc = Input.acceleration;
		accOld = acc;
		
		emissionRate = 0.0f;
		// Counter starts at duration plus fade, so full start snow lasts startEmissionDuration
		// before fading.
		startEmissionCounter = startEmissionDuration + startEmissionFade; // start snow right from the begining
		
		// only one instance of the globe is allowed
		duplicate = instanceActive;
		if(instanceActive)
			Destroy(gameObject);
		instanceActive = true;
	}
	
	void OnDestroy()
	{
		// The globe that holds the flag frees it for the globe of a scene loaded again.
		if(!duplicate)
			instanceActive = false;
	}
	
	void FixedUpdate()
	{
		// move to camers position
		if(gameObject.transform.parent == null && CamControl.instance != null)
		{
			GameObject mainCam = GameObject.Find("Camera_Sleep");
			if(mainCam != null)
			{
				// Keeps the offset from the camera found by name when the globe is reparented
				// under the camera control.
				camOffset = gameObject.transform.position - mainCam.transform.position;
				gameObject.transform.parent = CamControl.instance.transform;
				gameObject.transform.position = Vector3.zero;
				gameObject.transform.localPosition = camOffset;
			}
		}
		
		// Space simulates a maximum shake.
		if(Input.GetKey(KeyCode.Space))
			shakeDiff = maxShakeDiff;
		else
		{
			acc = Input.acceleration;
			
			float accDif = Mathf.Max(Mathf.Max(Mathf.Abs(acc.x - accOld.x), Mathf.Abs(acc.y - accOld.y)), Mathf.Abs(acc.z - accOld.z));
			// Shake strength is the biggest per-axis change in acceleration divided by the step
			// time.
			shakeDiff = accDif / Time.fixedDeltaTime;
	
			accOld = acc;
			
		}
	
		
		
		float oldRate = emissionRate;
		if(startEmissionCounter > 0)
		{
			startEmissionCounter -= Time.fixedDeltaTime;
			if(startEmissionCounter > startEmissionFade)
			{
				startEmissionRate = startEmissionRateStart;
			}
			else
			{
				// During the fade the rate falls linearly: with 20 start, 10 fade and 5 left, it
				// is 10.
				startEmissionRate = (startEmissionCounter / startEmissionFade) * startEmissionRateStart;
			}
		}
		else
			startEmissionRate = 0;
		
		if(shakeDiff >= minShakeDiff)
		{
			// Rate grows with how far the shake passes the minimum, and is kept between the
			// minimum and maximum rates.
			// Equal minimum and maximum shakes count any shake past the minimum as a full one.
			emissionRate = Mathf.Clamp(emissionRate + (maxEmissionRate - minEmissionRate) * (maxShakeDiff > minShakeDiff ? (shakeDiff - minShakeDiff) / (maxShakeDiff - minShakeDiff) : 1f) * Time.fixedDeltaTime, minEmissionRate, maxEmissionRate);
			Game.SetParticleEmissionRate(pSystem, emissionRate);
		}
		else 
		{
			// Without shaking, the rate drops by a third of the maximum every second.
			emissionRate = emissionRate - maxEmissionRate * 0.33f * Time.fixedDeltaTime;
		}
		
		// Start snow acts as a floor under the shake rate.
		emissionRate = Mathf.Max(startEmissionRate, emissionRate);
		
		if(emissionRate > 0)
		{
			Game.SetParticleEmissionRate(pSystem, emissionRate);
			
			// Analytics are logged once per switch from no snow to snow.
			if(oldRate <= 0)
				FlurryHandler.LogEvent("SnowGlobe");

		}
		Game.EnableParticleEmission(pSystem, emissionRate > 0);
	}
}
