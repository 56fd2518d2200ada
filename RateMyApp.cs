/*
 * Holds inspector settings for a rating prompt: a start count, app ids for the free and full
 * editions on three stores, and store URL prefixes ending where an app id goes. RateMyAppWrapper
 * has only an empty constructor.
 */
using UnityEngine;

public class RateMyApp : MonoBehaviour
{
	static string key = "RateMyAppStarts";
	public int showRatePopupAfterNStarts = 10;
	public string appIdFreeIos = "YOUR_IOS_FREE_APP_ID";
	public string appIdFullIos = "YOUR_IOS_FULL_APP_ID";
	public string appIdFreeAmazon = "YOUR_AMAZON_FREE_APP_ID";
	public string appIdFullAmazon = "YOUR_AMAZON_FULL_APP_ID";
	public string appIdFreeGoogle = "YOUR_GOOGLE_FREE_APP_ID";
	public string appIdFullGoogle = "YOUR_GOOGLE_FULL_APP_ID";
	
	
	static string urlIosOld = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
	static string urlIos7 = "itms-apps://itunes.apple.com/app/id";
	static string urlAmazon = "http://www.amazon.de/gp/aw/cr/";
	static string urlGoogle = "https://play.google.com/store/apps/details?id=";
	static string urlIos = string.Empty;
	
	public void ShowReviewPopup(string _receiverObjectName)
	{
	}
}

public class RateMyAppWrapper
{
	public RateMyAppWrapper()
	{
	}
}
