/*
 * Configures and drives the CrossPromo overlay. Init fills an Options object from the first
 * matching Google config, localized texts, fonts, canvas orders and a save path, then hands it to
 * CrossPromo.Init. Afterwards the overlay calls OnRequestLock and OnReleaseLock to take and return
 * input focus. These are forwarded to FocusManager and the onLockedHUD listener.
 */
using System;
using CrossPromo;
using UnityEngine;

public class CrossPromoWrapper : MonoBehaviour
{
	public delegate void OnLockedDelegateCrossPromo();
	public delegate void OnLockedDelegateHUD(bool _locked);

	[Serializable]
	public class PlatformConfig
	{
		public CrossPromo.PlatformID platform;
		public bool full;
		public string id;
		public bool parental;
	}


	/// <summary>
	/// Init takes the first entry whose platform is google and whose full flag is false; later
	/// matches are ignored.
	/// </summary>
	public PlatformConfig[] configs;
	public string urlFacebookBrowser;
	public string urlFacebookApp;
	public string nameSaveFile = "crosspromo.sav";
	public int canvasOrderFront = 2;
	public int canvasOrderBack;
	
	public static OnLockedDelegateHUD onLockedHUD;
	private CrossPromo.StandardDelegate onLockedCrossPromo;

	private static CrossPromoWrapper instance;

	
	public CrossPromoWrapper()
	{
		instance = this;
	}





	public void Init()
	{
		Debug.Log("CrossPromoWrapper: Init()");

		bool found = false;
		CrossPromo.Options o = new CrossPromo.Options();
		o.platform = CrossPromo.PlatformID.google;
		for(int i=0; i<configs.Length; i++)
		{
			if(configs[i].platform != o.platform) continue;			
			if(configs[i].full) continue;			
			o.id = configs[i].id;
			o.parentalMode = configs[i].parental;
			found = true;
			break;
		}
		
		// Read at call time, so LocaManager and FontManager must be set up first; a missing key
		// yields text such as "UNKNOWN_LOCA_Default.BUTTON_NEWS", and unset fonts are passed as
		// null.
		o.textStartButton = LocaManager.GetString("BUTTON_NEWS");
		o.textTitleBanner = LocaManager.GetString("NEWS_HEADER");
		o.textParentPopup = LocaManager.GetString("PARENTAL_INFO");
		o.textParentButton = LocaManager.GetString("PARENTAL_CONFIRM");
		
		o.fontStartButton = FontManager.fontBold;
		o.fontStartButtonCounter = FontManager.fontCounter;
		o.fontParentPopup = FontManager.fontStd;
		o.fontParentButton = FontManager.fontStd;
		o.fontTitleBanner = FontManager.fontBold;
		o.fontParentCounter = FontManager.fontCounter;

		o.fadeMode = false;
		o.refreshInterval = 300.0f;
		o.language = LocaManager.activeLocale;

		o.setCanvasOrder = true;
		// With the defaults, the full state gets order 2 and the standard state 0.
		o.canvasOrderFull = canvasOrderFront;
		o.canvasOrderStandard = canvasOrderBack;
		
		o.requestFocusCallback = OnRequestLock;
		o.releaseFocusCallback = OnReleaseLock;
		
		o.urlFacebookBrowser = urlFacebookBrowser;
		o.urlFacebookApp = urlFacebookApp;
		o.pathSaveFile = InternalPath.GetPath (nameSaveFile);

		// Without a matching config, the overlay is not initialized; only an error is logged.
		if(found) 
		{
			CrossPromo.CrossPromo.Init(o);
		}
		else 
		{
			Debug.LogError("CrossPromoWrapper: no suitable config found for " + o.platform);
		}
	}






	/// <summary>
	/// onLockedHUD must already be assigned; the callback is invoked right after FocusManager and
	/// the HUD are locked, and it is kept for OnGetFocus.
	/// </summary>
	public void OnRequestLock(CrossPromo.StandardDelegate _callback)
	{
		this.onLockedCrossPromo = _callback;
		FocusManager.Lock(true);
		onLockedHUD(true);		
		this.onLockedCrossPromo();
	}

	/// <summary>
	/// Repeats the HUD lock and the stored callback, without calling FocusManager.Lock again.
	/// </summary>
	public void OnGetFocus()
	{
		onLockedHUD(true);		
		this.onLockedCrossPromo();
	}

	public void OnReleaseLock()
	{
		onLockedHUD(false);		
		FocusManager.Lock(false);
	}

	public static void Show(bool _show)
	{
		Debug.Log("CrossPromoWrapper: Show " + _show);
		CrossPromo.CrossPromo.SetState(_show ? CrossPromo.State.full : CrossPromo.State.standard);
	}
}
