/*
 * Wraps the Adfurikun movie interstitial utility and turns its status callbacks into C# delegates.
 * Init must run first: it creates the utility on a new GameObject, gives it the platform app IDs,
 * names this object as the callback target and starts preparation if no ad is ready. Show plays an
 * ad only when one is prepared. MovieInterstitialCallback sends each reported status to its
 * delegate.
 */
using System;
using System.Collections;
using UnityEngine;

//--------------------------------------------------
// アドフリくんのマネージャー
//--------------------------------------------------
public class AdfurikunManager : MonoBehaviour {

	[NonSerialized]
	public	AdfurikunMovieInterstitialUtility	util;

    public delegate void notPreparedDelegate();
    public notPreparedDelegate                      notPreparedCallback;        // 「準備」に失敗したときのコールバック

    public delegate void preparedSuccessDelegate();
    public preparedSuccessDelegate                  preparedSuccessCallback;    // 「準備」が成功したときのコールバック

    public delegate void startPlayingDelegate();
    public startPlayingDelegate                     startPlayingCallback;       // 「広告再生」が開始したときのコールバック

    public delegate void finishedPlayingDelegate();
    public finishedPlayingDelegate                  finishedPlayingCallback;    // 「広告再生」が完了したときのコールバック

    public delegate void failedPlayingDelegate();
    public failedPlayingDelegate                    failedPlayingCallback;      // 「広告再生」に失敗したときのコールバック

    public delegate void adCloseDelegate();
    public adCloseDelegate                          adCloseCallback;            // 「動画が閉じられた時」のコールバック

    [SerializeField]
	private	string								iPhoneAppID;
	
    [SerializeField]
	private	string								androidAppID;


	public bool isPreparedMovieInterstitial
	{
		// Reads util directly, so it requires Init to have run; before that util is null.
		get { return util.isPreparedMovieInterstitial(); }
	}
	
	//================================
	// 初期化
	//--------------------------------
	public	void Init()
	{

		GameObject	adfMovieInterstitial = new GameObject("AdfurikunMovieInterstitialUtility");
		util	= adfMovieInterstitial.AddComponent<AdfurikunMovieInterstitialUtility>();
		// The config and app IDs are set before initializeMovieInterstitial is called below.
		util.config				= new AdfurikunMovieInterstitialAdConfig();
		util.config.iPhoneAppID	= iPhoneAppID;
		util.config.androidAppID= androidAppID;

		setSourceObject(gameObject); // コールバックのメッセージ送り先を指定

		// 準備ができていなければ初期化する
		if (!isPreparedMovieInterstitial)
		{
			util.initializeMovieInterstitial();
		}
	}
	//--------------------------------
	// 送り先のオブジェクトを指定
	//
	//	p_Obj	:送り先のオブジェクト
	void setSourceObject(GameObject p_Obj)
	{
		// A null target leaves the utility with no callback object.
		if( null == p_Obj )
			return;
		util.setMovieInterstitialSrcObject(p_Obj);
	}
	//--------------------------------
	// 広告を再生
	//--------------------------------
	public	void Show(adCloseDelegate p_Del = null)
	{
		// 再生できるように準備ができているか
		if (isPreparedMovieInterstitial)
		{
			// If no ad is prepared, Show does nothing, and p_Del is neither registered nor called.
			if(null != p_Del){
				// Each handler is for this ad alone; the close drops them once they have run.
				adCloseCallback += p_Del;
			}
			util.playMovieInterstitial();
		}
	}
	
	//--------------------------------
	// コールバック
	//--------------------------------
	public void MovieInterstitialCallback(ArrayList	vars)
	{
		// vars is expected to hold the status, a name and an error string in that order; other
		// types make these casts throw.
		AdfurikunMovieInterstitialUtility.ADF_MovieStatus	status	= (AdfurikunMovieInterstitialUtility.ADF_MovieStatus)vars[0];
		string name	= (string)vars[1];
		string err	= (string)vars[2];

		switch(status){
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.NotPrepared:
			// A status with no handler assigned is ignored, and its log line runs only when a
			// handler exists.
			if (null != notPreparedCallback)
			{
				notPreparedCallback();
				Debug.Log("広告　準備失敗");
			}
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.StartPlaying:
			if (null != startPlayingCallback)
			{
				startPlayingCallback();
				Debug.Log("広告　再生開始");
			}
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.FinishedPlaying:
			if (null != finishedPlayingCallback)
			{
				finishedPlayingCallback();
				Debug.Log("広告　再生完了");
			}
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.FailedPlaying:
			if (null != failedPlayingCallback)
			{
				failedPlayingCallback();
				Debug.Log("広告　再生失敗");
			}
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.PreparedSuccess:
			if (null != preparedSuccessCallback)
			{
				preparedSuccessCallback();
				Debug.Log("広告　準備完了");
			}
			break;
		case AdfurikunMovieInterstitialUtility.ADF_MovieStatus.adClose:
			if( null != adCloseCallback ){
				adCloseCallback();
				// The other delegates persist across ads; only this one is reset.
				adCloseCallback = null;
				Debug.Log("広告が閉じられた");
			}
			// On every close, even with no handler, the screen is forced back to portrait and
			// rotation to landscape or upside-down is turned off.
			Screen.orientation = ScreenOrientation.Portrait;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortraitUpsideDown = false;
			break;
		} // switch(status)
	}
}
