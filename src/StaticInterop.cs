/*
 * Forwards calls by name to methods on the current Android activity, with each public wrapper
 * passing one fixed method name to CallAndroidMethod. The called method takes no arguments and any
 * return value is ignored.
 */
using UnityEngine;

public class StaticInterop {

	/// <summary>
	/// Gets the activity from UnityPlayer's static currentActivity field, invokes the named method,
	/// then disposes both Java references to release them.
	/// </summary>
	public static void CallAndroidMethod(string methodName) {
	    AndroidJavaClass mainClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject mainObject = mainClass.GetStatic<AndroidJavaObject> ("currentActivity");
	    mainObject.Call (methodName);
	    mainObject.Dispose ();
	    mainClass.Dispose ();
	}
	
	public static void AnalyticsEndless()
	{
		CallAndroidMethod ("analyticsEndless");
	}
	
	public static void AnalyticsStomped()
	{
		CallAndroidMethod ("analyticsStomped");
	}
	
	public static void AnalyticsTime()
	{
		CallAndroidMethod ("analyticsTime");
	}
	
	public static void AnalyticsFossil()
	{
		CallAndroidMethod ("analyticsFossil");
	}
	
	public static void AnalyticsLoadGame()
	{
		CallAndroidMethod ("analyticsLoadGame");
	}
	
	public static void AnalyticsSaveGame()
	{
		CallAndroidMethod ("analyticsSaveGame");
	}
	
	public static void ShowPopupAds()
	{
		CallAndroidMethod ("showPopupAds");
	}
	
	public static void ShowBannerAds()
	{
		CallAndroidMethod ("showBannerAds");
	}
	
	/// <summary>
	/// Stop maps to the activity's hideBannerAds method, so the Java side must define that name.
	/// </summary>
	public static void StopBannerAds()
	{
		CallAndroidMethod ("hideBannerAds");
	}
	
	public static void ShowAdsListApp()
	{
		CallAndroidMethod ("showAdsListApp");
	}
	
	public static void GetFacebookID()
	{
		CallAndroidMethod ("getFacebookID");
	}
	
	public static void CheckInternet()
	{
		CallAndroidMethod ("checkInternet");
	}
	
	public static void OnBackPressed()
	{
		CallAndroidMethod ("onBackPressed");
	}
}
