using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;



public class FlurryHandler : MonoBehaviour
{
	[HideInInspector] public static FlurryHandler instance;
	public static string key;

	public string apiKey;
	public string apiKeyFree;
	public string apiKeyAndroidGoogle;
	public string apiKeyAndroidGoogleFree;
	public string apiKeyAndroidAmazon;
	public string apiKeyAndroidAmazon2;
	public string apiKeyAndroidAmazonFree;
		
	[DllImport("__Internal")] private static extern void _Flurry_startSession(string appName);
	[DllImport("__Internal")] private static extern void _Flurry_trackEvent(string eventName);
	[DllImport("__Internal")] private static extern void _Flurry_trackEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")] private static extern void _Flurry_startTimedEvent(string eventName);
	[DllImport("__Internal")] private static extern void _Flurry_startTimedEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")] private static extern void _Flurry_endTimedEvent(string eventName);
	
	private bool flurryActive;
	private string tmpKeys, tmpObjects;
	private bool sessionActive;
	private Dictionary<string, int> dict = new Dictionary<string, int>();	


	public void Awake()
	{
		instance = this;
		flurryActive = false;
		
		Debug.Log("Flurry Awake: GOOGLE FREE");
		key = apiKeyAndroidGoogleFree;
		flurryActive = true;

		StartSession();
	}





	private void OnApplicationPause(bool _pause)
	{
		if(!_pause)
		{
			StartSession();
		}
		else 
		{
			EndSession();
		}
	}

	private void StartSession()
	{
		if(!flurryActive) 
		{
			Debug.Log("Flurry StartSession: flurryActive = false");
			return;
		}

		Debug.Log("Flurryhandler.StartSession");
		sessionActive = true;		
		
		this.cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");

		if(flurryActive)
		{
			using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using( AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity") )
				{
					FlurryHandler.instance.cls_FlurryAgent.CallStatic( "init", obj_Activity, FlurryHandler.key);
					FlurryHandler.instance.cls_FlurryAgent.CallStatic( "onStartSession", obj_Activity );
				}
			}
		}
	}

	void OnDestroy()
	{
		EndSession();
	}

	private void EndSession()
	{
		if(!flurryActive || !sessionActive) 
		{
			Debug.Log("Flurry EndSession: flurryActive: " + flurryActive + " sessionActive: " + sessionActive);
			return;
		}

		Debug.Log("Flurry EndSession: flurryActive = false");
		
		Dictionary<string, string> _params = new Dictionary<string, string>();
		foreach(KeyValuePair<string, int> kvp in dict)
		{
			_params.Add(kvp.Key, kvp.Value.ToString());
		}
		
		LogEvent ("Close", _params);
		sessionActive = false;

		using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using( AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity") )
			{
				FlurryHandler.instance.cls_FlurryAgent.CallStatic( "onEndSession", obj_Activity );
			}
		}
		// StartSession makes a new one.
		cls_FlurryAgent.Dispose();
	}


	public static void AddSessionEvent(string _name, int _num, bool _overwriteNum)
	{
		if(!instance.flurryActive || !instance.sessionActive) return;
		int curval = 0;
		if(instance.dict.TryGetValue(_name, out curval))
		{
			instance.dict.Remove(_name);
		}
		instance.dict.Add(_name, _overwriteNum ? _num : curval + _num);
	}




	public static void LogEvent(string _eventName)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}
		
		instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>( "logEvent", _eventName);
	}

	public static void LogEvent(string _eventName, string _key, string _value)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			Debug.Log("Flurry LogEvent: flurryActive: " + instance.flurryActive + " sessionActive: " + instance.sessionActive);
			return;
		}

		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params.Add(_key, _value);
		LogEventAndroid(_eventName, _params, false);
	}

	public static void LogEvent(string _eventName, Dictionary<string, string> _params)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}
#if UNITY_ANDROID
		LogEventAndroid(_eventName, _params, false);
#endif
	}

	public static void StartTimedEvent(string _eventName)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}
		
		instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>( "logEvent", _eventName, true);
	}

	public void StartTimedEvent(string _eventName, string _key, string _value)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}

		Dictionary<string, string> _params = new Dictionary<string, string>();

		_params.Add(_key, _value);
		
		LogEventAndroid(_eventName, _params, true);
	}

	public static void StartTimedEvent(string _eventName, Dictionary<string, string> _params)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}
		LogEventAndroid(_eventName, _params, true);
	}
	
	public static void EndTimedEvent(string _eventName)
	{
		if(!instance.flurryActive || !instance.sessionActive) 
		{
			return;
		}
		instance.cls_FlurryAgent.CallStatic( "endTimedEvent", _eventName );
	}
	
	
	private static void ParseParameters(Dictionary<string, string> _params)
	{
		instance.tmpKeys = String.Empty;
		instance.tmpObjects = String.Empty;
		
		foreach(KeyValuePair<string, string> kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value + "|";
		}
	}

	private static void ParseIntParameters(Dictionary<string, int> _params)
	{
		instance.tmpKeys = String.Empty;
		instance.tmpObjects = String.Empty;
		
		foreach(KeyValuePair<string, int> kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value + "|";
		}
	}
	
	private AndroidJavaClass cls_FlurryAgent;

	static void LogEventAndroid( string eventId, Dictionary<string, string> parameters, bool timed ) 
	{
		
		
		using( AndroidJavaObject obj_HashMap = new AndroidJavaObject("java.util.HashMap") ) 
		{
			IntPtr method_Put = AndroidJNIHelper.GetMethodID( obj_HashMap.GetRawClass(), "put", 
			                                                 "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			
			object[] args = new object[2];
			
			foreach( KeyValuePair<String, String> kvp in parameters ) 
			{
				using( AndroidJavaObject k = new AndroidJavaObject( "java.lang.String", kvp.Key ) ) 
				{
					using( AndroidJavaObject v = new AndroidJavaObject( "java.lang.String", kvp.Value ) ) 
					{
						args[0] = k;
						args[1] = v;
						
						AndroidJNI.CallObjectMethod( obj_HashMap.GetRawObject(), method_Put, AndroidJNIHelper.CreateJNIArgArray(args) );
					}
				}
			}
			
			instance.cls_FlurryAgent.CallStatic<AndroidJavaObject>( "logEvent", eventId, obj_HashMap, timed );
		}
		
	}
}
