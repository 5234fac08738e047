/*
 * Runs the in-game scene. Start finds the tagged root objects, gives the fade screens to the
 * shared mapManager, adds a timer and asks mapManager to build the first zone; after that, Update
 * redraws distance, remaining bars, zone markers, play time and the send button each frame. Retry
 * tears the stage objects down and rebuilds the stage. Continue keeps the player and resets its
 * state; in endless and ranking modes it also rebuilds the current zone from the bar the player
 * reached, then plays a countdown before play resumes. Result-screen buttons go through
 * onButtonDidPush, which ignores pushes while m_bTouch is false; each window switch slides the
 * visible info bar out and the target bar in, then swaps the windows. mapManager.s_bReady is
 * cleared during these transitions, and Continue sets it again as its last step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene behaviour derived from SceneBase; its public static fields are assigned here and read
/// elsewhere through the class name.
/// </summary>
public class scn_game : SceneBase {
	public static string s_Tag = "scn_game";

	/// <summary>
	/// These seven roots are filled in Start by tag lookup and stay null until Start has run.
	/// </summary>
	public	static	GameObject				uiRoot;							//!< オブジェクトプール.
	public	static	GameObject				uiRootTop;						//!< オブジェクトプール.
	public	static	GameObject				uiRootBottom;						//!< オブジェクトプール.
	public	static	GameObject				gameRoot;							//!< Playerやバーオブジェクトの親
	public	static	GameObject				gameRootTop;						//!< Playerやバーオブジェクトの親
	public	static	GameObject				gameRootBottom;						//!< Playerやバーオブジェクトの親
	/// <summary>
	/// Retry and Continue reset its local position to zero and destroy its children; Continue then
	/// moves it to Y 80 before building bars.
	/// </summary>
	public	static	GameObject				screenRoot;						//!< 背景の親
public UIRoot UIRoot;
public GameObject GUILayer;
public GameObject WorldLayer;
public GameObject DialogLayer;
public GameObject scrollView;
public GameObject prefDialogAlert;
public GameObject prefDialogYesNo;
public GameObject prefDialogCustom;
	public	static	GameObject				ScreenAlign_game;

	/// <summary>
	/// Its UISprite shows the sprite named zone plus a two-digit zone number; see ZoneName_Update.
	/// </summary>
	public	GameObject				zonename;
	/// <summary>
	/// milenum and nextnum are redrawn by def.DrawNumber every frame, with 5 and 3 digits.
	/// </summary>
	public	GameObject				milenum;
	public	GameObject				nextnum;
	public	GameObject				ranknum;
	/// <summary>
	/// Shows lives minus one; Retry re-activates its parent object.
	/// </summary>
	public	GameObject				lifenum;
	/// <summary>
	/// Must hold one child per zone named marker_ plus def.Zone_GetString(i), each with an Animator
	/// and a Background child carrying a UISprite, because Marker_Update finds them by these names.
	/// </summary>
	public	GameObject				marker_root;					//!< ステージマークの親
	/// <summary>
	/// Used from round 2 on, when it is moved onto the current zone's marker.
	/// </summary>
	public	GameObject				marker_star;					//!< ステージマークの星

	public	UILabel				username_label;				//!< ユーザー名

	public	GameObject				oneup;							//!< 1upオブジェクト

	public	GameObject				time_MilliSecond;				//!< プレイ時代（ミリ秒）
	public	GameObject				time_Second;					//!< プレイ時間（秒）
	public	GameObject				time_Minute;					//!< プレイ時間（分）

	public	static	GameObject				miss_Effect;					//!< ミス時のエフェクト

	/// <summary>
	/// The four result buttons are hidden in Start and again in Retry.
	/// </summary>
	public	GameObject				btn_trpy;						//!< リザルトボタン(トロフィー)
	public	GameObject				btn_help;						//!< ヘルプボタン
	public	GameObject				btn_backtitle;					//!< タイトルボタン
	public	GameObject				btn_hm;							//!< HMボタン
	/// <summary>
	/// Its children are the info bars that InfoBar_Out slides out; a child is considered only if it
	/// has a child named root.
	/// </summary>
	public	GameObject				wndbar;							//!< リザルト（上）ウィンドウ

	public	GameObject				sgn_uspn;						//!< NEWタグ

	public	LifeGage				lifegage;						//!<  ライフゲージ

	public	static	GameObject		record;							//!< バトンしたら作るタグエフェクト
	/// <summary>
	/// Incremented by each Retry and never reset in this class; as a static field it keeps its
	/// value across scene loads.
	/// </summary>
	public	static	int				s_nRetryCount;					//!< リトライ回数

	/// <summary>
	/// Each infobar_X_anim must sit on the same bar as infobar_X_animevent, because the code sets a
	/// trigger on one and waits for bAnimEnd on the other.
	/// </summary>
	public	Animator				infobar_result_anim;			//!< リザルトアニメーター
	public	Animator				infobar_ranking_anim;			//!< ランキングアニメーター
	public	Animator				infobar_record_anim;			//!< レコードトアニメーター
	public	Animator				infobar_help_anim;				//!< ヘルプトアニメーター

	public	AnimationEvent			infobar_result_animevent;		//!< リザルトアニメーター
	public	AnimationEvent			infobar_ranking_animevent;		//!< ランキングアニメーター
	public	AnimationEvent			infobar_record_animevent;		//!< レコードトアニメーター
	public	AnimationEvent			infobar_help_animevent;			//!< ヘルプトアニメーター

	/// <summary>
	/// fadeScreen covers loading and transitions and is the parent of the loading objects;
	/// fadeGameScreen is faded in on retry. Start hands both to mapManager.
	/// </summary>
	public	Fade					fadeGameScreen;					//!< フェイド
	public	Fade					fadeScreen;						//!< フェイド

	/// <summary>
	/// Needs a BoxCollider; SendButton_Update enables it and dims its child widgets every frame.
	/// </summary>
	public	UIButton				btn_send;						//!< 送信ボタン

	/// <summary>
	/// Added as a component in Start, reset by Retry and unpaused by Continue; DrawPlayTime reads
	/// its minute, second and millisecond values.
	/// </summary>
	public	static	MeasureTime				timeMeasure;					//!< ゲーム中時間計

	/// <summary>
	/// Input gate for onButtonDidPush. Each window switch, upload and send clears it at its start
	/// and sets it again when it ends, so a push made during a transition is dropped.
	/// </summary>
	private		bool					m_bTouch = false;				//!< タッチ
	public		bool					bTouch { get { return m_bTouch; } set { m_bTouch = value; } }
	// ゲームシーンフラグ
	public	static bool					s_bContinued;					//!< コンテニューをしたか
	public	static bool					s_bInterstitialShow;			//!< インタースティシャル広告を表示したか
	/// <summary>
	/// While true, DrawPlayTime leaves the time display unchanged; Start, Retry and BackTitle_Exec
	/// clear it.
	/// </summary>
	public	static bool					s_bGameOver;					//!< ゲームオーバーか
	/// <summary>
	/// Start assigns it before its first yield, so it is set before the first Update reads it.
	/// </summary>
	private	mapManager				m_MapMan;						//!< ゲーム
	/// <summary>
	/// Keeps the first build to a single run through StagePlay or the debug buttons; Retry sets it
	/// again after rebuilding.
	/// </summary>
	private	bool					m_bInitialized_MapMan = false;	//!< ゲームに入ったら
/// <summary>
/// m_ZoneNum is the debug window's text and m_nZoneNum its parsed value. The initial "0" lets
/// StagePlay build zone 0 on the first call; both are cleared after a build, and Continue
/// overwrites m_nZoneNum with the current zone.
/// </summary>
private		int						m_nZoneNum = 0;
	private		string					m_ZoneNum = "0";

	/// <summary>
	/// The window switches show and hide it without a null check, so it must exist before any
	/// result button is pushed.
	/// </summary>
	public	static	GameObject				wnd_Result;						//!< リザルトウィンドウ
	/// <summary>
	/// These three windows are created on first open, then only hidden and shown again; Retry
	/// destroys them together with wnd_Result.
	/// </summary>
	public	GameObject				wnd_Ranking;					//!< リザルトウィンドウ
	public	GameObject				wnd_Record;						//!< リザルトウィンドウ
	public	GameObject				wnd_Help;						//!< リザルトウィンドウ

	/// <summary>
	/// Set when a score can be sent; Send_Exec stops its pulsing tween.
	/// </summary>
	private	GameObject				m_SendButton;					//!< 送信ボタン

	/// <summary>
	/// Positions and sizes of the two debug windows; each GUI pass writes them back, so a dragged
	/// window keeps its place.
	/// </summary>
	private	Rect					m_TestCreateStageRect	= new Rect(0f, 0f, 320f, 480f);
	private	Rect					m_TestScrollRect		= new Rect(0f, 0f, 320f, 480f);

	/// <summary>
	/// Compared by position with GeneralData.intValue of the pushed object: Back_Title is 0,
	/// HappyMeal 1 and so on up to Send at 9. Inserting or reordering members changes what each
	/// button does.
	/// </summary>
	public enum eButton
	{
		Back_Title,
		HappyMeal,
		Record,
		Ranking,
		Back_Ranking,
		Back_Record,
		Help,
		Back_Help,
		UpLoad,
		Send,
	};

	//--------------------------------------------------------------------------------------------------------------------
	// 関数
	//--------------------------------------------------------------------------------------------------------------------
	//---------------------------------------------------------------------------
	/*! @brief		開始処理.

	開始処理
	*/
	//---------------------------------------------------------------------------
	IEnumerator Start()
	{
		// def.Scene_Init runs as its own coroutine; Start does not wait for it.
		StartCoroutine( def.Scene_Init() );
		// The debug windows are added only when def.c_bDebug is set, while OnDestroy removes them
		// in every case.
		if ( def.c_bDebug ) {
			TADebug.Create();
			TADebug.GUIDrawDelegateAppend( "Create Stage", onGuiCreateStageTest );
			TADebug.GUIDrawDelegateAppend( "Scroll Test", onGuiDrawScrollTest );
		}

		s_bGameOver = false;

		// Each root must carry its tag in the scene; Retry and Continue walk the children of
		// screenRoot and gameRoot.
		uiRoot			= GameObject.FindGameObjectWithTag("uiRoot");
		uiRootTop		= GameObject.FindGameObjectWithTag("uiRootTop");
		uiRootBottom	= GameObject.FindGameObjectWithTag("uiRootBottom");
		gameRoot		= GameObject.FindGameObjectWithTag("gameRoot");
		gameRootTop		= GameObject.FindGameObjectWithTag("gameRootTop");
		gameRootBottom	= GameObject.FindGameObjectWithTag("gameRootBottom");
		screenRoot		= GameObject.FindGameObjectWithTag("screenRoot");

		m_bTouch = true;

		btn_backtitle.SetActive(false);
		btn_hm.SetActive(false);
		btn_trpy.SetActive(false);
		btn_help.SetActive(false);

		// The fade screens are handed to mapManager here, before any stage is built.
		GameObject	a_Obj	= mapManager.instance.gameObject;
		m_MapMan	= a_Obj.GetComponent<mapManager>();
		m_MapMan.fadeScreen		= fadeScreen;
		m_MapMan.fadeGameScreen	= fadeGameScreen;

		// Added at runtime, so the timer exists only once Start has run.
		timeMeasure	= gameObject.AddComponent<MeasureTime>();				//!< 時間計

		username_label.text	= UserProfile.s_UserName;

		// On a fresh scene m_ZoneNum is still "0", so this starts building zone 0.
		StagePlay();

		// ローディングができるまで待つ
		while ( m_MapMan.loading == null ) {
			// Polls once per frame; the reparenting and the life display below wait until
			// mapManager exposes its loading object.
			yield return	0;
		}

		// The loading object is moved under the fade screen and its scale is then set back to one.
		GameUtils.AttachChild(fadeScreen.gameObject, m_MapMan.loading.gameObject);
		m_MapMan.loading.transform.localScale	= Vector3.one;

		// With nLife 3 the display reads 2.
		def.DrawNumber( lifenum, 1, m_MapMan.m_Player.nLife - 1, "num_m", false );	//!< 残機

		ZoneName_Update();

		yield return	0;
	}

	/// <summary>
	/// Removes the debug delegates so the debug window stops calling into this destroyed scene.
	/// </summary>
	void OnDestroy()
	{
		TADebug.GUIDrawDelegateRemove( onGuiCreateStageTest );
		TADebug.GUIDrawDelegateRemove( onGuiDrawScrollTest );
	}

	//---------------------------------------------------------------------------
	/*! @brief		更新.

	更新
	*/
	//---------------------------------------------------------------------------
	void Update()
	{
		// Mileage is redrawn every frame with 5 digits.
		def.DrawNumber( milenum, 5, m_MapMan.nMile, "num_m", true );

		// At a checkpoint the next-bar counter reads 0 instead of the remaining bar count.
		if ( m_MapMan.m_bCheckPoint ) {
			def.DrawNumber( nextnum, 3, 0, "num_s", true );
		} else {
			def.DrawNumber( nextnum, 3, m_MapMan.remainingBarCount, "num_s", true );
		}

		Marker_Update();
		DrawPlayTime();
		SendButton_Update();
	}

	//---------------------------------------------------------------------------
	/*! @brief		ステージを再生する（初回初期化）.

	ステージを再生する（初回初期化）
	*/
	//---------------------------------------------------------------------------
	public void StagePlay()
	{
		// Runs only before the first build and only while m_ZoneNum is non-empty; the debug Create
		// buttons use the same checks.
		if ( !m_bInitialized_MapMan ) {
			if ( !string.IsNullOrEmpty( m_ZoneNum ) ) {
				if ( m_MapMan == null ) {
					m_MapMan = mapManager.instance;
				}
				// Started without waiting. This call passes the scroll view, while the debug
				// buttons and Retry pass null.
				StartCoroutine( m_MapMan.PlayGameReady( m_nZoneNum, false, scrollView ) );
				// Clearing both zone fields means later calls find nothing to build.
				m_ZoneNum = string.Empty;
				m_nZoneNum = 0;

				m_bInitialized_MapMan = true;
				def.c_bDebugScroll = false;
			}
		}
	}

	//---------------------------------------------------------------------------
	/*! @brief		リトライ処理.

	リトライ処理
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Retry()
	{
		// Waits half a second, covers the screen, then rebuilds the stage behind the fade.
		yield return new WaitForSeconds( 0.5f );

		if ( fadeScreen != null ) {
			fadeScreen.FadeOut(def.c_LoadingColor, 0, true);
		}
		yield return 0;

		// The life gauge scale is restored here, before m_Player is cleared below.
		if(m_MapMan.m_Player.lifegage != null) m_MapMan.m_Player.lifegage.transform.localScale = Vector3.one;	//!< ライフゲージ表示

		s_bGameOver = false;

		fadeGameScreen.FadeIn(new Color(0f, 0f, 0f, 1f), 0);

		Commentary.Create(scrollView);					//!< 解説文初期化

		SoundHelper.instance.StopAll();

		// Input and mapManager readiness stay off until the rebuild has finished.
		m_bTouch = false;
		mapManager.s_bReady = false;

		// The next open of each destroyed window creates it again from its prefab.
		if ( wnd_Ranking  != null ) { Destroy( wnd_Ranking.gameObject );}	//!< ランキングウィンドウ削除
		if ( wnd_Record   != null ) { Destroy( wnd_Record.gameObject );	}	//!< 記録ウィンドウ削除
		if ( wnd_Result   != null ) { Destroy( wnd_Result.gameObject );	}	//!< リづるとウィンドウ削除
		if ( wnd_Help     != null ) { Destroy( wnd_Help.gameObject );	}	//!< ヘルプウィンドウ削除
		btn_backtitle.SetActive(false);
		btn_hm.SetActive(false);
		btn_trpy.SetActive(false);
		btn_help.SetActive(false);

		lifenum.transform.parent.gameObject.SetActive(true);									//!< 残機

		timeMeasure.Init();							//!< 時間計リセット

		// オブジェクト削除
		screenRoot.transform.localPosition = Vector3.zero;

		// Destroy takes effect at the end of the frame, so childCount and the child indices do not
		// change while this loop runs.
		for ( int i = 0 ; i < screenRoot.transform.childCount ; i++ ) {
			GameObject Object = screenRoot.transform.GetChild( i ).gameObject;
			Destroy( Object );
		}

		int nMax = gameRoot.transform.childCount;

		// Only gameRoot children tagged as background are removed; its other children stay.
		for ( int i = 0 ; i < nMax ; i++ ) {
			GameObject   Object = gameRoot.transform.GetChild( i ).gameObject;

			// 背景削除
			if ( Object.tag == Bg.s_Tag ) {
				Destroy( Object );
			}
		}

		if ( m_MapMan.m_Mist != null ) {
			Destroy( m_MapMan.m_Mist.gameObject );
		}

		// These references are cleared and bRetry is set before PlayGameReady is started below.
		m_MapMan.barRoot			= null;
		m_MapMan.m_Player			= null;
		m_MapMan.m_ZoneList			= null;
		m_MapMan.bRetry				= true;
		s_nRetryCount ++;

		// Waits for the stage to be fully built before zone name, markers and input are restored.
		// m_nZoneNum is still the value set before retry.
		yield return StartCoroutine(m_MapMan.PlayGameReady(m_nZoneNum, false, null));

		// Cleared in the same way as after the first build.
		m_ZoneNum = string.Empty;
		m_nZoneNum = 0;

		// The zone name and markers are redrawn only after the rebuild coroutine has finished.
		ZoneName_Update();
		Marker_Update();

		m_bInitialized_MapMan = true;
		m_bTouch = true;

		// Commentary was recreated earlier in this method; Init and Resume start it once input is
		// back.
		Commentary.instance.Init();
		Commentary.instance.Resume();

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		コンティニュー.

	コンティニュー
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Continue()
	{
		m_nZoneNum = m_MapMan.nZoneNum;			// 現在のゾーンでコンテニューしたいから

		m_MapMan.bContinue = true;

		if ( fadeScreen != null ) {
			fadeScreen.FadeOut(def.c_LoadingColor, 0, true);
		}

		yield return	0;

		// ひよこはかた用に
		if(def.isBurarinpic){
			// In Burarinpic mode, only enemies flagged bMiss are destroyed before the stage
			// resumes.
			List<Enemy> enemey = m_MapMan.Enemy_AllGet();
			for(int i = enemey.Count - 1; i >= 0; i--){
				Enemy curEnemy = enemey[i];
				if(curEnemy.bMiss){
					Destroy(curEnemy.gameObject);	//!< 消えていても表示上重なるから
				}
			}
		}

		Commentary.Create(scrollView);					//!< 解説文初期化

		SoundHelper.instance.StopAll();

		m_bTouch = false;
		mapManager.s_bReady = false;

		// エンドレスジャーニーやランキングの場合ゾーン作成をしないとならないよ
		if(def.isEndlessJourney || def.isRanking){
			// オブジェクト削除
			screenRoot.transform.localPosition = Vector3.zero;

			// In endless and ranking modes only, the zone is torn down here and rebuilt below;
			// other modes keep the stage as it is.
			for ( int i = 0 ; i < screenRoot.transform.childCount ; i++ ) {
				GameObject   Object = screenRoot.transform.GetChild( i ).gameObject;

				// The child tagged as the player is kept, because its state is reset and reused
				// further down.
				if ( Object.tag != Player.eTag ) {
					Destroy( Object );
				}
			}

			int nMax = gameRoot.transform.childCount;

			for ( int i = 0 ; i < nMax ; i++ ) {
				GameObject   Object = gameRoot.transform.GetChild( i ).gameObject;

				// 背景削除
				if ( Object.tag == Bg.s_Tag ) {
					Destroy( Object );
				}
			}

			m_MapMan.barRoot			= null;
			m_MapMan.m_ZoneList			= new List<zoneData>();

			// The list gets one empty zoneData slot per zone (def.c_nAllZoneNum), so
			// m_ZoneList[m_nZoneNum] can be indexed once the zone data is loaded.
			for ( int i = 0 ; i < def.c_nAllZoneNum ; i++ ) {
				m_MapMan.m_ZoneList.Add( new zoneData() );
			}
		}


		// A new loading prefab sits under the fade screen during the rebuild and is destroyed
		// after the fade-in.
		loading				a_Loading	= ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "Loading", ResourceManager.eGroup.EXTERNAL, Vector3.zero).GetComponent<loading>();

		GameUtils.AttachChild(fadeScreen.gameObject, a_Loading.gameObject);

		a_Loading.ReadiNess_Continue();
		// 復帰時はゾーンを本来の位置に戻しながらバー作成
		if ( def.isEndlessJourney || def.isRanking ) {
			// 到着バーのIDから中身を作る.
			m_MapMan.nBarCount_All	= m_MapMan.m_Player.nArrival_BarNum;
			// bBeginAndRound1 sets the zone bar count to 0; otherwise it starts at
			// def.c_nStartBarNum.
			if ( m_MapMan.bBeginAndRound1 ) {
				m_MapMan.nBarCount_Zone = 0;
			} else {
				m_MapMan.nBarCount_Zone = def.c_nStartBarNum;
			}
			// Bar creation restarts from the bar the player reached, and the position counter is
			// reset to 0.
			m_MapMan.nCreateCount	= m_MapMan.m_Player.nArrival_BarNum;
			m_MapMan.nCreateCount_ForPos	= 0;

			// screenRoot is moved to Y 80 before the bar root is created.
			CSTransform.SetPos_Y( screenRoot.transform, 80, true );
			m_MapMan.BarRoot_Create();
		}

		yield return	0;

		Player	a_Player	=	m_MapMan.m_Player;

		if ( def.isEndlessJourney || def.isRanking ) {
			// The player goes back under screenRoot at its origin with unit scale, and both held
			// bars point to BarData.instance until PlayerData_Set runs.
			a_Player.transform.parent			= screenRoot.transform;
			a_Player.transform.localPosition	= Vector3.zero;
			a_Player.transform.localScale		= Vector3.one;
			a_Player.catchBar_Front			= BarData.instance;
			a_Player.catchBar_Back			= BarData.instance;
		}

		def.DrawNumber( lifenum, 1, m_MapMan.m_Player.nLife - 1, "num_m", false );	//!< 残機

		// Clears the player's per-attempt state: touch time, hand angles, movement, power back to
		// maximum, streak counters, and the miss, dead, attack and animation flags.
		a_Player.fTouchTime					= 0f;
		a_Player.bOneHand						= false;
		a_Player.nMoveHand						= 0;
		a_Player.nPower						= Player.s_nPowerMax;
		a_Player.nContinuityCount				= 0;
		a_Player.nContinuitySkip				= 0;
		a_Player.fTouchTime					= 0f;
		a_Player.m_fHand_Euler_FrontBar		= 0;
		a_Player.m_fHand_Euler_BackBar			= 0;
		a_Player.m_BasePos					= Vector3.zero;
		a_Player.m_fStart_X					= 0;
		a_Player.bStop							= false;
		a_Player.m_bAnimation					= false;
		a_Player.m_bManHit						= false;
		a_Player.m_bAnimWait					= false;
		a_Player.bMiss							= false;
		a_Player.bNewRecord					= false;
		a_Player.bDead							= false;
		a_Player.bAttack						= false;
		// Clears the end flag of the body's animation so it starts false again.
		a_Player.null_body.GetComponent<AnimationEvent>().bAnimEnd = false;

		// Items picked up in this stage are removed from the end of the list. Example: with 7
		// items, 2 of them from this stage, RemoveRange(5, 2) leaves 5, and nItemGetCount also
		// drops by 2.
		if ( a_Player.nItemGetCount_Stage > 0 ) {
			// ステージ検中に取ったアイテムを削除
			int nRemoveBegin	= a_Player.m_GetItemList.Count - a_Player.nItemGetCount_Stage ;
			a_Player.m_GetItemList.RemoveRange( nRemoveBegin, a_Player.nItemGetCount_Stage );

			a_Player.nItemGetCount				-= a_Player.nItemGetCount_Stage;
			a_Player.nItemGetCount_Stage		= 0;
		}

		// The three triggers are set one frame apart, so each reaches the animator on its own
		// frame.
		a_Player.animator.SetTrigger("moveMotion");
		yield return	0;

		a_Player.animator.SetTrigger("neutral");
		yield return	0;

		a_Player.animator.SetTrigger("idleMotion");

		// ゲームモードとして開始
		if ( def.isEndlessJourney || def.isRanking ) {
			// Zone data, bars and background are built in sequence, and each step is awaited
			// before the next one starts.
			yield return	StartCoroutine(m_MapMan.ZoneDataLoad(m_nZoneNum, mapManager.s_nRound, 2));
			yield return	StartCoroutine(m_MapMan.BarCreate_Wait());
			// ゾーン作成
			m_MapMan.ScreenRoot_Set();
			yield return	StartCoroutine( m_MapMan.BGCreate_Wait() );		//!< 背景作成待ち

			//背景位置が飛んでいるのでリセット.
			m_MapMan.m_ZoneList[m_nZoneNum].BgData.ScrollSet( 0f, -353f );
			// The scroll step is computed again from the current zone's scroll speed.
			float	a_fScrollSpeed = m_MapMan.GetZoneData( m_MapMan.nZoneNum ).fScrollSpeed;
			m_MapMan.scrollMove_X = m_MapMan.ScrollMoveValue_Get( a_fScrollSpeed );
			// The background panel is turned back on once its scroll is reset.
			m_MapMan.m_ZoneList[m_nZoneNum].BgData.panel.enabled = true;
		}

		//!< 霧いたら消しちゃう
		if ( m_MapMan.m_Mist != null ) {
			Destroy( m_MapMan.m_Mist.gameObject );
			m_MapMan.Mist_Create( m_MapMan.nZoneNum ); //ゾーンごとに霧
		}

		// ゲームモードとして開始
		if ( def.isEndlessJourney || def.isRanking ) {
			// Endless and ranking modes pass null to PlayerData_Set, Burarinpic passes
			// catchBar_Back, and other modes skip the call.
			m_MapMan.PlayerData_Set(null);
		} else if ( def.isBurarinpic ) {
			m_MapMan.PlayerData_Set(a_Player.catchBar_Back);
		}

		StartCoroutine( a_Player.TouchUp_Animation() );

		yield return	new WaitForSeconds( 0.2f );

		Marker_Update();
		if(def.isBurarinpic){
			// ぶらりんぴっく、2回目はなんかはやいから
			yield return	new WaitForSeconds( 1f );
		}

		// The screen is uncovered over 0.1 seconds, then the loading object is removed.
		fadeScreen.FadeIn(Color.black, 0.1f);

		Destroy( a_Loading.gameObject );
		yield return new WaitForSeconds(0.1f);

		// スタートのカウントイベント生成
		string a_PrefName = string.Empty;
		// Prefab and trigger are paired by mode: readygo with go for endless and ranking, try with
		// 2ndTry for Burarinpic.
		if ( def.isEndlessJourney || def.isRanking ) {
			a_PrefName = "readygo";
		} else if (def.isBurarinpic) {
			a_PrefName = "try";
		}

		GameObject	a_Object		= ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + a_PrefName, ResourceManager.eGroup.EXTERNAL, Vector3.zero);
		a_Object.transform.parent		= gameRoot.transform;
		a_Object.transform.localScale	= Vector3.one;
		string a_Trigger = string.Empty;
		if ( def.isEndlessJourney || def.isRanking ) {
			a_Trigger = "go";
		} else if (def.isBurarinpic) {
			a_Trigger = "2ndTry";
		}

		a_Object.GetComponent<Animator>().SetTrigger(a_Trigger);
		// Waits frame by frame until the countdown animation reports its end, then removes it.
		while ( !a_Object.GetComponent<AnimationEvent>().bAnimEnd ) {
			yield return	0;
		}
		Destroy( a_Object );

		// The BGM is chosen by game mode and zone from mapManager's table.
		SoundHelper.instance.BgmPlay( m_MapMan.m_BGMTable[def.c_nGameMode][m_nZoneNum] );

		if (def.isBurarinpic){
			// サウンド鳴らせちゃう・・
			Commentary.instance.Commentary_Show((int)Commentary.eCondition_BP.ReStart, 1, string.Empty);
		}

		a_Player.bTouch	 = true;

		// ひこさっか用に
		if(def.isBurarinpic){
			// コンティニュー時に本来存在するオブジェクトを中断状態解除
			List<Enemy> enemey = m_MapMan.Enemy_AllGet();
			// Enemies held during the continue are resumed only after the countdown.
			foreach(Enemy curEnemy in enemey){
				curEnemy.Resume();
			}
		}

		// Scroll, timer, commentary and readiness are switched on last, so play resumes only after
		// the countdown and music.
		def.c_bDebugScroll = true;
		timeMeasure.bStop = false;

		Commentary.instance.Init();
		Commentary.instance.Resume();

		mapManager.s_bReady = true;
		yield return 0;
	}

	//---------------------------------------------------------------------------
	/*! @brief     プレイ時間数字表示更新.

	プレイ時間数字表示更新
	*/
	//---------------------------------------------------------------------------
	public void DrawPlayTime()
	{
		// After game over the display keeps the last time drawn.
		if ( s_bGameOver ) {
			return;
		}

		// Each time field is drawn with two digits.
		def.DrawNumber( time_MilliSecond,	2, timeMeasure.nMilliSecond,	"num_t", false );
		def.DrawNumber( time_Second,		2, timeMeasure.nSecond,		"num_t", false );
		def.DrawNumber( time_Minute,		2, timeMeasure.nMinute,		"num_t", false );
	}

	//---------------------------------------------------------------------------
	/*! @brief		ゾーンの名前（写真を変える）を更新する.

	ゾーンの名前（写真を変える）を更新する
	*/
	//---------------------------------------------------------------------------
	public void ZoneName_Update()
	{
		if ( m_MapMan == null ) {
			return;
		}

		// The zone number is padded to two digits: zone 3 gives zone03 and zone 12 gives zone12.
		int		nZoneNum	= m_MapMan.nZoneNum;
		string	str			= string.Format( "zone{0:D2}", nZoneNum );

		UISprite sprite = zonename.GetComponent<UISprite>();
		sprite.spriteName = str;
		sprite.MakePixelPerfect();	//!< 名前が変わると、サイズも変わるから
	}

	//---------------------------------------------------------------------------
	/*! @brief		ステージマークを招約する.

	ステージマークを招約する
	*/
	//---------------------------------------------------------------------------
	public void Marker_Update()
	{
		// Returns without drawing until mapManager has a clear list.
		if ( m_MapMan.m_bClearList == null ) {
			return;
		}

		string	str = string.Empty;
		string strFull = string.Empty;

		UISprite	marks = null;

		// スプライト更新
		int i = 0;
		// Entry i of the clear list maps to the child marker_ plus def.Zone_GetString(i); a
		// cleared zone shows maker1, any other shows maker0.
		foreach ( var b in m_MapMan.m_bClearList ) {
			str		= def.Zone_GetString( i );
			strFull	= "marker_" + str;

			marks	= marker_root.transform.FindChild( strFull ).FindChild("Background").GetComponent<UISprite>();

			if ( b ) {
				marks.spriteName	= "maker1";
			} else {
				marks.spriteName	= "maker0";
			}

			i ++;
		}

		// In round 1 the current zone's marker also gets maker1 and the mark animation, and every
		// other marker is set to normal. Rounds below 1 get only the sprite update above.
		if ( mapManager.s_nRound == 1 ) {
			for ( i = 0 ; i < def.c_nAllZoneNum ; i ++ ) {
				str		= def.Zone_GetString( i );
				strFull	= "marker_" + str;

				Transform	a_Marker	= marker_root.transform.FindChild( strFull );

				if ( i == m_MapMan.nZoneNum ) {
					a_Marker.FindChild( "Background" ).GetComponent<UISprite>().spriteName	= "maker1";
					a_Marker.GetComponent<Animator>().SetTrigger("mark");
				} else {
					// ResetTrigger drops any pending mark so it cannot fire after normal.
					a_Marker.GetComponent<Animator>().ResetTrigger("mark");
					a_Marker.GetComponent<Animator>().SetTrigger("normal");
				}
			}
		} else if ( mapManager.s_nRound >= 2 ) {
			// 星を非表示
			for ( i = 0 ; i < def.c_nAllZoneNum ; i ++ ) {
				str		= def.Zone_GetString( i );
				strFull	= "marker_" + str;

				Transform	a_Marker	= marker_root.transform.FindChild( strFull );

				// From round 2 every marker is set to normal, and the star below highlights the
				// current zone instead.
				a_Marker.GetComponent<Animator>().ResetTrigger("mark");
				a_Marker.GetComponent<Animator>().SetTrigger("normal");
			}

			// 現在値が強調表示
			str		= def.Zone_GetString( m_MapMan.nZoneNum );
			strFull	= "marker_" + str;

			Transform	a_MarkerNow	= marker_root.transform.FindChild( strFull );

			// The star is activated on first use, then placed at the local position of the current
			// zone's marker.
			if ( !marker_star.gameObject.activeSelf ) {
				marker_star.gameObject.SetActive( true );
			}

			marker_star.GetComponent<Animator>().SetTrigger("mark");

			marker_star.transform.localPosition		= a_MarkerNow.transform.localPosition;
		}
	}

	//---------------------------------------------------------------------------
	/*! @brief		ステージ作成テストウィンドウ.

	ステージ作成テストウィンドウ
	*/
	//---------------------------------------------------------------------------
	void onGuiCreateStageTest(int p_WindowID)
	{
		// GUI.Window returns the rectangle after any drag, and it is stored for the next pass.
		m_TestCreateStageRect = GUI.Window( p_WindowID, m_TestCreateStageRect, OnTestCreateStageWindow, "Create Stage" );
	}

	//---------------------------------------------------------------------------
	/*! @brief		ステージ作成テストウィンドウの中身.

	ステージ作成テストウィンドウの中身
	*/
	//---------------------------------------------------------------------------
	public void OnTestCreateStageWindow(int p_WindowID)
	{
		GUILayout.BeginVertical("box");

		GUILayout.BeginHorizontal();
		GUILayout.Label("Zone");
		// The field accepts at most two characters. m_nZoneNum keeps its last parsed value while
		// the field is empty.
		m_ZoneNum = GUILayout.TextField( m_ZoneNum, 2 );
		if ( !string.IsNullOrEmpty( m_ZoneNum ) ) {
			m_nZoneNum = int.Parse( m_ZoneNum );
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button("Create") ) {
			// Uses the same checks as StagePlay. Create also records the zone as def.c_nHomeTown
			// and passes no scroll view.
			if ( !m_bInitialized_MapMan && !string.IsNullOrEmpty( m_ZoneNum ) ) {
				def.c_nHomeTown = m_nZoneNum;
				if ( m_MapMan == null ) {
					m_MapMan = mapManager.instance;
				}
				StartCoroutine( m_MapMan.PlayGameReady( m_nZoneNum, false, null ) );
				m_ZoneNum = string.Empty;
				m_nZoneNum = 0;

				m_bInitialized_MapMan = true;
				def.c_bDebugScroll = false;
			}
		}

		if ( GUILayout.Button("All Create") ) {
			if ( !m_bInitialized_MapMan && !string.IsNullOrEmpty( m_ZoneNum ) ) {
				// All Create passes true as the second argument to PlayGameReady.
				StartCoroutine( m_MapMan.PlayGameReady( m_nZoneNum, true, null ) );
				m_ZoneNum = string.Empty;
				m_nZoneNum = 0;

				m_bInitialized_MapMan = true;
				def.c_bDebugScroll = false;
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if ( GUILayout.Button("ShowAll") ) {
			if ( ( m_MapMan != null ) && ( m_MapMan.barRoot != null ) ) {
				// Acts only once a bar root exists: it flips def.c_bShowAllBar, then calls
				// Bar_Manager(false).
				def.c_bShowAllBar = !def.c_bShowAllBar;
				m_MapMan.Bar_Manager( false );
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();

		GUI.DragWindow( new Rect( 0f, 0f, m_TestScrollRect.width, m_TestScrollRect.height ) );
	}

	//---------------------------------------------------------------------------
	/*! @brief		スクロールテストウィンドウ.

	スクロールテストウィンドウ
	*/
	//---------------------------------------------------------------------------
	void onGuiDrawScrollTest(int p_WindowID)
	{
		m_TestScrollRect = GUI.Window( p_WindowID, m_TestScrollRect, OnTestScrollWindow, "Scroll Test" );
	}

	//---------------------------------------------------------------------------
	/*! @brief		スクロールテストウィンドウの中身.

	スクロールテストウィンドウの中身
	*/
	//---------------------------------------------------------------------------
	public void OnTestScrollWindow(int p_WindowID)
	{
		GUILayout.BeginVertical("box");
		GUILayout.EndVertical();

		GUI.DragWindow( new Rect( 0f, 0f, m_TestScrollRect.width, m_TestScrollRect.height ) );
	}

	//---------------------------------------------------------------------------
	/*! @brief		タイトルへ戻る.

	タイトルへ戻る
	*/
	//---------------------------------------------------------------------------
	public void BackTitleDidPush()
	{
		// Passes true so the info bars slide out before the fade.
		StartCoroutine( BackTitle_Exec( true ) );
	}

	//---------------------------------------------------------------------------
	/*! @brief		表示中のインフォバーを退場させる.

	表示中のインフォバーを退場させる
	*/
	//---------------------------------------------------------------------------
	public IEnumerator InfoBar_Out()
	{
		AnimationEvent	animevent	= null;

		int nMax = wndbar.transform.childCount;

		// Slides out every bar whose root child is active; bars without a root child are skipped.
		for ( int i = 0 ; i < nMax ; i++ ) {
			GameObject	a_Bar	= wndbar.transform.GetChild( i ).gameObject;
			GameObject	a_Root	= null;

			if ( a_Bar.transform.FindChild("root") ) {
				a_Root	= a_Bar.transform.FindChild("root").gameObject;
			} else {
				continue;
			}

			if ( a_Root.activeSelf ) {
				Animator	a_Anim	= a_Bar.GetComponent<Animator>();
				// Only the last active bar's event is kept, so the wait below follows that bar
				// alone.
				animevent	= a_Bar.GetComponent<AnimationEvent>();

				a_Anim.ResetTrigger("in");
				a_Anim.SetTrigger("out");
			}
		}

		// If no bar was active, the coroutine ends after one frame.
		if ( animevent != null ) {
			while ( !animevent.bAnimEnd ) {
				yield return	0;
			}
		}

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		タイトルへ戻る実行.

	タイトルへ戻る実行
	*/
	//---------------------------------------------------------------------------
	public IEnumerator BackTitle_Exec(bool p_bWait = true)
	{
		// Readiness is cleared first, before the bars leave and the screen fades.
		mapManager.s_bReady = false;

		if ( p_bWait ) {
			yield return	StartCoroutine( InfoBar_Out() );
		}

		// The fade sprite's depth is raised to 100 before fading out, so it covers the result
		// windows.
		fadeScreen.sprite.GetComponent<UISprite>().depth	= 100;
		fadeScreen.FadeOut(Color.black, 0.2f, true);

		// The wait matches the 0.2 second fade. The flags set after it are static, so the title
		// scene sees their values.
		yield return	new WaitForSeconds( 0.2f );

		s_bGameOver				= false;
		scn_title.s_bBackGame	= true;
		s_bContinued			= false;

		SceneManager.LoadScene(def.c_SceneName_Title);
	}

	//---------------------------------------------------------------------------
	/*! @brief		HMボタン.

	HMボタン
	*/
	//---------------------------------------------------------------------------
	public void HMDidPush()
	{
		// Started by its name as a string, so renaming HM_Exec breaks this call; the same holds
		// for the other handlers below that pass a name.
		StartCoroutine("HM_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		HMボタン実行.

	HMボタン実行
	*/
	//---------------------------------------------------------------------------
	public IEnumerator HM_Exec()
	{
		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		記録ボタン.

	記録ボタン
	*/
	//---------------------------------------------------------------------------
	public void RecordDidPush()
	{
		StartCoroutine("Record_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		記録ウィンドウを開く.

	記録ウィンドウを開く
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Record_Exec()
	{
		// Sequence shared by the Record, Help, Ranking and back handlers: block input, slide the
		// shown bar out, wait 0.5 seconds, slide the target bar in and wait for its end flag, swap
		// the windows, then reopen input.
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_record_anim.ResetTrigger("out");
		infobar_record_anim.SetTrigger("in");

		while ( !infobar_record_animevent.bAnimEnd ) {
			yield return	0;
		}

		wnd_Result.SetActive(false);

		if ( wnd_Record == null ) {
			// Created on first open under the object tagged uiRoot; later opens only reactivate
			// it.
			wnd_Record	= RecordData.Create( GameObject.FindGameObjectWithTag("uiRoot").gameObject ).gameObject;
		} else {
			wnd_Record.SetActive(true);
		}

		m_bTouch	=	true;

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		記録からリザルトへ戻る.

	記録からリザルトへ戻る
	*/
	//---------------------------------------------------------------------------
	public void BackRecordDidPush()
	{
		StartCoroutine("BackRecord_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		記録からリザルトへ戻る実行.

	記録からリザルトへ戻る実行
	*/
	//---------------------------------------------------------------------------
	public IEnumerator BackRecord_Exec()
	{
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_result_anim.ResetTrigger("out");
		infobar_result_anim.SetTrigger("in");

		while ( !infobar_result_animevent.bAnimEnd ) {
			yield return	0;
		}

		// Hides the record window, so it must have been opened before, and shows the result window
		// again.
		wnd_Record.SetActive(false);
		wnd_Result.SetActive(true);

		m_bTouch	=	true;

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		ランキングからリザルトへ戻る.

	ランキングからリザルトへ戻る
	*/
	//---------------------------------------------------------------------------
	public void BackRankingDidPush()
	{
		StartCoroutine("BackRanking_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		ランキングからリザルトへ戻る実行.

	ランキングからリザルトへ戻る実行
	*/
	//---------------------------------------------------------------------------
	public IEnumerator BackRanking_Exec()
	{
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_result_anim.ResetTrigger("out");
		infobar_result_anim.SetTrigger("in");

		while ( !infobar_result_animevent.bAnimEnd ) {
			yield return	0;
		}

		wnd_Ranking.SetActive(false);
		wnd_Result.SetActive(true);

		// Endless and ranking modes play bgm_result, Burarinpic plays bgm_result_b.
		if ( def.isEndlessJourney || def.isRanking ) {
			SoundHelper.instance.BgmPlay( SoundHelper.eNo.bgm_result );
		} else if ( def.isBurarinpic ) {
			SoundHelper.instance.BgmPlay( SoundHelper.eNo.bgm_result_b );
		}

		m_bTouch	=	true;

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		ヘルプボタン.

	ヘルプボタン
	*/
	//---------------------------------------------------------------------------
	public void HelpDidPush()
	{
		StartCoroutine("Help_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		ヘルプウィンドウを開く.

	ヘルプウィンドウを開く
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Help_Exec()
	{
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_help_anim.ResetTrigger("out");
		infobar_help_anim.SetTrigger("in");

		while ( !infobar_help_animevent.bAnimEnd ) {
			yield return	0;
		}

		wnd_Result.SetActive(false);

		// Loaded from the wnd_help prefab on first open and reactivated after that.
		if ( wnd_Help == null ) {
			wnd_Help	= ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_help", ResourceManager.eGroup.EXTERNAL, Vector3.zero );
		} else {
			wnd_Help.SetActive(true);
		}

		m_bTouch	=	true;
	}

	//---------------------------------------------------------------------------
	/*! @brief		ヘルプからリザルトへ戻る.

	ヘルプからリザルトへ戻る
	*/
	//---------------------------------------------------------------------------
	public void BackHelpDidPush()
	{
		StartCoroutine("BackHelp_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		ヘルプからリザルトへ戻る実行.

	ヘルプからリザルトへ戻る実行
	*/
	//---------------------------------------------------------------------------
	public IEnumerator BackHelp_Exec()
	{
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_result_anim.ResetTrigger("out");
		infobar_result_anim.SetTrigger("in");

		while ( !infobar_result_animevent.bAnimEnd ) {
			yield return	0;
		}

		wnd_Help.SetActive(false);

		// ページを初期位置に戻す
		Help	a_Help	= wnd_Help.GetComponent<Help>();

		// Endless mode resets the help to page 0. Burarinpic sets page 3 and shows window_help4,
		// because the sprite number is the page plus one.
		if ( def.isEndlessJourney ) {
			a_Help.m_nPageNo	= 0;
		} else if ( def.isBurarinpic ) {
			a_Help.m_nPageNo	= 3;
			int	a_nPage	= a_Help.m_nPageNo + 1;
			a_Help.wnd_help.spriteName	= string.Format( "window_help{0}", a_nPage );
		}

		wnd_Result.SetActive(true);

		// Ranking mode matches neither branch here or above, so the help page and the BGM stay as
		// they are.
		if ( def.isEndlessJourney ) {
			SoundHelper.instance.BgmPlay( SoundHelper.eNo.bgm_result );
		} else if ( def.isBurarinpic ) {
			SoundHelper.instance.BgmPlay( SoundHelper.eNo.bgm_result_b );
		}

		m_bTouch	=	true;

		yield return	0;
	}

	//---------------------------------------------------------------------------
	/*! @brief		ランキングボタン.

	ランキングボタン
	*/
	//---------------------------------------------------------------------------
	public void RankingDidPush()
	{
		StartCoroutine("Ranking_Exec");
	}

	//---------------------------------------------------------------------------
	/*! @brief		ランキングウィンドウを開く.

	ランキングウィンドウを開く
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Ranking_Exec()
	{
		m_bTouch	=	false;

		yield return	StartCoroutine( InfoBar_Out() );
		yield return	new WaitForSeconds( 0.5f );

		infobar_ranking_anim.ResetTrigger("out");
		infobar_ranking_anim.SetTrigger("in");

		while ( !infobar_ranking_animevent.bAnimEnd ) {
			yield return	0;
		}

		wnd_Result.SetActive(false);

		if ( wnd_Ranking == null ) {
			// A newly created ranking window is given the static uiRoot.
			wnd_Ranking	= ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_ranking", ResourceManager.eGroup.EXTERNAL, Vector3.zero );
			wnd_Ranking.GetComponent<Ranking>().uiRoot	= uiRoot;
		} else {
			wnd_Ranking.SetActive(true);
		}

		SoundHelper.instance.BgmPlay( SoundHelper.eNo.bgm_ranking );

		// Input comes back here, before the upload, which holds it until it ends.
		m_bTouch	=	true;
		UpLoadButtonDidPush();

		// 送信できるなら送信ボタンを目立たせる
		if ( SendScore.canSendScore ) {
			// When a score can be sent, the send button under the ranking bar's first child pulses
			// between scale 1 and 1.2 every 0.8 seconds until Send_Exec removes the tween.
			Transform	a_Bar	= infobar_ranking_anim.transform.GetChild( 0 );
			m_SendButton	= a_Bar.FindChild("btn_send").gameObject;

			iTween.ScaleTo( m_SendButton, iTween.Hash( "x", 1.2f, "y", 1.2f, "time", 0.8f, "loopType", "pingPong", "easetype", iTween.EaseType.linear ) );
		}
	}

	//---------------------------------------------------------------------------
	/*! @brief		ボタン押下時！.

	ボタン押下時！
	*/
	//---------------------------------------------------------------------------
	public void onButtonDidPush(GameObject p_Sender)
	{
		// Pushes are ignored while a transition, upload or send holds input.
		if ( !m_bTouch ) {
			return;
		}

		GeneralData		a_GeneralData	= p_Sender.GetComponent<GeneralData>();

		// -1 stands for a sender without GeneralData; it matches no case, so nothing happens.
		// Example: intValue 3 selects Ranking.
		int				a_nButtonNo		= -1;

		if ( a_GeneralData != null ) {
			a_nButtonNo		= a_GeneralData.intValue;
		}

		switch( (eButton)a_nButtonNo ) {
			case eButton.Record:					//!< "遊んだ記録"ボタン
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				RecordDidPush();

				break;
			case eButton.Ranking:					//!< ランキング"ボタン
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				RankingDidPush();

				break;
			case eButton.Back_Title:				//!< タイトルぼたん
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				BackTitleDidPush();

				break;
			// HappyMeal plays se_hmbutton instead of se_ok.
			case eButton.HappyMeal:				//!< ハピネスミールボタン

				SoundHelper.instance.SePlay(SoundHelper.eNo.se_hmbutton);

				HMDidPush();

				break;
			case eButton.Back_Ranking:				//!< 結果から
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				BackRankingDidPush();

				break;
			case eButton.Back_Record:				//!< リザルトから
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				BackRecordDidPush();

				break;
			case eButton.Help:				//!< へるぷ
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				HelpDidPush();

				break;
			case eButton.Back_Help:		//!< リザルトから
				SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);

				BackHelpDidPush();

				break;
			// UpLoad and Send do nothing unless def.c_bRanking is set; the early return also skips
			// the sound.
			case eButton.UpLoad:		//!< リザルトを再送信する
				if ( !def.c_bRanking ) {
					return;
				}

				SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);

				UpLoadButtonDidPush();

				break;

			case eButton.Send:		//!< 名前を決めて送信する
				if ( !def.c_bRanking ) {
					return;
				}

				SendButtonDidPush();

				break;
		}
	}

	//---------------------------------------------------------------------------
	/*! @brief		アップロード!.

	アップロード!
	*/
	//---------------------------------------------------------------------------
	public void UpLoadButtonDidPush()
	{
		StartCoroutine( Upload_Exec() );
	}

	//---------------------------------------------------------------------------
	/*! @brief		送信もどき.

	送信もどき
	*/
	//---------------------------------------------------------------------------
	public void SendButtonDidPush()
	{
		StartCoroutine( Send_Exec() );
	}

	//---------------------------------------------------------------------------
	/*! @brief		アップロード実行!.

	アップロード実行!
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Upload_Exec()
	{
		m_bTouch	=	false;

		// Needs the ranking window to exist; Ranking_Exec creates it before starting the first
		// upload.
		Ranking ranking	= wnd_Ranking.GetComponent<Ranking>();

		yield return StartCoroutine( ranking.UpLoad(( p_Success, p_Result ) => {
			// The result is added to the first screen list only when the upload succeeds and
			// returns data; input is reopened in either case.
			if ( p_Success && ( p_Result != null ) ) {
				ranking.ScreenList[0].DataAdd( p_Result );
			}
		} ) );

		m_bTouch	=	true;
	}

	//---------------------------------------------------------------------------
	/*! @brief		送信する.

	送信する
	*/
	//---------------------------------------------------------------------------
	public IEnumerator Send_Exec()
	{
		m_bTouch	=	false;

		Ranking ranking	= wnd_Ranking.GetComponent<Ranking>();

		yield return StartCoroutine( ranking.SendAndUpload() );

		m_bTouch	=	true;

		// After sending, the pulsing tween is removed from the send button and its scale is set
		// back to one.
		if ( ( m_SendButton != null ) && m_SendButton.GetComponent<iTween>() ) {
			Destroy( m_SendButton.GetComponent<iTween>() );
			m_SendButton.transform.localScale = Vector3.one;
		}
	}

	//---------------------------------------------------------------------------
	/*! @brief		送信ボタン更新.

	送信ボタン更新
	*/
	//---------------------------------------------------------------------------
	public void SendButton_Update()
	{
		// Called every frame from Update: the collider is on only while a score can be sent, and
		// every child widget is drawn at alpha 1 then and at 0.5 otherwise.
		btn_send.GetComponent<BoxCollider>().enabled	=	SendScore.canSendScore == true;

		// まぁしかたないよね
		UIWidget[] a_arrSprite	=	btn_send.GetComponentsInChildren<UIWidget>();

		foreach ( var a_Sprite in a_arrSprite ) {
			Color	a_Color	= a_Sprite.color;

			a_Color.a	=	SendScore.canSendScore ? 1f : 0.5f;
			a_Sprite.color	= a_Color;
		}
	}
}
