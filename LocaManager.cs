using UnityEngine;

/// <summary>
/// Picks the language file from the device locale, falling back step by step to English.
/// </summary>
public class LocaManager : MonoBehaviour
{
	public static string systemLocale {get; protected set;}
	public static string activeLocale {get; protected set;}
	
	public static string baseFileName = "xml/loca_";
	public string editorLocale = "en";
	private static LocaManager instance;
	private static BrinozaTools.ILocaManager locaMgr;



	
	public LocaManager()
	{
		// Default before Awake, so a lookup of activeLocale before loading still reads "en".
		activeLocale = "en";
		instance = this;
	}

	public static void InitForEditor()
	{
		// call manually in editor
		instance.Awake();
	}

	public void Awake ()
	{
		locaMgr = BrinozaTools.ILocaManager.Instance();
		systemLocale = SystemLocaleWrapper.GetPreferredLocale();
		
		if(Application.isEditor)
		{
			// manual override in editor
			SetLocale(editorLocale);
		}
		else if(string.IsNullOrEmpty(systemLocale))
		{
			SetLocale(string.Empty); // results in 'en'
		}
		else 
		{
			// replace _ with - in locale string
			systemLocale = systemLocale.Replace('_', '-');
			
			// lower case
			systemLocale = systemLocale.ToLower();
			
			SetLocale(systemLocale);
		}

		// Must run after a locale is loaded, because the character set and FONT id come from it.
		FontManager.SetLocaChars(locaMgr.GetUsedCharacterSet(), GetString("FONT"));
	}

	
	public static string GetString(string _id)
	{
		if(_id == null || _id == string.Empty) 
		{
			Debug.LogError("empty loca id");
			return "ERROR";
		}

		// set default as default section if no section is specified
		if(_id.IndexOf('.') == -1)
		{
			// An id without a section is looked up in Default, e.g. "FONT" becomes "Default.FONT".
			_id = "Default." + _id;
		}
		
		string tmp = locaMgr[_id];
		
		if(tmp == null) 
		{
			// Missing texts show a visible marker instead of null.
			return "UNKNOWN_LOCA_" + _id;
		}

		tmp = tmp.Replace("%BREAK%", "\n" );
		return tmp;
	}

	public static bool Exists(string _id)
	{
		// set default as default section if no section is specified
		if(_id.IndexOf('.') == -1)
		{
			_id = "Default." + _id;
		}

		return locaMgr[_id] != null;
	}
	
	public static void SetLocale(string _locale)
	{
		activeLocale = _locale;
		TextAsset asset = null;
		do
		{
			// Tries the exact locale, then the language, then "en", e.g. "de-at", "de", "en"; an
			// empty request goes straight to "en".
			asset = Resources.Load<TextAsset>( baseFileName + activeLocale );
			if(asset != null) 
			{
				locaMgr.LoadFromText(asset.bytes);
				print("SetLocale: " + activeLocale + " (requested locale was: " + _locale + ")");
				return;
			}
			activeLocale = GetFallbackLanguage(activeLocale);
		}
		while(!string.IsNullOrEmpty(activeLocale));

		print("SetLocale: " + _locale + " not found!");
	}	
	
	private static string GetFallbackLanguage(string _language)
	{
		// "en" ends the chain, so a missing English file stops the loop with nothing loaded; an
		// empty request or language falls back to "en".
		if(_language == null || string.Equals(_language, "en")) return null;
		int i = _language.IndexOf('-');
		string lang = string.Empty;
		if(i <= 0)
		{
			lang = "en";
		}
		else 
		{
			lang = _language.Substring(0, i);
		}
		Debug.Log("LocaManager: GetFallbackLanguage(" + _language + "): " + lang);
		return lang;
	}
}
