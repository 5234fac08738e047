// Stand-in for the Adfurikun movie interstitial plug-in: no movie is ever prepared; initializing
// reports NotPrepared and playing reports FailedPlaying, a frame later, through SendMessage
// ("MovieInterstitialCallback", [status, app id, error]) to the source object.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieInterstitialAdConfig
{
	public string iPhoneAppID;
	public string androidAppID;
}

public class AdfurikunMovieInterstitialUtility : MonoBehaviour
{
	public enum ADF_MovieStatus { NotPrepared, PreparedSuccess, StartPlaying, FinishedPlaying, FailedPlaying, adClose }

	public AdfurikunMovieInterstitialAdConfig config;

	GameObject m_Source;

	public bool isPreparedMovieInterstitial() { return false; }

	public void setMovieInterstitialSrcObject(GameObject source) { m_Source = source; }

	public void initializeMovieInterstitial() { Report(ADF_MovieStatus.NotPrepared, "no ad to prepare"); }

	public void playMovieInterstitial() { Report(ADF_MovieStatus.FailedPlaying, "not prepared"); }

	void Report(ADF_MovieStatus status, string error)
	{
		GameObject source = m_Source;
		string appId = config != null ? config.androidAppID : null;
		AdLater.Run(() => { if (source != null) source.SendMessage("MovieInterstitialCallback", new ArrayList { status, appId, error }, SendMessageOptions.DontRequireReceiver); });
	}
}
