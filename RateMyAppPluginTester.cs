using UnityEngine;

public class RateMyAppPluginTester : MonoBehaviour
{
	private string message = "click to show rate popup";

	public void OnRateMyAppButtonResult(string _message)
	{
		message = _message;
	}


#if UNITY_ANDROID
	protected void OnGUI()
	{
		if(!string.IsNullOrEmpty(message))
		{
			bool clicked = GUI.Button(new Rect(100, 200, 400, 50), "rate my app status: " + message);
			
			if(clicked)
			{
				RateMyApp rateMyApp = (RateMyApp)FindObjectOfType(typeof(RateMyApp));
				rateMyApp.ShowReviewPopup("RateMyAppPluginTester");
			}
 	   	}
	}   	
#endif
}
