using UnityEngine;

public class SystemLocaleWrapper : MonoBehaviour
{

	public static string GetPreferredLocale()
	{
		if(Application.isEditor)
		{
			return "de";
		}
		
		#if UNITY_ANDROID && !UNITY_EDITOR
		using(AndroidJavaClass cnv_Locale = new AndroidJavaClass("java.util.Locale"))
		{				
			using(AndroidJavaObject obj_Locale = cnv_Locale.CallStatic<AndroidJavaObject>("getDefault"))
			{
				return obj_Locale.Call<string>("toString");			
			}
		}		
		#else 
		return null;
		#endif
	}
}
