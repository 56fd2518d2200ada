/*
 * Keeps one Google Mobile Ads interstitial loaded and shows it on request. Start stores the
 * component in the static instance and requests the first ad. Static ShowIntertitial then either
 * shows a loaded ad or starts a fresh load. The ad's events drive the cycle: after a close, the ad
 * is destroyed and the next one is requested after interstitialDelay, and after a failed load a
 * retry follows after interstitialErrorDelay. Loads and shows are skipped while activated is false
 * or SpecialIapHandler.adsDisabled is set.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobWrapper : MonoBehaviour
{
	/// <summary>
	/// Seconds between a closed ad and the next load request; as a static, it is shared by every
	/// instance and can be changed from anywhere.
	/// </summary>
	public static float interstitialDelay = 120.0f;
	public static float interstitialErrorDelay = 20.0f;
	
	public string keyIOS;
	public string keyGoogle;

	private static AdmobWrapper instance;
	private string key;
	/// <summary>
	/// Only feeds the log line; it counts every call that passes the guards, retries included.
	/// </summary>
	private int numLoaded;
	private static bool activated, editorMode;
	private static bool rewardEventHandlersSet;

	private GoogleMobileAds.Api.InterstitialAd interstitial;
	
	void Start() 
	{
		instance = this;
		key = keyGoogle;

		activated = true;

		if(activated)
		{
			Debug.Log("AdmobWrapper: Start() - key: " + key);
			LoadNewInterstitial();
		}
		else 
		{
			Debug.Log("AdmobWrapper: Start() - disabled");
		}
	}

	public void OnDestroy()
	{
		if(interstitial != null) 
			interstitial.Destroy();
	}

	/// <summary>
	/// Each call destroys the current interstitial and builds a new one, so calling it while an ad
	/// is still loading restarts that load from scratch.
	/// </summary>
	private void LoadNewInterstitial()
	{		
		if(!activated || SpecialIapHandler.adsDisabled) 
		{
			Debug.Log("AdmobWrapper: LoadNewInterstitial() - not activated");
			return;
		}

		if(instance == null) 
		{
			Debug.Log("AdmobWrapper: LoadNewInterstitial() - instance == null");
			return;
		}

		Debug.Log("AdmobWrapper: LoadNewInterstitial() " + instance.key + " nr." + (++numLoaded));

		if(editorMode) return;
		
		// The ad still loading, or failed, is replaced.
		if(interstitial != null)
			interstitial.Destroy();
		interstitial = new GoogleMobileAds.Api.InterstitialAd(instance.key);
		if(interstitial == null) 
		{
			Debug.Log("AdmobWrapper: InterstitialAd == null");
			return;
		}

		// Called when the ad is closed.
		interstitial.OnAdClosed += InterstitialClosed;

		// Called when an ad request has been loaded.
		interstitial.OnAdLoaded += InterstitialLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += InterstitialFailedToLoad;

		Debug.Log("AdmobWrapper: new AdRequest.Builder()");
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		
		if(request == null) 
		{
			Debug.Log("AdmobWrapper: request == null");
		}
		else
		{
			Debug.Log("AdmobWrapper: request = " + request.ToString());
		}
		instance.interstitial.LoadAd(request);
	}

	public static void ShowIntertitial()
	{
		if(!activated || SpecialIapHandler.adsDisabled) 
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - not activated");
			return;
		}

		// When no ad exists, or it exists but is not loaded yet, nothing is shown and a new load
		// starts; the caller has to call again later to get an ad on screen.
		if(null == instance.interstitial)
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - not loaded");
			instance.LoadNewInterstitial();
		}
		else if(instance.interstitial.IsLoaded()) 
		{
			Debug.Log("AdmobWrapper: ShowIntertitial()");
			instance.interstitial.Show();
		}
		else 
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - waiting");
			instance.LoadNewInterstitial();
		}
	}
	

	public void InterstitialLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("AdmobWrapper: InterstitialLoaded()");
	}

	public void InterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("AdmobWrapper: InterstitialFailedToLoad - " + args.Message);
		// try reloading in X sec
		if(activated && !SpecialIapHandler.adsDisabled)
		{
			// A retry that fails again schedules another one, so with the default delay a load is
			// retried every 20 seconds until it succeeds or ads are disabled.
			StartCoroutine(LoadInterstitialErrorTimer());
		}
	}
	
	public void InterstitialClosed(object sender, System.EventArgs args)
	{
		Debug.Log("AdmobWrapper: HandleAdClosed()");
		interstitial.Destroy();
		// With the field null, a ShowIntertitial call during the reload delay takes the "not
		// loaded" branch and starts a load at once, instead of using the destroyed ad.
		interstitial = null;
		// reload only if ads are still enabled
		if(activated && !SpecialIapHandler.adsDisabled)
		{
			StartCoroutine(LoadInterstitialTimer());
		}

	}
	
	/// <summary>
	/// Requests the next ad only after interstitialDelay (120 s by default), counted from the
	/// close.
	/// </summary>
	public IEnumerator LoadInterstitialTimer()
	{
		yield return new WaitForSeconds(interstitialDelay);
		LoadNewInterstitial();
	}
	
	public IEnumerator LoadInterstitialErrorTimer()
	{
		yield return new WaitForSeconds(interstitialErrorDelay);
		LoadNewInterstitial();
	}
}
