// Stand-in for the i-mobile SDK plug-in: no spot ever fills; start and show report
// imobileSdkAdsSpotDidFail("spotId:reason") a frame later through SendMessage to the observer object.
using UnityEngine;

public class IMobileSdkAdsUnityPlugin
{
	static string s_Observer;

	// Test mode changes nothing when no ad fills.
	public static void setTestMode(bool test) { }

	public static void addObserver(string gameObjectName) { s_Observer = gameObjectName; }

	public static void registerFullScreen(string partnerId, string mediaId, string spotId) { }

	public static void start(string spotId) { Fail(spotId); }

	public static void show(string spotId) { Fail(spotId); }

	static void Fail(string spotId)
	{
		string observer = s_Observer;
		AdLater.Run(() =>
		{
			GameObject go = observer != null ? GameObject.Find(observer) : null;
			if (go != null) go.SendMessage("imobileSdkAdsSpotDidFail", spotId + ":NOT_DELIVERY_AD", SendMessageOptions.DontRequireReceiver);
		});
	}
}
