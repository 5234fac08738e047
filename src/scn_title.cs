/*
 * Runs the title scene. Start copies the system language and the stored vibration and volume
 * settings into def and the button sprites. On the first boot it plays the splash and an
 * interstitial ad, then lays out the record panel and turns input on. Every menu button goes
 * through onButtonDidPush, which is gated by m_bTouch and dispatches on the integer in the
 * sender's GeneralData. Most menu coroutines follow one pattern: clear m_bTouch, slide visible
 * info bars out with InfoBar_Out, wait 0.5 s, play the target bar's "in" trigger until its
 * AnimationEvent ends, swap windows, then set m_bTouch again. Mode buttons store the chosen mode
 * in def before SceneChange_Game loads the game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class scn_title : SceneBase
{
    /// <summary>
    /// Each value is used as an index into m_KeyArray, so members and array entries must stay in
    /// the same order.
    /// </summary>
    public enum eConfig
    {
        Language = 0,
        Vibration,
        Volume
    }
    /// <summary>
    /// Casts the enum to int and indexes the array; for example Volume (2) returns "Volume". A
    /// member with no matching array entry throws IndexOutOfRangeException.
    /// </summary>
    public string Key_Get( eConfig p_Config ){ return m_KeyArray[(int)p_Config]; }
    
    /// <summary>
    /// PlayerPrefs key names. The array is public, so Unity serializes it, and a value saved in the
    /// scene replaces these initial strings.
    /// </summary>
    public string[] m_KeyArray = new string[] {
        "Language",
        "Vibration",
        "Volume"
    };

    /// <summary>
    /// Parent of one marker sprite per zone, each found by child name in Maker_Update.
    /// </summary>
    public GameObject maker = null;
    /// <summary>
    /// InfoBar_Out walks this object's children as the set of info bars.
    /// </summary>
    public GameObject wndbar = null;
    public GameObject ui_infobar5 = null;
    
    // 名前
    public UILabel userName;
    public UILabel Debug_Version;

    /// <summary>
    /// Record panel displays, filled by Record_Show through def.DrawNumber.
    /// </summary>
    public GameObject zonename = null;
    public GameObject mile_num = null;
    public GameObject time_Second = null;
    public GameObject time_Minute = null;
    public GameObject time_Hour = null;
    /// <summary>
    /// Splash background; Start destroys it after the boot sequence on every path.
    /// </summary>
    public GameObject bg_splash = null;
    public GameObject sgn_modeselect = null;
    public GameObject title_sprite = null;
    /// <summary>
    /// Windows are created on demand and destroyed when the player goes back. A null field means
    /// the window is closed, and Window_AllDelete and the Back coroutines rely on this.
    /// </summary>
    public UserProfile wnd_UserProfile = null;
    public RecordData wnd_Record = null;
    public GameObject wnd_Help = null;
    public GameObject wnd_Ranking = null;
    public GameObject wnd_privacypolicy = null;
    public GameObject title_bg = null;
    /// <summary>
    /// Record_Show toggles this object's parent, not the object itself, so the rank label and its
    /// frame appear together.
    /// </summary>
    public GameObject ranknum = null;
    /// <summary>
    /// Parent passed to RecordData.Create, UserProfile.Create and the Ranking window.
    /// </summary>
    public GameObject uiRoot = null;
    public GameObject uiRootTop = null;
    /// <summary>
    /// Holds the "wndbar" child whose scale drives the layout step in Start.
    /// </summary>
    public GameObject uiRootBottom = null;

    /// <summary>
    /// Info bar animators, switched with the "in" and "out" triggers.
    /// </summary>
    public Animator infobar_title_anim = null;

    public Animator infobar_option_anim = null;
    public Animator infobar_modeselect_anim = null;
    public Animator infobar_profile_anim = null;
    public Animator infobar_record_anim = null;
    public Animator infobar_help_anim = null;
    public Animator infobar_ranking_anim = null;
    public Animator infobar_privacypolicy_anim = null;

    /// <summary>
    /// The coroutines poll bAnimEnd on these to know when a bar animation has finished.
    /// </summary>
    public AnimationEvent infobar_title_animevent = null;

    public AnimationEvent infobar_option_animevent = null;
    public AnimationEvent infobar_modeselect_animevent = null;
    public AnimationEvent infobar_profile_animevent = null;
    public AnimationEvent infobar_record_animevent = null;
    public AnimationEvent infobar_help_animevent = null;
    public AnimationEvent infobar_ranking_animevent = null;
    public AnimationEvent infobar_privacypolicy_animevent = null;

    public Fade fadeScreen = null;

    /// <summary>
    /// Each of these has a child named "Background" whose sprite shows the current on or off state.
    /// </summary>
    public GameObject btn_vol;
    public GameObject btn_vib;
    public GameObject btn_start;

    public GameObject btn_mode_endless;
    public GameObject btn_mode_battle;
    public GameObject btn_mode_ranking;
    public GameObject btn_gamestart;

    /// <summary>
    /// SendButton_Update enables or dims these every frame from SendScore.canSendScore.
    /// </summary>
    public UIButton btn_upload;
    public UIButton btn_send;

    /// <summary>
    /// The flag is static, so it survives the title scene being loaded again; when it is true,
    /// Start skips the splash and the ad.
    /// </summary>
    public static bool s_bBoot = false; // BootScreenを正常にみているかどうか
    public AudioListener audioListner = null;

    // バックグラウンドからの復帰のときはスプラッシュに戻らず一気にタイトルに行く
    public static bool s_bBackGame = false;
    /// <summary>
    /// Input gate. onButtonDidPush ignores every press while this is false, which covers the whole
    /// of a transition.
    /// </summary>
    private bool m_bTouch = false;
    /// <summary>
    /// Cached by RankingDidPush so that SendButtonDidPush and BackRanking_Exec can remove its
    /// pulsing iTween.
    /// </summary>
    private GameObject m_SendButton = null;
    
    /// <summary>
    /// Position and size of the debug window; OnGUITest stores the rectangle GUI.Window returns so
    /// a drag is kept.
    /// </summary>
    private Rect m_TestWinRect = new Rect( 0.0f, 0.0f, 320, 600 );
    /// <summary>
    /// The string statics back the debug text fields, and the int statics hold their parsed values.
    /// </summary>
    public static string s_DebugZone = string.Empty;
    public static string s_DebugScrollSpeed = string.Empty;
    public static string s_DebugManCount = string.Empty;
    public static string s_DebugHoleCount = string.Empty;
    public static int s_nDebugZone = 0;
    public static int s_nDebugScrollSpeed = 0;
    public static int s_nDebugManCount = 0;
    public static int s_nDebugHoleCount = 0;
    public static bool s_bConnectedHole = false;
    /// <summary>
    /// Set by the debug window's start button.
    /// </summary>
    public static bool s_bCreate = false;
    public static bool s_bLoad = false;


    // Awakeから
    void Awake()
    {
    }
    /// <summary>
    /// Runs as a coroutine in this order: settings, def.Scene_Init, splash and ad, layout, music,
    /// banner, floating tweens, wait for the ad to close. Input stays off until every step has
    /// finished.
    /// </summary>
    IEnumerator Start()
    {
        // Debug builds only: register the zone editor window with the debug GUI.
        if( def.c_bDebug ) {
            TADebug.Create();
            TADebug.GUIDrawDelegateAppend( "CreateZone", OnGUITest );
        }
        AdManager.Create();
        // Set by the ad failure callback. The lambda captures this local, so a failure reported
        // during the splash is seen when it is checked afterwards.
        bool a_biMobile_fail = false;
        AdManager.instance.iMobileManager.spotDidFailCallback += () => { a_biMobile_fail = true; };

        {
            // The language is taken from the system language on every start and written to
            // PlayerPrefs as 0 for Japanese or 1 for English, replacing any value saved by
            // LanguageDidPush.
            string a_DeviceLanguage = Application.systemLanguage.ToString();
            if( a_DeviceLanguage == "Japanese" ) {
                def.c_Language = def.eLanguage.Japanese;
                PlayerPrefs.SetInt(Key_Get( eConfig.Language ), 0);
            } else {
                def.c_Language = def.eLanguage.English;
                PlayerPrefs.SetInt(Key_Get( eConfig.Language ), 1);
            }
            #region アプリケーション設定情報
            // Vibration is stored as the string "0" or "1". A missing key makes GetString return
            // an empty string, so anything other than "0", including a first launch, counts as on.
            if ( PlayerPrefs.GetString(Key_Get( eConfig.Vibration )) == "0" ) {
                def.c_bVibration       = false;
                btn_vib.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vib_off";
            } else {
                def.c_bVibration = true;
                btn_vib.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vib_on";
            }
            // Volume uses the same rule: only an explicit "0" turns it off.
            if (PlayerPrefs.GetString(Key_Get( eConfig.Volume )) == "0" ) {
                def.c_bVolume = false;
                btn_vol.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vol_off";
            } else {
                def.c_bVolume = true;
                btn_vol.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vol_on";
            }
            #endregion
            // When returning from the background, the screen goes black instantly (duration 0) so
            // the title is not visible before the jump to mode select; it fades back in after
            // Start_Exec.
            if( s_bBackGame == true ) {
                fadeScreen.FadeOut( Color.black, 0.0f, true );
            }
            yield return StartCoroutine( def.Scene_Init() );
        }

        // Stays true until the ad's close callback runs or a branch below clears it; the loop at
        // the end of Start waits on it.
        bool a_bWait = true;

        // First boot: trigger the splash animation and wait frame by frame until its
        // AnimationEvent reports the end.
        if( s_bBoot == false ) {
            bg_splash.GetComponent<Animator>().SetTrigger( "boot" );
            while( bg_splash.GetComponent<AnimationEvent>().bAnimEnd == false ) {
                yield return 0;
            }

            // The ad is shown only when c_bAUSmartPass is false and no load failure has been
            // reported. After Show, the code waits 1.25 s and then continues layout while the ad
            // is open; only the final loop waits for it to close.
            if( def.c_bAUSmartPass == false ) {
                if( a_biMobile_fail == false ) {
                    AdManager.instance.iMobileManager.Show( () => { a_bWait = false; } );

                    yield return new WaitForSeconds( 1.25f );
                } else {
                    a_bWait = false;
                }
            } else {
                a_bWait = false;
                // In this branch s_bBoot is set here, before the layout; on the other paths it is
                // set at the end of Start.
                s_bBoot = true;
            }
            Destroy( bg_splash );
        } else {
            a_bWait = false;
            Destroy( bg_splash );
        }

        // wndbarのスケールを見て、ポジションを調整する
        {
            // Derive the real screen width from the bar's horizontal scale. For example, a width
            // of 640 and a scale of 1.2 give c_fFactWidth 768.
            float a_fScale = uiRootBottom.transform.FindChild("wndbar").localScale.x;
            def.c_fFactWidth = def.c_ScreenSize.x * a_fScale;
            //backgroundが伸びている分を計算して、サイズを再調整する
            float a_fAdd = uiRootBottom.transform.FindChild("wndbar").GetComponent<UISprite>().localSize.y * ( a_fScale -1 );
            // Move title_bg by the extra height the stretched bar takes up. For example, a bar 100
            // high at scale 1.2 gives a_fAdd of 20.
            CSTransform.AddPos_Y( title_bg.transform, a_fAdd, true );
            // Refresh the profile and record statics first, because Record_Show reads them.
            UserProfile.Profile_Update();
            RecordData.Record_Update();
            Record_Show();
            yield return 0;
        }

        // バックグラウンドから復帰してきた場合はタイトルに来たことにして始める
        if( s_bBackGame == true ) {
            // Go straight to mode select. Start_Exec waits for its own bar animations and starts
            // the select BGM; the fade back in from black starts only after that.
            yield return StartCoroutine( Start_Exec() );
            fadeScreen.FadeIn( Color.black, 0.1f );
            s_bBackGame = false;
        }
        else{
            // The title BGM is played only here, because Start_Exec starts the select BGM on the
            // path above.
            SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_title);
        }

        if( def.c_bAUSmartPass == false ) {
            AdManager.instance.googleAdsManager.ShowBanner();
        }

        // タイトル画像とスタートボタンをに浮遊感を与える
        {
            // One hash is shared by both tweens: a 2 s ease-in-out scale to 1.05 that ping-pongs
            // forever.
            Hashtable a_Hash = iTween.Hash( "x", 1.05f, "y", 1.05f,
                                            "easetype", iTween.EaseType.easeInOutSine,
                                            "time", 2.0f, "looptype", iTween.LoopType.pingPong );
            iTween.ScaleTo( title_sprite, a_Hash );
            iTween.ScaleTo( sgn_modeselect.transform.FindChild("Background").gameObject, a_Hash );

            while( a_bWait == true ) {
                yield return 0;
            }
        }
        // Only now, after any ad has closed, are the boot flag set and input turned on.
        s_bBoot = true;
        m_bTouch = true;
    }

    /// <summary>
    /// Shows the best record for whichever mode def reports. Endless shows zone, distance and time;
    /// battle shows rank, distance and time; ranking shows distance only. In all cases the zone
    /// markers and the user name are refreshed. The three time fields hold minutes (time_Hour),
    /// seconds (time_Minute) and milliseconds (time_Second).
    /// </summary>
    public void Record_Show()
    {
        if(def.isEndlessJourney) 
        {
            zonename.SetActive( true );
            ranknum.transform.parent.gameObject.SetActive( false );
            ZoneName_Set();
            // Distance is drawn with 5 digits; the same isNone result is passed to all three time
            // fields.
            def.DrawNumber( mile_num, 5, RecordData.s_nLongDistance_Best_EJ, "num_m", true );
            time_Hour.transform.parent.gameObject.SetActive( true );
            bool isNone = RecordData.Time_NoneCheck (RecordData.s_LongPlayTime_Best_EJ);
            def.DrawNumber( time_Second, 2, RecordData.s_LongPlayTime_Best_EJ.nMilliSecond, "num_t", false, isNone );
            def.DrawNumber( time_Minute, 2, RecordData.s_LongPlayTime_Best_EJ.nSecond, "num_t", false, isNone );
            def.DrawNumber( time_Hour,   2, RecordData.s_LongPlayTime_Best_EJ.nMinute, "num_t", false, isNone );
            
        }
        else if( def.isBurarinpic )
        {
            ranknum.transform.parent.gameObject.SetActive( true );
            zonename.SetActive( false );
            // The rank is drawn with 3 digits into ranknum.
            def.DrawNumber( ranknum,     3, RecordData.s_nBest_Ranking, "num_r", true );
            def.DrawNumber( mile_num,    5, RecordData.s_nLongDistance_Best_BP, "num_m", true );
            time_Hour.transform.parent.gameObject.SetActive( true );
            bool isNone = RecordData.Time_NoneCheck (RecordData.s_Best_ClearTime_BP);
            def.DrawNumber( time_Second, 2, RecordData.s_Best_ClearTime_BP.nMilliSecond, "num_t", false, isNone );
            def.DrawNumber( time_Minute, 2, RecordData.s_Best_ClearTime_BP.nSecond, "num_t", false, isNone );
            def.DrawNumber( time_Hour,   2, RecordData.s_Best_ClearTime_BP.nMinute, "num_t", false, isNone );
        }
        else if( def.isRanking )
        {
            // The zone name is shown here, but ZoneName_Set is not called, so the sprite keeps
            // whatever it was last given.
            zonename.SetActive( true );
            ranknum.transform.parent.gameObject.SetActive( false );
            def.DrawNumber( mile_num,    5, RecordData.s_nLongDistance_Best_Ranking, "num_m", true );
            time_Hour.transform.parent.gameObject.SetActive( false );

        }
        Maker_Update();

        // プロフィール名を取得
        userName.text = UserProfile.s_UserName;


    }

	/// <summary>
	/// Removes the debug GUI delegate that Start registers in debug builds.
	/// </summary>
	void OnDestroy() 
    {
        TADebug.GUIDrawDelegateRemove( OnGUITest );
    }

    /// <summary>
    /// Polls the send state every frame, so the buttons follow SendScore.canSendScore without any
    /// event.
    /// </summary>
    void Update()
    {
        SendButton_Update();
    }

    /// <summary>
    /// Turns each button's collider off so taps are ignored, and sets the alpha of every UIWidget
    /// on the button and its children to 0.5 when sending is not allowed, or 1.0 when it is.
    /// </summary>
    public void SendButton_Update()
    {
        btn_upload.GetComponent<BoxCollider>().enabled = SendScore.canSendScore ? true : false;
        var widget_u = btn_upload.GetComponentsInChildren<UIWidget>();
        foreach (var w in widget_u)
        {
            Color tmpColor = w.color;
            tmpColor.a = (SendScore.canSendScore) ? 1.0f : 0.5f;
            w.color = tmpColor;
        }

        btn_send.GetComponent<BoxCollider>().enabled = SendScore.canSendScore ? true : false;
        var widget_s = btn_send.GetComponentsInChildren<UIWidget>();
        foreach (var w in widget_s)
        {
            Color tmpColor = w.color;
            tmpColor.a = (SendScore.canSendScore) ? 1.0f : 0.5f;
            w.color = tmpColor;
        }
    }

    /// <summary>
    /// Builds a two-digit sprite name (arrival zone 3 becomes "zone03") and resizes the sprite to
    /// its native pixel size.
    /// </summary>
    public void ZoneName_Set()
    {
        // In battle mode the zone sprite keeps whatever it showed before.
        if (def.isBurarinpic) return; // 対戦モードならゾーン名表示しない

        string spriteName = string.Format("zone{0:D2}", RecordData.s_nArrivalZone_EJ);
        
        UISprite sprite = zonename.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }

    /// <summary>
    /// Lights every zone marker up to and including the best arrival zone. For example, a maximum
    /// of 2 gives zones 0, 1 and 2 "maker1" and the rest "maker0". In ranking mode a_nMax stays 0,
    /// so only zone 0 is lit. Each child named "maker_" plus the zone string must exist, or
    /// FindChild returns null and GetComponent throws.
    /// </summary>
    public void Maker_Update()
    {
        string a_ProperName = string.Empty;
        UISprite a_Sprite = null;
        int a_nMax = 0;
        if( def.isEndlessJourney ) {
            a_nMax = RecordData.s_nArrivalZone_EJ;
        } else if( def.isBurarinpic ) {
            a_nMax = RecordData.s_nArrivalZone_BP;
        }
        for( int ii=0; ii<def.c_nAllZoneNum; ii++ ) {
            a_ProperName = "maker_" + def.Zone_GetString( ii );
            a_Sprite = maker.transform.FindChild( a_ProperName ).GetComponent<UISprite>();
            if( a_nMax >= ii ) {
                a_Sprite.spriteName = "maker1";
            } else {
                a_Sprite.spriteName = "maker0";
            }
        }
    }

    /// <summary>
    /// Triggers "out" on every bar whose "root" child is active, and resets "in" first so a pending
    /// "in" cannot replay afterwards. Only the AnimationEvent of the last bar triggered is awaited.
    /// When no bar is active, the coroutine ends after a single frame.
    /// </summary>
    public IEnumerator InfoBar_Out()
    {
        AnimationEvent a_Animevent = null;
        {
            int a_nMax = wndbar.transform.childCount;
            for( int ii=0; ii<a_nMax; ii++ ) {
                GameObject            a_Bar  = wndbar.transform.GetChild(ii).gameObject;
                GameObject a_Root = null;

                if( a_Bar.transform.FindChild( "root" ) ) {
                    a_Root = a_Bar.transform.FindChild( "root" ).gameObject;
                } else {
                    continue; // a_Rootがなけりゃなにもできんやろ
                }

                if( a_Root.activeSelf == true ) {
                    Animator    a_Anim = a_Bar.GetComponent<Animator>();
                    a_Animevent = a_Bar.GetComponent<AnimationEvent>();
                    a_Anim.ResetTrigger("in");
                    a_Anim.SetTrigger("out");
                }

            }
            if( a_Animevent != null ) {
                while( a_Animevent.bAnimEnd==false ) {
                    yield return 0;
                }
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Destroys every open window and nulls its field, so later checks see it as closed. Fields
    /// that hold components are destroyed through their gameObject, so the whole window goes.
    /// </summary>
    public void Window_AllDelete()
    {
        if( wnd_UserProfile != null ) {
            Destroy( wnd_UserProfile.gameObject );
            wnd_UserProfile = null;
        }

        if( wnd_Help != null ) {
            Destroy( wnd_Help.gameObject );
            wnd_Help = null;
        }

        if( wnd_privacypolicy != null ) {
            Destroy( wnd_privacypolicy.gameObject );
            wnd_privacypolicy = null;
        }

        if( wnd_Ranking != null ) {
            Destroy( wnd_Ranking.gameObject );
            wnd_Ranking = null;
        }

        if( wnd_Record != null ) {
            Destroy( wnd_Record.gameObject );
            wnd_Record = null;
        }


    }

    /// <summary>
    /// Starts the coroutine by its name as a string, so renaming Option_Exec without updating the
    /// string breaks the button at runtime. The same applies to every *DidPush method below.
    /// </summary>
    public void OptionDidPush()
    {
        StartCoroutine( "Option_Exec" );
    }
    /// <summary>
    /// Switches to the option bar only; no window is created.
    /// </summary>
    public IEnumerator Option_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_option_anim.ResetTrigger( "out" );
        infobar_option_anim.SetTrigger( "in" );
        while( infobar_option_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        m_bTouch = true;
        yield return 0;
    }

    public void RecordDidPush()
    {
        StartCoroutine( "Record_Exec" );
    }

    /// <summary>
    /// After the record bar is in, hides the title and start button and creates the record window
    /// under uiRoot.
    /// </summary>
    public IEnumerator Record_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_record_anim.ResetTrigger( "out" );
        infobar_record_anim.SetTrigger( "in" );
        while( infobar_record_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( false );
        btn_start.gameObject.SetActive( false );
        wnd_Record = RecordData.Create( uiRoot );

        m_bTouch = true;
        yield return 0;
    }
    
    public void HelpDidPush()
    {
        StartCoroutine( "Help_Exec" );
    }

    /// <summary>
    /// Loads the help prefab and waits one frame before setting its y position to -20.
    /// </summary>
    public IEnumerator Help_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_help_anim.ResetTrigger( "out" );
        infobar_help_anim.SetTrigger( "in" );
        while( infobar_help_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( false );
        btn_start.gameObject.SetActive( false );
        wnd_Help = ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_help", ResourceManager.eGroup.EXTERNAL );

        yield return 0;
        CSTransform.SetPos_Y( wnd_Help.transform, -20.0f, true );
        m_bTouch = true;
        yield return 0;
    }

    /// <summary>
    /// Flips between the two languages and stores the same 0/1 values that Start uses. Only def and
    /// PlayerPrefs change here.
    /// </summary>
    public void LanguageDidPush()
    {
        if( def.isJapanese ) {
            def.c_Language = def.eLanguage.English;
            PlayerPrefs.SetInt(Key_Get( eConfig.Language ), 1);
        }else if( def.isEnglish ) {
            def.c_Language = def.eLanguage.Japanese;
            PlayerPrefs.SetInt(Key_Get( eConfig.Language ), 0);
        } 
    }
    
    /// <summary>
    /// The names are swapped compared with the other buttons: Ranking_Exec is the entry point and
    /// RankingDidPush is the coroutine it starts by name.
    /// </summary>
    public void Ranking_Exec()
    {
        StartCoroutine( "RankingDidPush" );
    }
    /// <summary>
    /// If a score can be sent, finds btn_send under the ranking bar's first child and pulses it
    /// between scale 1 and 1.2 every 0.8 s. It then opens the ranking window and hands it uiRoot.
    /// </summary>
    public IEnumerator RankingDidPush()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_ranking_anim.ResetTrigger( "out" );
        infobar_ranking_anim.SetTrigger( "in" );
        while( infobar_ranking_animevent.bAnimEnd == false ) {
            yield return 0;
        }

        if ( SendScore.canSendScore )
        {
            Transform sendbtn_panel = infobar_ranking_anim.transform.GetChild(0);
            m_SendButton = sendbtn_panel.FindChild("btn_send").gameObject;
            
            iTween.ScaleTo(m_SendButton, iTween.Hash("x", 1.2f, "y", 1.2f, "time", 0.8f, "loopType", "pingPong", "easetype", iTween.EaseType.linear));
        }


        title_sprite.SetActive( false );
        btn_start.gameObject.SetActive( false );
        wnd_Ranking = ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_ranking", ResourceManager.eGroup.EXTERNAL );
        wnd_Ranking.GetComponent<Ranking>().uiRoot = uiRoot;
        SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_ranking);

        // Opening the ranking window always starts an upload, even though no button was pressed.
        // Input comes back before it, and the upload holds it until it ends.
        m_bTouch = true;
        UpLoadButtonDidPush();

        yield return 0;
    }

    /// <summary>
    /// Returns only the bar to the title state; windows and title sprites are left as they are.
    /// </summary>
    public void BackTitleDidPush()
    {
        StartCoroutine( "BackTitle_Exec" );
    }
    public IEnumerator BackTitle_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        m_bTouch = true;
        yield return 0;
    }
    public void BackModeSelectDidPush()
    {
        StartCoroutine( "BackModeSelect_Exec" );
    }
    /// <summary>
    /// Brings back the title sprite and start button, hides every mode select element and restarts
    /// the title BGM.
    /// </summary>
    public IEnumerator BackModeSelect_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.SetActive( true );

        // モードセレクトを元に戻す
        sgn_modeselect.SetActive( false );
        btn_mode_endless.SetActive( false );
        btn_mode_battle.SetActive( false );
        btn_mode_ranking.SetActive( false );
        btn_gamestart.SetActive( false );
        SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_title);
        m_bTouch = true;
        yield return 0;
    }

    public void BackEditDidPush()
    {
        StartCoroutine( "BackEdit_Exec" );
    }
    /// <summary>
    /// Back from profile edit: restores the title and destroys the profile window if it is open.
    /// </summary>
    public IEnumerator BackEdit_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.gameObject.SetActive( true );
        if( wnd_UserProfile != null ) {
            Destroy( wnd_UserProfile.gameObject );
            wnd_UserProfile = null;
        }
        m_bTouch = true;
        yield return 0;
    }
    
    public void BackRecordDidPush()
    {
        StartCoroutine( "BackRecord_Exec" );
    }
    /// <summary>
    /// Back from records: restores the title and destroys the record window if it is open.
    /// </summary>
    public IEnumerator BackRecord_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.gameObject.SetActive( true );
        if( wnd_Record != null ) {
            Destroy( wnd_Record.gameObject );
            wnd_Record = null;
        }
        m_bTouch = true;
        yield return 0;
    }

    public void BackHelpDidPush()
    {
        StartCoroutine( "BackHelp_Exec" );
    }
    /// <summary>
    /// Back from help: restores the title and destroys the help window if it is open.
    /// </summary>
    public IEnumerator BackHelp_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.gameObject.SetActive( true );
        if( wnd_Help != null ) {
            Destroy( wnd_Help.gameObject );
            wnd_Help = null;
        }
        m_bTouch = true;
        yield return 0;
    }

    public void BackRankingDidPush()
    {
        StartCoroutine( "BackRanking_Exec" );
    }
    /// <summary>
    /// Besides closing the ranking window, removes the send button's pulse tween and resets its
    /// scale to 1, because a removed tween leaves the scale wherever the pulse stopped.
    /// </summary>
    public IEnumerator BackRanking_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.gameObject.SetActive( true );
        if( wnd_Ranking != null ) {
            Destroy( wnd_Ranking.gameObject );
            wnd_Ranking = null;
        }

        if (m_SendButton != null && m_SendButton.GetComponent<iTween>() )
        {
            Destroy(m_SendButton.GetComponent<iTween>());
            m_SendButton.transform.localScale = Vector3.one;
        }
        SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_title);
        m_bTouch = true;
        yield return 0;
    }

    public void BackPrivacyPolicyDidPush()
    {
        StartCoroutine( "BackPrivacyPolicy_Exec" );
    }
    /// <summary>
    /// Back from the privacy policy: closes that window and restarts the title BGM.
    /// </summary>
    public IEnumerator BackPrivacyPolicy_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_title_anim.ResetTrigger( "out" );
        infobar_title_anim.SetTrigger( "in" );
        while( infobar_title_animevent.bAnimEnd == false ) {
            yield return 0;
        }
        title_sprite.SetActive( true );
        btn_start.gameObject.SetActive( true );
        if( wnd_privacypolicy != null ) {
            Destroy( wnd_privacypolicy.gameObject );
            wnd_privacypolicy = null;
        }
        SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_title);

        m_bTouch = true;
        yield return 0;
    }

    public void StartDidPush()
    {
        StartCoroutine( "Start_Exec" );
    }
    /// <summary>
    /// Shows the mode select sign and the three mode buttons and hides the title. btn_gamestart is
    /// not activated here.
    /// </summary>
    public IEnumerator Start_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_modeselect_anim.ResetTrigger( "out" );
        infobar_modeselect_anim.SetTrigger( "in" );
        while( infobar_modeselect_animevent.bAnimEnd == false ) {
            yield return 0;
        }

        // モードセレクトにしておく
        sgn_modeselect.SetActive( true );
        btn_mode_endless.SetActive( true );
        btn_mode_battle.SetActive( true );

        btn_mode_ranking.SetActive(true);
        title_sprite.SetActive( false );
        btn_start.gameObject.SetActive( false );
        m_bTouch = true;
        SoundHelper.instance.BgmPlay(SoundHelper.eNo.bgm_select);
        yield return 0;
    }

    public void EditDidPush()
    {
        StartCoroutine( "Edit_Exec" );
    }

    /// <summary>
    /// Opens the profile editor window after the profile bar is in.
    /// </summary>
    public IEnumerator Edit_Exec()
    {
        m_bTouch = false;
        yield return StartCoroutine( InfoBar_Out() );
        yield return new WaitForSeconds( 0.5f );
        infobar_profile_anim.ResetTrigger( "out" );
        infobar_profile_anim.SetTrigger( "in" );
        while( infobar_profile_animevent.bAnimEnd == false ) {
            yield return 0;
        }

        title_sprite.SetActive( false );
        btn_start.gameObject.SetActive( false );
        wnd_UserProfile = UserProfile.Create( uiRoot );

        m_bTouch = true;
    }

    public void HMDidPush()
    {
        StartCoroutine( "HM_Exec" );
    }
    /// <summary>
    /// With c_bAUSmartPass set, opens the privacy policy, or returns at once if it is already open.
    /// In that case every other window is destroyed and all mode select elements are hidden.
    /// Otherwise, after a 1 s wait, it opens a store page on Android or iPhone; other platforms do
    /// nothing.
    /// </summary>
    public IEnumerator HM_Exec()
    {
        m_bTouch = false;

        if( def.c_bAUSmartPass == true ) {
            if( wnd_privacypolicy != null ) {
                m_bTouch = true;
                yield break;
            }
            yield return StartCoroutine( InfoBar_Out() );
            yield return new WaitForSeconds( 0.5f );
            infobar_privacypolicy_anim.ResetTrigger( "out" );
            infobar_privacypolicy_anim.SetTrigger( "in" );
            while( infobar_privacypolicy_animevent.bAnimEnd == false ) {
                yield return 0;
            }
            title_sprite.SetActive( false );
            btn_start.gameObject.SetActive( false );
            sgn_modeselect.SetActive( false );
            btn_mode_endless.SetActive( false );            
            btn_mode_battle.SetActive( false );
                        
            btn_mode_ranking.SetActive(false);
            
            Window_AllDelete();
            
            wnd_privacypolicy = ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_privacypolicy", ResourceManager.eGroup.EXTERNAL );
            m_bTouch = true;
        } else {
            RuntimePlatform a_Platform = Application.platform;
            yield return new WaitForSeconds(1.0f);
            if( a_Platform == RuntimePlatform.Android ) {
                // 待ち時間を足さないとマーケットに移動できないかもしれない。
                Application.OpenURL( "https://play.google.com/store/apps/developer?id=Sysavo+Inc." );
            } else if( a_Platform == RuntimePlatform.IPhonePlayer ) {
                Application.OpenURL( "http://itunes.apple.com/WebObjects/MZSearch.woa/wa/search?entity=software&media=software&submit=seeAllLockups&term=dorrenor" );
            }
        }
        // Both branches end here and input is turned back on.
        m_bTouch = true;
        yield return 0;
    }
    /// <summary>
    /// XOR with true flips the flag. AudioListener.volume is global, so this mutes or unmutes all
    /// audio. normalSprite is set as well as the sprite, so the button keeps the right image after
    /// hover or release.
    /// </summary>
    public void VolumeDidPush()
    {
        def.c_bVolume ^= true;
        if ( def.c_bVolume == true ) {
            AudioListener.volume = 1.0f;
            btn_vol.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vol_on";
            btn_vol.GetComponent<UIButton>().normalSprite = "btn_vol_on";
            PlayerPrefs.SetString(Key_Get( eConfig.Volume ), "1" );
        } else {
            AudioListener.volume = 0.0f;
            btn_vol.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vol_off";
            btn_vol.GetComponent<UIButton>().normalSprite = "btn_vol_off";
            PlayerPrefs.SetString(Key_Get( eConfig.Volume ), "0" );
        }
        def.Volume_Save();
    }
    /// <summary>
    /// Same toggle pattern as VolumeDidPush, with no audio change.
    /// </summary>
    public void VibrationDidPush()
    {
        def.c_bVibration ^= true;
        if ( def.c_bVibration == true ) {
            btn_vib.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vib_on";
            btn_vib.GetComponent<UIButton>().normalSprite = "btn_vib_on";
            PlayerPrefs.SetString(Key_Get( eConfig.Vibration ), "1" );
        } else {
            btn_vib.transform.FindChild( "Background" ).GetComponent<UISprite>().spriteName = "btn_vib_off";
            btn_vib.GetComponent<UIButton>().normalSprite = "btn_vib_off";
            PlayerPrefs.SetString(Key_Get( eConfig.Vibration ), "0" );
        }
        def.Vibration_Save();
    }

    /// <summary>
    /// Each button's GeneralData.intValue holds one of these values, so inserting or reordering
    /// members changes which action the existing buttons trigger. SysaVo runs HMDidPush.
    /// </summary>
    public enum eButton
    {
        Option = 0,
        Ranking,
        Trophy,
        Help,
        Edit,
        Volume,
        Vibrate,
        Language,
        Back_Title,
        Back_ModeSelect,
        Start,
        Mode_Endless,
        Mode_Battle,
        Back_Edit,
        SysaVo,
        Back_Record,
        Back_Help,
        Back_Ranking,
        Back_PrivacyPolicy,
        GameStart,
        UpLoad,
        Send,
        Mode_Ranking,
    }

    /// <summary>
    /// A sender without GeneralData gives -1, which matches no case, so the press does nothing.
    /// StartCoroutine runs a coroutine up to its first yield before returning, so m_bTouch is
    /// already false when this returns, and a second tap is blocked.
    /// </summary>
    public void onButtonDidPush( GameObject p_Sender )
    {
        if( m_bTouch == false ) {
            return;
        }
        GeneralData a_General = p_Sender.GetComponent<GeneralData>();
        int a_nIndex = -1;
        if( a_General != null ) {
            a_nIndex = a_General.intValue;
        }
        switch( (eButton)a_nIndex ) {
            case eButton.Option:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                OptionDidPush();
                break;
            case eButton.Ranking:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                Ranking_Exec();
                break;
            case eButton.Trophy:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                RecordDidPush();
                break;
            case eButton.Help:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                HelpDidPush();
                break;
            case eButton.Edit:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                EditDidPush();
                break;
            case eButton.Volume:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                VolumeDidPush();
                break;
            case eButton.Vibrate:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                VibrationDidPush();
                break;
            case eButton.Language:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                LanguageDidPush();
                break;
            case eButton.Back_Title:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackTitleDidPush();
                break;
            case eButton.Back_ModeSelect:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackModeSelectDidPush();
                break;
            case eButton.Start:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                StartDidPush();
                break;
            case eButton.Mode_Endless:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                // The mode is written to def and the game scene load starts in the same press.
                ModeButtonDidPush(def.eGameMode.EndlessJourney, def.eScrollType.Auto);
                StartCoroutine( SceneChange_Game() );
                break;
            case eButton.Mode_Ranking:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                ModeButtonDidPush(def.eGameMode.Ranking, def.eScrollType.Auto);
                StartCoroutine( SceneChange_Game() );
                break;
            case eButton.Mode_Battle:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                ModeButtonDidPush(def.eGameMode.Burarinpic, def.eScrollType.Tracking);
                StartCoroutine( SceneChange_Game() );
                break;
            case eButton.Back_Edit:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackEditDidPush();
                break;
            case eButton.SysaVo:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_hmbutton);
                HMDidPush();
                break;
            case eButton.Back_Record:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackRecordDidPush();
                break;
            case eButton.Back_Help:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackHelpDidPush();
                break;
            case eButton.Back_Ranking:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackRankingDidPush();
                break;
            case eButton.Back_PrivacyPolicy:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                BackPrivacyPolicyDidPush();
                break;
            // Starts the game with whatever mode def already holds.
            case eButton.GameStart:
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
                StartCoroutine(SceneChange_Game());
                break;
            case eButton.UpLoad:
                // Upload and send are ignored entirely, without a sound, when ranking is disabled.
                if ( def.c_bRanking == false ) return;
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_cancel);
                UpLoadButtonDidPush();
                break;
            case eButton.Send:
                if (def.c_bRanking == false) return;
                SendButtonDidPush();
                break;
        }
    }

    public void UpLoadButtonDidPush()
    {
        StartCoroutine( Upload_Exec() );
    }

    /// <summary>
    /// Stops the pulse and restores the button's scale before sending.
    /// </summary>
    public void SendButtonDidPush()
    {
        if ( ( m_SendButton != null ) && m_SendButton.GetComponent<iTween>() ) {
            Destroy(m_SendButton.GetComponent<iTween>());
            m_SendButton.transform.localScale = Vector3.one;
        }

        StartCoroutine( Send_Exec() );
    }

    /// <summary>
    /// Input stays off while the upload runs. A successful, non-null result is added to the ranking
    /// window's first screen list.
    /// </summary>
    public IEnumerator Upload_Exec()
    {
        m_bTouch = false;
        Ranking rank = wnd_Ranking.GetComponent<Ranking>();
        yield return StartCoroutine( rank.UpLoad( ( bool p_Success, JSONObject p_Result ) => { if( p_Success && p_Result != null ) rank.ScreenList[0].DataAdd( p_Result ); } ) );

        m_bTouch = true;
    }

    /// <summary>
    /// Input stays off until the ranking component's send-and-upload coroutine finishes.
    /// </summary>
    public IEnumerator Send_Exec()
    {
        m_bTouch = false;
        Ranking rank = wnd_Ranking.GetComponent<Ranking>();
        yield return StartCoroutine( rank.SendAndUpload() );
        
        m_bTouch = true;
    }

    /// <summary>
    /// Stores the mode and scroll type as ints in def and redraws the record panel for the new
    /// mode. "scale" is triggered on the chosen button and "normal" on the other, whose pending
    /// "scale" is cleared so it cannot fire later. Ranking mode changes neither animator.
    /// </summary>
    public void ModeButtonDidPush( def.eGameMode p_GameMode, def.eScrollType p_ScrollType )
    {
        def.c_nGameMode   = (int)p_GameMode;
        def.c_nScrollType = (int)p_ScrollType;

        Record_Show();

        // とりあえずいじる
        if(def.isEndlessJourney) 
        {
            btn_mode_endless.GetComponent<Animator>().SetTrigger( "scale" );
            btn_mode_battle.GetComponent<Animator>().SetTrigger( "normal" );
            btn_mode_battle.GetComponent<Animator>().ResetTrigger( "scale" );

        }
        else if( def.isBurarinpic )
        {
            btn_mode_battle.GetComponent<Animator>().SetTrigger( "scale" );
            btn_mode_endless.GetComponent<Animator>().SetTrigger( "normal" );
            btn_mode_endless.GetComponent<Animator>().ResetTrigger( "scale" );

        }
    }

    /// <summary>
    /// Input is turned off, the screen fades for 0.2 s, the BGM stops over 0.1 s and the play count
    /// is updated. The 0.2 s wait matches the fade, so the scene loads once the screen is covered.
    /// </summary>
    private IEnumerator SceneChange_Game() {
        m_bTouch = false;
        fadeScreen.FadeOut( def.c_LoadingColor, 0.2f, true );

        SoundHelper.instance.BgmStop(0.1f);

        RecordData.PlayCount_Update();
        yield return new WaitForSeconds( 0.2f );
        
        UnityEngine.SceneManagement.SceneManager.LoadScene( def.c_SceneName_Game );
    }

    /// <summary>
    /// Called by the debug GUI with a window id; the rectangle is stored back so the window stays
    /// where it was dragged.
    /// </summary>
    public void OnGUITest( int p_nWindowID )
    {
        m_TestWinRect = GUI.Window( p_nWindowID, m_TestWinRect, OnGUITestWindow, "CreateZone" );
    }

    /// <summary>
    /// Reads speed, man count, hole count and the connected-hole flag for one zone from the
    /// Texts/mapData JSON. The root key follows the current mode, with ranking as the fallback. The
    /// numbers are written as strings into the text field statics, and OnGUITestWindow parses them
    /// on its next pass.
    /// </summary>
    public void ZoneDataLoad_Debug(int p_nZoneNum)
    {
        TextAsset zoneData = Resources.Load( "Texts/mapData" ) as TextAsset;
        JSONObject jsonZoneData = new JSONObject( zoneData.ToString() );
        string rootKey = def.isEndlessJourney ? "zoneData_EJ" : def.isBurarinpic ? "zoneData_BP" : "zoneData_Ranking";

        {
            int speed = jsonZoneData[rootKey][p_nZoneNum]["speed"].i;
            s_DebugScrollSpeed = speed.ToString();
        }
        {
            int manNum = jsonZoneData[rootKey][p_nZoneNum]["manNum"].i;
            s_DebugManCount = manNum.ToString();
        }
        {
            int holeNum = jsonZoneData[rootKey][p_nZoneNum]["holeNum"].i;
            s_DebugHoleCount = holeNum.ToString();
        }
        {
            bool connectedHole = jsonZoneData[rootKey][p_nZoneNum]["connectedHole"].b;
            s_bConnectedHole = connectedHole;
        }

    }

    /// <summary>
    /// Draws the zone editor. Text fields are capped at 2, 3, 2 and 2 characters, and each
    /// non-empty field is parsed into its int static on every pass.
    /// </summary>
    public void OnGUITestWindow( int p_nWindowID )
    {
        GUILayout.BeginVertical( "box" );

        GUILayout.BeginHorizontal();
        GUILayout.Label( "ゾーン" );
        s_DebugZone = GUILayout.TextField( s_DebugZone, 2 );
        if( string.IsNullOrEmpty(s_DebugZone) == false ) {
            // A zone number at or past the limit closes the open groups and returns, and the
            // remaining fields are not drawn that frame. The text fields are limited to digits
            // only by their length, so int.Parse throws on any other character.
            if( int.Parse(s_DebugZone) >= def.c_nAllZoneNum ) {
                GUILayout.EndHorizontal();
                GUILayout.EndVertical();
                return;
            }

            // Zone data is reloaded only when the zone number changes, so hand edits to the other
            // fields are not overwritten on every pass.
            if ( s_nDebugZone != int.Parse(s_DebugZone) )
            {
                ZoneDataLoad_Debug( int.Parse(s_DebugZone) );
                s_nDebugZone = int.Parse(s_DebugZone);
            }
        }
        GUILayout.EndHorizontal();
        

        GUILayout.BeginHorizontal();
        GUILayout.Label( "速度" );
        s_DebugScrollSpeed = GUILayout.TextField( s_DebugScrollSpeed, 3 );
        if( string.IsNullOrEmpty(s_DebugScrollSpeed) == false ) {
            s_nDebugScrollSpeed = int.Parse(s_DebugScrollSpeed);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label( "上の人" );
        s_DebugManCount = GUILayout.TextField( s_DebugManCount, 2 );
        if( string.IsNullOrEmpty(s_DebugManCount) == false ) {
            s_nDebugManCount = int.Parse(s_DebugManCount);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label( "抜きの数" );
        s_DebugHoleCount = GUILayout.TextField( s_DebugHoleCount, 2 );
        if( string.IsNullOrEmpty(s_DebugHoleCount) == false ) {
            s_nDebugHoleCount = int.Parse(s_DebugHoleCount);
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        // The toggle and button use fixed rectangles inside the window instead of the layout
        // groups around them.
        s_bConnectedHole = GUI.Toggle( new Rect( 30, 250, 180, 20 ), s_bConnectedHole, "連続した穴が出現するか" );
        GUILayout.EndHorizontal();

        // Sets the create flag, and copies the zone into c_nHomeTown only when it is between 0 and
        // 11.
        if( GUI.Button( new Rect( 60, 280, 200, 20 ), "設定してスタート" ) ) {
            s_bCreate = true;
            if( s_nDebugZone >= 0 && s_nDebugZone <= 11 ) {
                def.c_nHomeTown = s_nDebugZone;
            }
        }
        GUILayout.EndVertical();
        
        // The drag rectangle covers the whole window, so it can be dragged from any point not
        // taken by a control.
        GUI.DragWindow( new Rect( 0,0,m_TestWinRect.width, m_TestWinRect.height ) );
    }

    public void ZoneCreate()
    {

    }
}
