// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): requests are taken but no ad ever
// fills; each load reports AdFailedToLoad a frame later.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public enum Gender { Unknown }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		readonly Dictionary<string, object> m_Targeting = new Dictionary<string, object>();

		public class Builder
		{
			readonly AdRequest m_Request = new AdRequest();

			Builder Set(string key, object value) { m_Request.m_Targeting[key] = value; return this; }

			public Builder AddTestDevice(string id) { return Set("testdevice:" + id, true); }
			public Builder AddKeyword(string keyword) { return Set("keyword:" + keyword, true); }
			public Builder SetGender(Gender gender) { return Set("gender", gender); }
			public Builder SetBirthday(DateTime birthday) { return Set("birthday", birthday); }
			public Builder TagForChildDirectedTreatment(bool tag) { return Set("childdirected", tag); }
			public Builder AddExtra(string key, string value) { return Set("extra:" + key, value); }
			public AdRequest Build() { return m_Request; }
		}
	}

#pragma warning disable 67	// no ad fills, so only AdFailedToLoad is ever raised
	public class BannerView
	{
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		bool m_bDestroyed;

		public BannerView(string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd(AdRequest request)
		{
			AdLater.Run(() => { if (!m_bDestroyed && AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs()); });
		}

		/// <summary>
		/// Does nothing in this stub; in the Google Mobile Ads plug-in, Show makes a hidden banner
		/// visible again.
		/// </summary>
		public void Show() { }

		// A destroyed banner raises no more events.
		public void Destroy() { m_bDestroyed = true; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		bool m_bDestroyed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request)
		{
			AdLater.Run(() => { if (!m_bDestroyed && AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs()); });
		}

		/// <summary>
		/// Always false here, because no load ever succeeds; in the plug-in it turns true once an
		/// interstitial has loaded.
		/// </summary>
		public bool IsLoaded() { return false; }

		public void Show() { }

		// A destroyed interstitial raises no more events.
		public void Destroy() { m_bDestroyed = true; }
	}
#pragma warning restore 67
}
