// Helper of the ad SDK stand-ins (GoogleMobileAds, Adfurikun, i-mobile): runs their reports one frame
// later, from a hidden object kept across scene loads.
using System;
using System.Collections;
using UnityEngine;

class AdLater : MonoBehaviour
{
	static AdLater s_Runner;

	public static void Run(Action report)
	{
		if (s_Runner == null)
		{
			GameObject go = new GameObject("AdSdkStandIn");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			s_Runner = go.AddComponent<AdLater>();
		}
		s_Runner.StartCoroutine(NextFrame(report));
	}

	static IEnumerator NextFrame(Action report)
	{
		yield return null;
		report();
	}
}
