/*
 * Builds and runs the scrolling course of bars (footholds) that the player moves along. It loads
 * per-zone data from JSON text assets into m_ZoneList, spawns bars, men, items and enemies as they
 * near the right edge, and deletes bars that have passed the left edge. It also scrolls the screen
 * root and hands the game from one zone to the next. PlayGameReady must run first: it calls Init,
 * loads two zones, waits for bars and backgrounds, places the screen and player, then sets
 * s_bReady. While s_bReady is true, Update drives Bar_Manager, Man_Manager, Item_Manager and both
 * scroll steps every frame. CheckZoneEnd clears s_bReady during a checkpoint sequence, preloads
 * the zone after next, and only then advances m_nZoneNum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// マップそのものを管理
public class mapManager : MonoBehaviour
{
    /// <summary>
    /// Init assigns this string as the GameObject's tag.
    /// </summary>
    public static string eTag = "mapManager";

    [SerializeField]  private int m_nZoneNum;           //ゾーンの番号
    [SerializeField]  private int m_nBarCount_Zone;     //ゾーン内でのバーの番号
    [SerializeField]  private int m_nBarCount_All;      //ゾーンを全て合わせたバーの番号
    int               m_nLongDistance;                  //最長距離
    [SerializeField]  private int m_nCatchCount;        //目線の足場のバーの積算カウント
    //以下、バトル始め用
    [SerializeField]  private int m_nMile;              //走行距離
    /// <summary>
    /// Static, so it survives across instances; Init resets it to 1 and CheckZoneEnd raises it each
    /// time the next zone is the home town. ZoneDataLoad picks mapData for round 1 and mapData2
    /// otherwise, and bBeginAndRound1 depends on it.
    /// </summary>
    [SerializeField]  public static int s_nRound;                //何周目か
    /// <summary>
    /// Each bar that ZoneDataLoad builds takes this value as its nNumber_All and then raises it by
    /// one. Only Init resets it, so numbering runs on across zones and rounds.
    /// </summary>
    [SerializeField]  private int m_nCreateCount;       //BarDataのナンバー採番時の積算カウント
    /// <summary>
    /// Counts bars in the same way but drives the bar's x position: each step moves the next bar
    /// one sprite width to the right.
    /// </summary>
    int               m_nCreateCount_ForPos;            //BarDataのナンバー採番時の位置更新用積算カウント

    /// <summary>
    /// Set per zone from ScrollMoveValue_Get, and applied per second in Scroll_Auto by multiplying
    /// with Time.deltaTime.
    /// </summary>
    [SerializeField]  private float m_ScrollMove_X;     //ゾーン単位で設定するスクロール速度（X軸）                     

    /// <summary>
    /// Width added beyond def.c_ScreenSize.x once the wndbar scale is applied. Bar x positions are
    /// shifted left by half of it, the spawn limit in Bar_Manager grows by it, and Mist_Create uses
    /// it to find the left edge.
    /// </summary>
    float             m_fAddWidth;                      // 画全体の追加サイズ
    
    public static GameObject s_BarPref;
    public GameObject barRoot;
    public Fade       fadeScreen;
    public Fade       fadeGameScreen;

    public Player     m_Player;
    public Mist       m_Mist;
    public GameObject m_StaffRoll;
    public GameObject m_MyBest;
    
    public loading loading;
    
    /// <summary>
    /// After Init this holds one entry per zone, c_nAllZoneNum in all, indexed by zone number;
    /// ZoneDataLoad replaces the empty entries with loaded ones.
    /// </summary>
    public List<zoneData> m_ZoneList;       // ゾーン管理用リスト
    /// <summary>
    /// Copied from def.PlayTurnToZone_Get. The code looks up a man's nZoneNum in this list to get
    /// the m_ZoneList slot whose manList holds him; PlayTurnList_ValueGet does the reverse lookup.
    /// </summary>
    public List<int> m_nPlayTurnList2;      // プレイ順リスト2
    /// <summary>
    /// CheckZoneEnd sets the entry for a zone to true when the player leaves it.
    /// </summary>
    public List<bool> m_bClearList;         // クリアしているか

    /// <summary>
    /// The playback sites choose row 0 for endless or ranking mode and row 1 otherwise, then index
    /// by zone number. Each row has twelve entries, so the zone number must stay below twelve.
    /// </summary>
    public SoundHelper.eNo[][] m_BGMTable;

    /// <summary>
    /// Manager_Exec does its per-frame work only while this is true. It is false from Init until
    /// the end of PlayGameReady, and again while CheckZoneEnd runs.
    /// </summary>
    public static bool s_bReady;            //準備が出来ているか
    /// <summary>
    /// Keeps Init from widening def.c_nScreenBarMax more than once, because static state survives a
    /// retry.
    /// </summary>
    public static bool s_bOnlyOnce;         // 初回のみか

    /// <summary>
    /// When true, Init skips the screen width measurement. PlayGameReady clears it at the end.
    /// </summary>
    bool              m_bRetry;             // リトライか
    bool              m_bContinue;          // コンティニューか
    /// <summary>
    /// Set when Burarinpic finishes its first round; nMile then stops updating and the timer is not
    /// restarted after checkpoints.
    /// </summary>
    bool              m_bClear_BP;
    
    /// <summary>
    /// Vertical scroll still to be applied. Scroll_Y(BarData, bool) adds to it and the per-frame
    /// Scroll_Y() drains it gradually.
    /// </summary>
    public float m_fAddTo_Y;                // 縦の加算量
    /// <summary>
    /// True from the moment a zone end is detected until CheckZoneEnd finishes the change of zone.
    /// </summary>
    public bool m_bCheckPoint;              //チェックポイント通過フラグ
    
    int  m_nConSto   = 99999;

    /// <summary>
    /// The last bar record built by ZoneDataLoad. It carries across calls, so the first bar of a
    /// newly loaded zone gets its margin from the last bar of the zone loaded before it.
    /// </summary>
    BarData m_FrontBar  = new BarData();

    public int nZoneNum         //ゾーンの番号
    {
        get { return m_nZoneNum; }
        set { m_nZoneNum = value; }
    }
    
    public int nBarCount_Zone   //ゾーン内でのバーの番号
    {
        get { return m_nBarCount_Zone; }
        set { m_nBarCount_Zone = value; }
    }

    public int nBarCount_All    //ゾーンを全て合わせたバーの番号
    {
        get { return m_nBarCount_All; }
        set { m_nBarCount_All = value; }
    }

    public int nLongDistance  //最長距離
    {
        get { return m_nLongDistance; }
        set { m_nLongDistance = value; }
    }
    
    public int nCatchCount      //目線の足場のバーの積算
    {
        get { return m_nCatchCount; }
        set { m_nCatchCount = value; }
    }

    /// <summary>
    /// Bars left before the end of the current zone; 0 before any zone list exists. In round 1 at
    /// the home town the start bars are also taken off. Example: nBarNum 100, m_nBarCount_Zone 20
    /// and c_nStartBarNum 5 give 75.
    /// </summary>
    [SerializeField]
    public int remainingBarCount
    {
        get
        {
            if (m_ZoneList == null || m_ZoneList.Count == 0)            { return 0; }
            if (bBeginAndRound1)  { return m_ZoneList[m_nZoneNum].nBarNum - m_nBarCount_Zone - def.c_nStartBarNum; }
            return m_ZoneList[m_nZoneNum].nBarNum - m_nBarCount_Zone ;
        }
    }
    
    //以下、バトル始め用
    public int nMile            //走行距離
    {
        // Recomputes the distance as ten per bar passed in endless and ranking modes, and in
        // Burarinpic until it is cleared. In other cases it returns the last value, so after a
        // Burarinpic clear the distance freezes. Example: 37 bars gives 370.
        get
        {
            if (def.isEndlessJourney || def.isRanking) {
                m_nMile = m_nBarCount_All * 10;
            }
            else if ( def.isBurarinpic && !m_bClear_BP) {
                m_nMile = m_nBarCount_All * 10;
            }

            // m_nConSto caps the returned distance; with its starting value of 99999 the cap only
            // matters for very long runs.
            if (m_nConSto < m_nMile) {
                m_nMile = m_nConSto;
            }

            return m_nMile;
        }
    }

    public int  nCreateCount     { get { return m_nCreateCount; }     set { m_nCreateCount = value; } }// BarDataのナンバー採番時の積算カウント
    public int  nCreateCount_ForPos{ get { return m_nCreateCount_ForPos; } set { m_nCreateCount_ForPos = value; } }// BarDataのナンバー採番時の位置更新用積算カウント
    public float scrollMove_X { get { return m_ScrollMove_X; } set { m_ScrollMove_X = value; } }//ゾーン単位で設定するスクロール速度（X軸）

    public float fAddWidth { get { return m_fAddWidth; } set { m_fAddWidth = value; } }// 画全体の追加サイズ

    /// <summary>
    /// True only at the home town during round 1, the zone that also holds the start bars.
    /// </summary>
    public bool bBeginAndRound1 { get { if ( m_nZoneNum == def.c_nHomeTown && (s_nRound == 1) ) { return true; } return false; } }
    
    public bool bRetry      { get { return m_bRetry; }      set { m_bRetry = value; } }
    public bool bContinue   { get { return m_bContinue; }   set { m_bContinue = value; } }
    public bool bClear_BP   { get { return m_bClear_BP; }   set { m_bClear_BP = value; } }
    
    //--------------------------------------------
    // Bp用ゾーンナンバー取得
    //--------------------------------------------
    public static int BPZoneNum_Get(int p_nZoneNum )
    {
        // Zone 0 stays 0; any other zone n maps to c_nAllZoneNum - n, reversing the order. Example
        // with c_nAllZoneNum of 12: zone 1 gives 11 and zone 11 gives 1.
        if (p_nZoneNum == 0) {  return p_nZoneNum;  }
        return (p_nZoneNum - def.c_nAllZoneNum) * -1;
    }
    
    //--------------------------------------------
    //  初期化処理
    //--------------------------------------------
    public void Init( int p_nZoneNum = 0)
    {
        // The tag is set first so that lookups by tag can find this object from here on.
        gameObject.tag = eTag;              // ★Resorcesとの連携

        s_bReady = false;                   //準備が出来ているか

        // 変数の初期化
        m_nZoneNum          = p_nZoneNum;   //ゾーンの番号
        m_nBarCount_Zone    = 0;            //ゾーン内でのバーの番号
        m_nBarCount_All     = 0;            //全てのバーの番号
        m_nLongDistance     = 0;            //最長距離
        m_nMile             = 0;            //走行距離
        m_nCreateCount      = 0;            //BarDataのナンバー採番時の積算カウント
        m_nCreateCount_ForPos = 0;          //BarDataのナンバー採番時の位置更新用積算カウント
        m_nCatchCount       = 0;            //目線の足場のバーの積算カウント
        // Restarting at round 1 makes the following ZoneDataLoad read the first-round data file.
        s_nRound            = 1;            //何周目か
        m_bClear_BP         = false;

        // Rebuilt on every Init. The outer index is the mode row and the inner index is the zone
        // number.
        m_BGMTable =
        new SoundHelper.eNo[][]
        {
            new SoundHelper.eNo[] {    //エンドレスジャーニー
                                  SoundHelper.eNo.bgm_jpn,          //nipponmonogatati
                                  SoundHelper.eNo.bgm_pfc,          //nipponmonogatati
                                  SoundHelper.eNo.bgm_usa,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_bra,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_afc,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_esp,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_eng,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_ita,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_rus,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_ind,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_npa,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_cha,          //nipponmonogatati
                                  },

            new SoundHelper.eNo[] {    //バブルパニック
                                  SoundHelper.eNo.bgm_battle1,         // Normal
                                  SoundHelper.eNo.bgm_battle2,         // 日本列島
                                  SoundHelper.eNo.bgm_battle2,         // パフォーマンス道中
                                  SoundHelper.eNo.bgm_battle2,         // アメリカ横断
                                  SoundHelper.eNo.bgm_battle3,         // ブラジル密林
                                  SoundHelper.eNo.bgm_battle3,         // アフリカ砂漠
                                  SoundHelper.eNo.bgm_battle3,         // 南欧街道
                                  SoundHelper.eNo.bgm_battle4,         // 北欧街道
                                  SoundHelper.eNo.bgm_battle4,         // ロシア道中
                                  SoundHelper.eNo.bgm_battle4,         // インド平原
                                  SoundHelper.eNo.bgm_battle5,         // 北極道中
                                  SoundHelper.eNo.bgm_battle5,         // 中国横断
              },

            new SoundHelper.eNo[] {    //ランキング      エンドレスと同じ
                                  SoundHelper.eNo.bgm_jpn,          //nipponmonogatati
                                  SoundHelper.eNo.bgm_pfc,          //nipponmonogatati
                                  SoundHelper.eNo.bgm_usa,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_bra,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_afc,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_esp,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_eng,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_ita,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_rus,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_ind,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_npa,          //adoi nipponmonogatari
                                  SoundHelper.eNo.bgm_cha,          //nipponmonogatati
            },
        };
        
        m_ZoneList   = new List<zoneData>();    // ゾーン管理用リスト
        m_bClearList = new List<bool>();        // クリアしているか
        
        // ZoneData初期化
        for (int a = 0; a < def.c_nAllZoneNum; a++) {
            m_ZoneList.Add(new zoneData());
            m_bClearList.Add(false);
        }

        m_nPlayTurnList2 = new List<int>();    // プレイ順リスト2
        // The list returned must have at least c_nAllZoneNum entries, because it is read by index
        // without a check.
        List<int> list = def.PlayTurnToZone_Get(p_nZoneNum);
        for (int a = 0; a < def.c_nAllZoneNum; a++) {
            m_nPlayTurnList2.Add(list[a]);
        }
        
        // Loaded through ResourceManager under the shared prefab path.
        s_BarPref = ResourceManager.PrefabLoad(defSystem.c_PrefabPath + "bar_00" , ResourceManager.eGroup.EXTERNAL);

        //スクロールの値を初期化
        CSTransform.SetPos_Y(scn_game.screenRoot.transform, 80f);//80
        
        // barRoot has to exist before BarCreate_Wait counts its children and ScreenRoot_Set reads
        // one of them.
        BarRoot_Create();
        
        // Measures how much wider the scaled wndbar sprite is than the base screen, and how many
        // extra bars that needs. Example: width 640 and scale 1.25 give a fact width of 800 and
        // m_fAddWidth 160; with bars 64 wide, 160/64 = 2.5 rounds up to 3 bars.
        if (!m_bRetry) {
            //スクリーンサイズの調整
            Vector2 spriteSize;
            Vector2 spriteScale;
            spriteScale =  scn_game.uiRootBottom.transform.FindChild("wndbar").localScale;
            def.c_fFactWidth = def.c_ScreenSize.x * spriteScale.x;
            m_fAddWidth = def.c_fFactWidth - def.c_ScreenSize.x;
                                
            spriteSize = BarData.spriteSize;
            float fWidth = m_fAddWidth;
            float fShowBarNum = fWidth / spriteSize.x;
            int nResult = Mathf.CeilToInt(fShowBarNum);

            // Applied only on the first Init of the process, so repeated games do not keep growing
            // the bar limit.
            if (!s_bOnlyOnce) {
                s_bOnlyOnce = true;
                def.c_nScreenBarMax += nResult;
            }
        }

        //プレイヤーの作成
        if ( m_Player == null )
        {
            // The player is created once, with touch off until the ready-go animation has ended.
            m_Player = Player.Create(scn_game.screenRoot, Vector3.zero, this);
            m_Player.bTouch = false;
        }

        // 評価用スコアを初期化
        Evaluate.s_nEvaluate_Score = 0;
        // チェックポイントで表示済みのアイテム数を初期化
        CheckPoint.s_nShowFinishedCount = 0;
    }

    /// <summary>
    /// Creates the parent for all live bars once, under the screen root, so moving the screen root
    /// scrolls every bar. Bar_Manager relies on the order of its children, because the last child
    /// is the most recently created bar.
    /// </summary>
    public void BarRoot_Create()
    {
        if (barRoot == null)
        {
            GameObject barRootObj = new GameObject("barRoot");
            barRootObj.transform.parent = scn_game.screenRoot.transform;
            barRootObj.transform.localScale = Vector3.one;
            CSTransform.SetPos_Y(barRootObj.transform, 0f );

            barRoot = barRootObj;
        }
    }

    /// <summary>
    /// Sets up a run: loading overlay, Init at the home town, then ZoneDataLoad of two zones from
    /// the home town. It waits for the bars and backgrounds, places the screen and player, and
    /// waits for any interstitial and the loading screen. After the start animation it starts the
    /// BGM, enables touch and scrolling, and finally sets s_bReady.
    /// </summary>
    public IEnumerator PlayGameReady( int p_nZoneNum = 0 ,bool p_bAllZone = false , GameObject p_CommentRoot = null)
    {
        if (fadeScreen != null) {
            fadeScreen.FadeOut(def.c_LoadingColor);  // ローディング中の画面表示
        }
        
        // The loading overlay is made a child of fadeScreen and given a ten-second maximum loading
        // time.
        GameObject LoadingObj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "Loading", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
        loading = LoadingObj.GetComponent<loading>();
        
        GameUtils.AttachChild(fadeScreen.gameObject, loading.gameObject);
        loading.transform.GetComponent<loading>().fLoadingTimeMax = 10f;
        
        Init(  def.c_nHomeTown );

        // インタースティシャル動画再生
        bool bWait = true;
        // The interstitial runs as its own coroutine alongside the loading below. Its callback
        // clears bWait, and the loop before ReadiNess_GameStart waits on that flag.
        if (scn_game.s_bInterstitialShow) {
            StartCoroutine(InterStitial_Exec(() => {
                scn_game.s_bInterstitialShow = false;
                bWait = false;
            }));
        } else {
            bWait = false;
        }
        
        //全国分の読み込み
        yield return StartCoroutine(ZoneDataLoad(  def.c_nHomeTown, s_nRound, 2 ));
        
        //初期位置の足場を作成
        yield return StartCoroutine( BarCreate_Wait() );
        
        //スクリーンの位置を調整
        ScreenRoot_Set();
        // The steps so far load the home zone and the next one, build bars until BarCreate_Wait
        // sees the target count, and shift the screen. This waits until both zones' backgrounds
        // report ready.
        yield return StartCoroutine( BGCreate_Wait() );

        //初期位置にする
        m_ZoneList[m_nZoneNum].BgData.ScrollSet(0f, -353f);
        
        //プレイヤーのデータを調整
        float fScrollSpeed = GetZoneData(m_nZoneNum).fScrollSpeed;
        // The zone's speed value becomes the per-second x movement that Scroll_Auto uses.
        m_ScrollMove_X = ScrollMoveValue_Get(fScrollSpeed);
        

        m_ZoneList[ m_nZoneNum ].BgData.panel.enabled = true;
        // With no target the player hangs from the last start bar.
        PlayerData_Set();
        
        scn_game scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
        // The life display shows one less than nLife.
        def.DrawNumber(scn.lifenum, 1, m_Player.nLife - 1, "num_m", false, false);
        // A retry resets the retry counter unless def.c_bAUSmartPass is set.
        if (!def.c_bAUSmartPass && m_bRetry)  scn_game.s_nRetryCount = 0;   // リトライは回数カウント対象外.
        while (bWait)  yield return 0;    // インタースティシャル広告表示中
        
        //読み込み終了
        loading.GetComponent<loading>().ReadiNess_GameStart();
        while ( !loading.GetComponent<loading>().bLoadingEnd)  yield return 0;
        
        // The screen fades in only after the loading component reports bLoadingEnd, and the
        // overlay is destroyed straight after.
        fadeScreen.FadeIn(def.c_LoadingColor, 0.2f);
        Destroy(loading.gameObject);
        
        yield return new WaitForSeconds(0.2f);

        //Readygo
        {
            // The prefab and animator trigger depend on the mode: readygo for endless or ranking,
            // try with the 1stTry trigger for Burarinpic.
            string prefName = string.Empty;
                   if (def.isEndlessJourney || def.isRanking) { prefName = "readygo"; }
              else if (def.isBurarinpic)     { prefName = "try"; }

            GameObject RGObj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + prefName, ResourceManager.eGroup.EXTERNAL, Vector3.zero);
            RGObj.transform.parent = scn_game.gameRoot.transform;
            RGObj.transform.localScale = Vector3.one;

            string trigger = string.Empty;
                   if (def.isEndlessJourney || def.isRanking){ trigger = "readygo"; }
              else if (def.isBurarinpic)                { trigger = "1stTry"; }

            RGObj.GetComponent<Animator>().SetTrigger(trigger);
            // Polls the AnimationEvent each frame, so the game does not start until the start
            // animation signals its end.
            while (!RGObj.GetComponent<AnimationEvent>().bAnimEnd) {   yield return 0;   }

            Destroy(RGObj);
        }
        //BGM再生
        {
            // Row 0 is for endless or ranking mode and row 1 for Burarinpic, indexed by the
            // current zone.
            int mode = (def.isEndlessJourney || def.isRanking) ? 0 : 1;
            SoundHelper.instance.BgmPlay( m_BGMTable[ mode ][ m_nZoneNum ] );
        }

        //プレイヤーとエネミーをタッチ可能にする
        m_Player.bTouch = true;

        // Enemies are found by tag under the screen root, then made touchable and their animators
        // set to normal speed.
        List<Enemy> Enemylist = Enemy_AllGet();
        foreach ( Enemy enemyobj in Enemylist )
        {
            enemyobj.bTouch = true;
            enemyobj.animator.speed = 1f;
        }
        
        //スクロールを可能にする
        def.c_bDebugScroll = true;
        
        //ゲームのスコア計測
        scn_game.timeMeasure.bStop = false;
        
        //コメンタリーが指定されていたら生成
        if ( p_CommentRoot != null) Commentary.Create(p_CommentRoot);
        
        //一旦止まっているはずのコメンタリーを再開する
        Commentary.instance.Resume();
        
        //ゲームスタートにコメンタリーを再生
        if (def.isEndlessJourney || def.isRanking)
            {Commentary.instance.Commentary_Show((int)Commentary.eCondition_EJ.PlayStart, 1); }
        else if (def.isBurarinpic)
            {Commentary.instance.Commentary_Show((int)Commentary.eCondition_BP.PlayStart, 1); }

        // Clearing the retry flag means the next Init measures the screen again unless a caller
        // sets it.
        m_bRetry = false;
        //準備完了
        s_bReady = true;
    }

    // インタースティシャル動画再生
    public IEnumerator InterStitial_Exec(System.Action p_Callback)
    {
        // Outside ranking mode, with def.c_bAUSmartPass, or in the editor, no ad is shown and the
        // callback runs at once.
        if (def.c_bAUSmartPass || !def.isRanking || Application.isEditor) {
            p_Callback();
            yield break;
        }
        
        // 広告表示
        bool bWait = true;
        // The wait ends on either the ad's completion delegate or the failed-to-load callback, and
        // the caller's callback runs after that. Each call adds another handler to
        // failedToLoadCallback.
        AdManager.instance.googleAdsManager.ShowInterstitial(
          delegate()
          {
              bWait = false;
          }
        );
        AdManager.instance.googleAdsManager.interstitialDel.failedToLoadCallback +=
          delegate()
          {
              //失敗しても終了
              bWait = false;
          };
        
        while (bWait) {
          yield return 0;
        }

        p_Callback();
    }
    
    //マップの初期位置
    public void ScreenRoot_Set()
    {
        // Reads the child at index c_nScreenBarMax. BarCreate_Wait has already built
        // c_nScreenBarMax + 4 children, so that index exists.
        BarData bar = barRoot.transform.GetChild(def.c_nScreenBarMax).GetComponent<BarData>();
        if (bar == null)  return;

        // Passing false adds to m_fAddTo_Y without moving the background; m_fAddTo_Y is zeroed
        // below because the offset is applied here at once instead of gradually.
        Scroll_Y(bar, false);
        float y = 0f;
        // Moves the screen so that this bar lies between the bottom and top scroll thresholds.
        // Example: top 100 with the bar at 160 gives y = -60, and with the -50 margin the screen
        // root moves by -110.
        if (bar.screenPos.y > def.c_fScrollStart_Top)
        {
            y = -(bar.screenPos.y - def.c_fScrollStart_Top);
        }
        else if (bar.screenPos.y < def.c_fScrollStart_Bottom)
        {
            y = -(bar.screenPos.y - def.c_fScrollStart_Bottom);
        }

        // ★★★ 240 対策ゴリ押し修正　
        //             ↓↓↓↓↓↓ 240 対策 ↓↓↓↓↓↓
        float fMargin = -50f;

        CSTransform.AddPos_Y(scn_game.screenRoot.transform, y + fMargin);
        m_fAddTo_Y = 0.0f;
    }
    
    // プレイヤーのデータを初期化
    public void PlayerData_Set(BarData p_Target = null)
    {
        //目線の足場を設定
        if (p_Target == null) {
                 // Front and back catch bars both start on the same bar; with no target that is
                 // the last start bar, index c_nStartBarNum - 1.
                 m_Player.catchBar_Front = barRoot.transform.GetChild(def.c_nStartBarNum - 1).GetComponent<BarData>();
            m_Player.catchBar_Back  = barRoot.transform.GetChild(def.c_nStartBarNum - 1).GetComponent<BarData>();
        }else{
                 m_Player.catchBar_Front = p_Target;
            m_Player.catchBar_Back  = p_Target;
        }
        
        //振る手を決める
        if (m_Player.nMoveHand == 0) {
            m_Player.m_AnimArm     = m_Player.hand_left;
            m_Player.m_NotAnimArm  = m_Player.hand_right;
        }
        else if (m_Player.nMoveHand == 1){
            m_Player.m_AnimArm    = m_Player.hand_right;
            m_Player.m_NotAnimArm = m_Player.hand_left;
        }
        
        //位置調整
        Vector3 pos = Vector3.zero;
        if (p_Target == null) {
            pos = barRoot.transform.GetChild(def.c_nStartBarNum - 1).localPosition;
        }
        else{
            pos = p_Target.transform.localPosition;
        }
        // The player hangs below the bar by the default arm length.
        pos.y -= (Player.s_fArmDefaultSize / 1 );
        m_Player.transform.localPosition =  pos;
    }
    
    /// <summary>
    /// BGを読み込み
    /// </summary>
    public IEnumerator BGCreate_Wait()
    {
        // Polls every frame until both the current zone and the next one (wrapping by modulo)
        // report isReady, then activates the current panel. Example with 12 zones at zone 11: it
        // checks zones 11 and 0.
        while (true)
        {
            int nCount = 0;

            for (int a = 0; a < 2 ; a++)
            {
                int nNextZone   = ( m_nZoneNum + a )% def.c_nAllZoneNum;

                Bg zoneBG_Script = m_ZoneList[nNextZone].BgData;
                if (zoneBG_Script.isReady) nCount++;
            }

            if (nCount == 2)
            {
                m_ZoneList[m_nZoneNum].BgData.panel.gameObject.SetActive(true);
                break;
            }


            yield return 0;
        }
    }

    /// <summary>
    /// バーの読み込み終了確認
    /// </summary>
    /// <returns></returns>
    public IEnumerator BarCreate_Wait()
    {
        // Calls Bar_Manager once per frame until barRoot holds exactly c_nScreenBarMax + 4 bars.
        // Each call creates at most one bar per zone, so at most two new bars appear per frame.
        while (barRoot.transform.childCount != (def.c_nScreenBarMax - 1 + 5))
        { 
            Bar_Manager();
            yield return 0;
        }
    }

    //---------------------------------
    // gameobject検索
    //---------------------------------
    public List<Man> Man_AllGet()
    {
        // Looks only at direct children of the screen root and matches by tag. Enemy_AllGet and
        // Item_AllGet below work the same way.
        int nChildCount = scn_game.screenRoot.transform.childCount;
        List<Man> list = new List<Man>();

        for (int i = 0; i < nChildCount; i++)
        {
            GameObject obj = scn_game.screenRoot.transform.GetChild(i).gameObject;
            if (obj.tag == Man.s_Tag)
            {
                list.Add(obj.GetComponent<Man>());
            }
        }
        
        return list;
    }

    //---------------------------------
    // gameobject検索
    //---------------------------------
    public List<Enemy> Enemy_AllGet()
    {
        int nChildCount = scn_game.screenRoot.transform.childCount;
        List<Enemy> list = new List<Enemy>();

        for (int i = 0; i < nChildCount; i++)
        {
            GameObject obj = scn_game.screenRoot.transform.GetChild(i).gameObject;
            if (obj.tag == Enemy.eTag)
            {
                list.Add(obj.GetComponent<Enemy>());
            }
        }

        return list;
    }

    //---------------------------------
    //　gameobject検索
    //---------------------------------
    public List<Item> Item_AllGet()
    {
        int nChildCount = scn_game.screenRoot.transform.childCount;
        List<Item> list = new List<Item>();

        for (int i = 0; i < nChildCount; i++)
        {
            GameObject obj = scn_game.screenRoot.transform.GetChild(i).gameObject;
            if (obj.tag == Item.s_Tag)
            {
                list.Add(obj.GetComponent<Item>());
            }
        }

        return list;
    }

    //mapManager.instance　みたいな感じで呼ぶ
    //
    // * 使用時の注意点：
    //   入れ子で所有してる子オブジェクトをDestroyしても、
    //   シーン遷移されたら、mapManager.instanceは使えない
    public static mapManager instance
    {
        // Each read makes a new GameObject with a new mapManager component and returns it; it
        // never returns an existing instance.
        get
        {
            //ゲーム開始
            GameObject mapManagerObj = new GameObject("mapManager"); //生成
            mapManager mapMan = mapManagerObj.AddComponent<mapManager>(); //アタッチ
            //インスタンスをリターン
            return mapMan;
        }
    }

    //----------------------------------------------
    //  ★Json　Null　Free時
    //----------------------------------------------
    public bool Json_IsNull(JSONObject p_Obj)
    {
        // Checks only for a null reference, to give a default when an optional JSON key is absent.
        if (p_Obj == null)
        {
            return true;
        }
        return false;
    }

    //----------------------------------------------
    //  テキストファイルの中にあるマップ情報を読み込み
    //----------------------------------------------
    public IEnumerator ZoneDataLoad(int p_nZoneNum, int p_nRound, int p_nLoadCount = 1)
    {
        // Round 1 reads mapData and later rounds read mapData2. The file is parsed again on every
        // call.
        TextAsset txt;

        //どちらのデータを読み込むか
        if ( p_nRound == 1 ) {
            txt = Resources.Load ("Texts/mapData") as TextAsset;
        } else {
            txt = Resources.Load ("Texts/mapData2") as TextAsset;
        }

        JSONObject   obj = new JSONObject(txt.ToString() , -2 , false , false);

        // The top-level key is chosen by game mode.
        string key = string.Empty;
             if (def.isEndlessJourney) key = "zoneData_EJ";
        else if (def.isBurarinpic)     key = "zoneData_BP";
        else if (def.isRanking)        key = "zoneData_Ranking";
        
        for (int i = 0; i < p_nLoadCount; i++)
        {
            // Zone indices wrap. Example with 12 zones, a start of 11 and a count of 2: zones 11
            // and 0 are loaded.
            int a_nLoadZoneNum = (p_nZoneNum + i) % def.c_nAllZoneNum;

            // zone, barNum, holeNum, itemNum and connectedHole are read directly. enemyNum, manNum
            // and speed default to 0 when missing.
            int    nZoneNum            = obj[key][a_nLoadZoneNum]["zone"].i;                // ゾーン番号
            int    nEnemyNum           = Json_IsNull(obj[key][a_nLoadZoneNum]["enemyNum"]) ? 0 : obj[key][a_nLoadZoneNum]["enemyNum"].i;     // 敵キャラ出現数
            int    nBarNum             = obj[key][a_nLoadZoneNum]["barNum"].i;              // 足場数
            int    nManNum             = Json_IsNull(obj[key][a_nLoadZoneNum]["manNum"])   ? 0 : obj[key][a_nLoadZoneNum]["manNum"].i;      // 一輪車転倒数
            int    nHoleNum            = obj[key][a_nLoadZoneNum]["holeNum"].i;             // 一輪車穴あけ数
            int    nItemNum            = obj[key][a_nLoadZoneNum]["itemNum"].i;             // アイテム出現数
            int    nScrollSpeed        = Json_IsNull(obj[key][a_nLoadZoneNum]["speed"])    ? 0 : obj[key][a_nLoadZoneNum]["speed"].i;       // スクロールスピード
            bool   bConnectedHole      = obj[key][a_nLoadZoneNum]["connectedHole"].b;       // 一輪車穴あけ連続数可能か

            //デバッグ用
            if (scn_title.s_bCreate && a_nLoadZoneNum == scn_title.s_nDebugZone)
            {
                //途中のゾーンを選んだらデバッグで調整しやすいところから
                nScrollSpeed   = scn_title.s_nDebugScrollSpeed;
                // When the title screen's debug flag is set and this is the chosen debug zone, the
                // title's debug speed, man count, hole count and connected-hole setting replace
                // the loaded values.
                nManNum        = scn_title.s_nDebugManCount;
                nHoleNum       = scn_title.s_nDebugHoleCount;
                bConnectedHole = scn_title.s_bConnectedHole;
            }

            // 一輪車移動ルール配列
            List<int> manMovePtnList = new List<int>();
            int nCount = 0;
            if (obj[key][a_nLoadZoneNum]["manMovePtn"])
            {
                nCount = obj[key][a_nLoadZoneNum]["manMovePtn"].Count;

                for (int i2 = 0; i2 < nCount; i2++)
                {
                     manMovePtnList.Add( obj[key][a_nLoadZoneNum]["manMovePtn"][i2].i);
                }
            }

            // enemy出現率配列
            List<int> enemyShow_PerList = new List<int>();
            nCount = 0;
            if (obj[key][a_nLoadZoneNum]["enemyShow_Per"])
            {
                nCount = obj[key][a_nLoadZoneNum]["enemyShow_Per"].Count;

                for (int i2 = 0; i2 < nCount; i2++)
                {
                    enemyShow_PerList.Add(obj[key][a_nLoadZoneNum]["enemyShow_Per"][i2].i);
                }
            }


            //----------------
            // BarData
            //----------------
            List<BarData> barList = new List<BarData>();
            // Builds one record per bar with bInstance false. Bar_Manager later swaps each record
            // for a live bar once it nears the screen.
            for (int j = 0; j < nBarNum; j++)
            {
                // Instantiate BarData
                GameObject barObj = new GameObject();
                BarData    bar    = barObj.AddComponent<BarData>();
                //   init
                bar.nZoneNum        = nZoneNum;
                bar.bInstance       = false;
                bar.bShow           = false;
                bar.nBarType        = obj[key][a_nLoadZoneNum]["map"][j].i;    // バータイプ
                bar.nNumber_Zone    = j;                                // バー番号
                bar.nNumber_All     = m_nCreateCount;                   // 通しバー番号
                
                Destroy(barObj);
                
                Vector3 vBarZero = new Vector3(-(def.c_ScreenSize.x / 2) + BarData.spriteSize.x / 2, 0, 0);
                // The bar's x comes from its running position count. Example: screen width 640,
                // sprite 64 and m_fAddWidth 160 give a zero x of -320 + 32 = -288; at count 10 the
                // bar sits at -288 + 640 - 80 = 272.
                bar.fShowPos_X   = vBarZero.x + (BarData.spriteSize.x * m_nCreateCount_ForPos) - (m_fAddWidth / 2);  // 通しバー番号を元に出現場所を決める

                // 任意の足場と位置を合わせる場合に機能する
                if (j - 1 >= 0) {
                    // The y margin is taken relative to the bar built just before. For j == 0 that
                    // is the last bar of the zone loaded before, through m_FrontBar.
                    bar.fFrontBarMargin = MarginData_Get(bar, m_FrontBar);
                }
                else if (j == 0)  {
                    bar.fFrontBarMargin = MarginData_Get(bar, m_FrontBar);
                }
                barList.Add(bar);

                // Both counters advance once per bar, and the bar becomes the front bar for the
                // next margin lookup.
                m_nCreateCount++;
                m_nCreateCount_ForPos++;

                m_FrontBar = bar;

            }

            zoneData zone = new zoneData();
            // Replaces the placeholder in this zone's slot with the loaded zoneData, passing
            // scn_game.gameRoot as well.
            m_ZoneList[ a_nLoadZoneNum ] = zone.Create(  nZoneNum , 
                                                         nEnemyNum , 
                                                         nBarNum, 
                                                         nManNum , 
                                                         nHoleNum, 
                                                         nItemNum, 
                                                         nScrollSpeed, 
                                                         bConnectedHole, 
                                                         manMovePtnList, 
                                                         enemyShow_PerList ,
                                                         barList,
                                                         scn_game.gameRoot);


            //背景の読み込みが終わるまで待つ
            while (!m_ZoneList[nZoneNum].BgData.s_bLoadEnd)
            {
                // Waits each frame until the zone's background reports s_bLoadEnd before the next
                // zone is loaded.
                yield return 0;
            }
        }
    }


    //----------------------------------------------
    // テキストファイルの中にあるマップ情報を読み込み
    //----------------------------------------------
    public float MarginData_Get(BarData p_Bar, BarData p_Bar_Front)
    {
        // Parses marginData on every call, and ZoneDataLoad calls this once per bar.
        TextAsset txt = Resources.Load("Texts/marginData") as TextAsset;
        JSONObject obj = new JSONObject(txt.ToString(), -2, false, false);

        string key = "marginData";
        float fMargin = 0.0f;

        // No margin is added after a previous bar whose CheckCatch is false.
        if (!p_Bar_Front.CheckCatch()) { return 0.0f; }



        // Looks up marginData[front type].margin_y[this type], returning 0 when the entry is
        // missing. Example: front type 2 and bar type 3 read marginData[2].margin_y[3].
        if (obj[key][p_Bar_Front.nBarType]["margin_y"][p_Bar.nBarType] == null) {  return 0.0f; }

        fMargin = obj[key][p_Bar_Front.nBarType]["margin_y"][p_Bar.nBarType].f;

        return fMargin;
    }


    //----------------------------------------------
    //  足場の生成管理
    //----------------------------------------------
    public void Bar_Manager(bool p_bAllZone = false)
    {
        // Does two things each call: it instances at most one pending bar per zone for the current
        // and next zone, then hides, shows or deletes live bars by their screen x. Passing true
        // skips creation and runs only the deletion pass.
        if (barRoot == null)  return;

        float baseY     = 0.0f;
        int zoneCounter = 0;

        //最初に作った足場の位置のYを指定
        if (p_bAllZone){ }
        else
        {
            // New bars take the y of the last child, which is the most recently created bar, plus
            // their own margin. Example: last bar at y 40 and margin 12 give y 52.
            if (barRoot.transform.childCount > 0)
            {
                zoneCounter = barRoot.transform.childCount - 1;
                Transform baseT = barRoot.transform.GetChild(zoneCounter);
                baseY = baseT.localPosition.y;
            }
            
            //生成
            // 現在、enemyは最後に作った足場の位置を利用することが多い
            for ( int a = 0 ; a < 2 ; a++ )
            {
                // Only the current zone and the next one (wrapping) can spawn bars.
                zoneCounter = (m_nZoneNum + a) % def.c_nAllZoneNum;

                int          nBarCount   = m_ZoneList[zoneCounter].barList.Count;
                // A zone whose list is empty, such as one that has not been loaded, is skipped.
                if (nBarCount == 0) continue;

                zoneData zone = m_ZoneList[zoneCounter];
                // Barデータ見て表示判断 
                for (int b = 0; b < nBarCount ; b++)
                {
                    BarData bar = zone.barList[b];
                    // Entries already turned into live bars are skipped, so each record is
                    // instanced once.
                    if (bar.bInstance)  continue;    // 既に作られている場合はcontinue

                    //今のスクリーン位置に作られた足場の位置を足す
                    float defaultX = scn_game.screenRoot.transform.localPosition.x + bar.fShowPos_X;

                    //バー配置x位置　＋　画像最大サイズ　＝＝　画面右端＋　画面追加サイズ
                    float maxWidth2 = def.c_ScreenSize.x / 2 + m_fAddWidth + BarData.spriteSize.x * 10;//バーピックが縦切れしないために余分に生成

                    // A bar is created once its screen x is within the right edge plus m_fAddWidth
                    // plus ten sprite widths. Example: 640 wide, m_fAddWidth 160 and sprite 64
                    // give 320 + 160 + 640 = 1120.
                    if (defaultX <= maxWidth2)
                    {
                        Vector3 makePos = new Vector3(bar.fShowPos_X, baseY + bar.fFrontBarMargin, 0);
                        // The live bar replaces the record in barList. The zone's nCreateCount is
                        // passed as the bar's index and is the same index the man, item and enemy
                        // checks below match against.
                        zone.barList[b] = BarData.Create(barRoot,
                                                         zoneCounter, 						// 生成するゾーンの足場から生成
                                                         bar.nBarType,
                                                         bar.nNumber_All,
                                                         zone.nCreateCount,
                                                         bar.fFrontBarMargin,
                                                         bar.fShowPos_X,
                                                         makePos);
                        bar = zone.barList[b];
                  
                        CheckCreateMan(zoneCounter, zone.barList[b], zone.nCreateCount, zone.barList[b].transform.localPosition);
                        CheckCreateItem(zoneCounter, zone.barList[b], zone.nCreateCount, zone.barList[b].transform.localPosition);
                        CheckCreateEnemy(zoneCounter, zone.barList[b], zone.nCreateCount, zone.barList[b].transform.localPosition);

                        // Counts bars spawned in this zone; when it reaches nBarNum the bar just
                        // made is the zone's last, and the checkpoint marker is attached to it.
                        zone.nCreateCount++;  //生成判定

                        //チェックポイント位置の作成
                        if (zone.nCreateCount == zone.nBarNum)
                        {
                                //ポイント
                                GameObject checkpointObj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "checkpoint", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
                                checkpointObj.transform.parent = bar.transform;
                                checkpointObj.transform.localScale = Vector3.one;
                                checkpointObj.transform.FindChild("Background").transform.localPosition = new Vector2(32, 45);
                        }

                        
                        // 自己ベスト
                        if (RecordData.LongDistance_Get() == def.ValueToMile( bar.nNumber_All - (def.c_nStartBarNum - 1)) &&
                            RecordData.LongDistance_Get() != 0 &&
                            !m_Player.bNewRecord)
                        {
                            // Puts the best-record marker 40 units above the bar whose distance,
                            // not counting the start bars, equals the stored best. It is skipped
                            // when the best is 0 or the player already set a new record.
                            m_MyBest = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "MyBest", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
                            m_MyBest.transform.parent = scn_game.screenRoot.transform;
                            m_MyBest.transform.localScale = Vector3.one;
                            m_MyBest.transform.localPosition = makePos;
                            CSTransform.AddPos_Y(m_MyBest.transform, 40);
                        }
                        
                        // Stops after one creation per zone per call, which spreads bar creation
                        // over frames.
                        break;
                    }
                }
            }
        }
        
        //足場の削除
        for ( int b = 0 ; b < barRoot.transform.childCount ; b++ )
        {
            // Each bar's screen position is the screen root's position plus the bar's local
            // position.
            BarData getBar = barRoot.transform.GetChild(b).GetComponent<BarData>();

            Vector3 pos = scn_game.screenRoot.transform.localPosition + getBar.transform.localPosition;
            
            //足場が画面内に入るか確認
            if ( getBar.bShow )
            {
                // A shown bar is hidden once it is more than one sprite width past the left edge.
                if ( pos.x <= -(def.c_fFactWidth / 2) + BarData.spriteSize.x / 2 - BarData.spriteSize.x )
                {
                    getBar.bShow = false;
                }
            }
            else
            {
                // A hidden bar inside the visible width is shown and may start a vertical scroll,
                // with the background moving too.
                if ( pos.x <= def.c_fFactWidth / 2 && pos.x >= -(def.c_fFactWidth / 2) )
                {
                    getBar.bShow = true;
                    Scroll_Y(getBar, true);
                }

                // A hidden bar more than seven sprite widths past the left edge is removed from
                // its zone and destroyed. Example with fact width 800 and sprite 64: hiding starts
                // at x ≤ -432 and deletion at x ≤ -848.
                if ( pos.x <= -(def.c_fFactWidth / 2) - BarData.spriteSize.x * 7 ) //バーピックが縦切れしないために余分に削除
                {
                    zoneCounter = getBar.nZoneNum;
                    zoneData zone = GetZoneData(zoneCounter);
                    if ( zone == null ) return;
                    zone.barList.Remove( getBar );
                    getBar.Destroy();
                    
                    // Returns after one deletion, so at most one bar is removed per call.
                    return;
                }
            }    
        }
    }



    //----------------------------------------------
    //  一輪車の管理
    //----------------------------------------------
    public void Man_Manager()
    {
        List<Man> lisMan = Man_AllGet();


        if ( lisMan.Count == 0 || lisMan == null ) return;
        foreach ( Man man in lisMan )
        {
            if ( man == null ) continue;
            // The first time a man enters the screen he starts moving and animating, with a linear
            // tween toward the barRoot child just before his current bar, taking fOneBarPerTime.
            if ( man.CheckInScreen() && !man.bShow )
            {
                //一輪車の移動ルール
                man.bShow = true;
                man.bMove = true;
                man.bAnim = true;

                for (int j = 0; j < barRoot.transform.childCount; j++)
                {
                    BarData damageBar = barRoot.transform.GetChild(j).GetComponent<BarData>();
                    if (damageBar.nNumber_All == man.existBar.nNumber_All)
                    {
                        Vector3 Pos = barRoot.transform.GetChild(j - 1).transform.localPosition;

                        iTween.MoveTo(man.gameObject, iTween.Hash("x", Pos.x, "y", Pos.y, "time",  man.fOneBarPerTime, "islocal", true, "easetype", iTween.EaseType.linear));
                    }
                }
            }

            // ★画面外に出た場合に後方再生
            if (man.screenPos.x >= def.c_fFactWidth / 2 + man.spriteSize.x && !man.bSePlay)
            {
                man.bSePlay = true;
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_enemy);
            }

            if ( man.bMove )
            {
                // Finds the shown bar whose x range (half a sprite width either side of its
                // centre) contains the man.
                for ( int i = 0 ; i < barRoot.transform.childCount ; i++ )
                {
                    BarData getBar = barRoot.transform.GetChild(i).GetComponent<BarData>();
                    if ( getBar.bShow )
                    {
                        if ( man.screenPos.x > getBar.screenPos.x - BarData.spriteSize.x / 2
                          && man.screenPos.x < getBar.screenPos.x + BarData.spriteSize.x / 2 )
                        {
                            // スクロールが早くてMan_ManagerのFor文が間に合わずに足場を飛ばされる場合の応急処置的ソース
                            if (man.nMovePtn == 1 && man.existBar != null && man.existBar.nNumber_Zone != getBar.nNumber_Zone)
                            {
                                // A pattern-1 man counts bar changes, and on the second change
                                // ManStop pins him to that bar.
                                man.nMoveBarCount++;    
                                if (man.nMoveBarCount == 2) 
                                {            
                                    StartCoroutine(ManStop(man, getBar));
                                    continue;
                                } 
                                
                            }
                            
                            //最後に接触した足場の変数を入れ替え
                            if (man.existBar.nNumber_Zone != getBar.nNumber_Zone)
                            {
                                // On reaching a new bar the man is tweened on toward the previous
                                // child, so he moves along one bar at a time.
                                Vector3 Pos = barRoot.transform.GetChild(i - 1).transform.localPosition;
                                iTween.MoveTo(man.gameObject, iTween.Hash("x", Pos.x, "y", Pos.y, "time", man.fOneBarPerTime, "islocal", true, "easetype", iTween.EaseType.linear));
                            }
                            
                            man.existBar = getBar;


                            // If he lands on a bar whose CheckCatch is false, he is damaged and
                            // dropped from his zone's man list. The method then returns, and no
                            // other man is processed this frame.
                            if ( !getBar.CheckCatch() ) //止まった足場の判定が"Hole"の場合
                            {
                                StartCoroutine(man.Damage_Exec(this));

                                //要素数がNullかどうか
                                if (m_ZoneList[m_nPlayTurnList2[man.nZoneNum]].manList == null) {
                                    return;
                                }

                                m_ZoneList[m_nPlayTurnList2[man.nZoneNum]].manList.Remove(man);
                                return;
                            }
                        }
                    }
                }
            }
            
            // Every man with a current bar is checked against the player by that bar's in-zone
            // number each frame.
            if ( m_Player != null && man.existBar != null ) 
            {
                StartCoroutine(m_Player.Man_HitCheck( man.existBar.nNumber_Zone));
            }
            
            //画面外に出たらDestroy
            if ( man.CheckDestroy() )
            {
                //要素数がNullなら
                if (m_ZoneList[m_nPlayTurnList2[man.nZoneNum]].manList != null) {
                    m_ZoneList[m_nPlayTurnList2[man.nZoneNum]].manList.Remove(man);
                }


                // Once a man reports CheckDestroy he is removed from his list and destroyed, and
                // the method returns for this frame.
                Destroy(man.gameObject);
                return;
            }
        }
    }


    /// <summary>
    /// 一輪車がダメージを受けた時ののmoveto停止用処理
    /// </summary>
    /// <param name="p_Man"></param>
    /// <param name="p_Bar"></param>
    /// <returns></returns>
    public IEnumerator ManStop(Man p_Man, BarData p_Bar)
    {
        // Stops a man on p_Bar. Destroying his iTween component cancels the running tween, a new
        // tween moves him to the bar's centre in half of one bar's time, and if he is still moving
        // after that he is frozen with the walker6 sprite.
        float     fTime    = p_Man.fOneBarPerTime / 2;
        
        p_Man.existBar = p_Bar;
        Destroy(p_Man.GetComponent<iTween>());
        
        Vector2 FirstPos = p_Bar.transform.localPosition;
        iTween.MoveTo(p_Man.gameObject, iTween.Hash("x", FirstPos.x, "y", (FirstPos.y), "time", fTime, "islocal", true, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(fTime);
        
        if (!p_Man.bMove) yield break;

        p_Man.bMove                 = false;
        p_Man.bStop                 = true;
        p_Man.sprite.spriteName     = "walker6";
        
    }
    
    //----------------------------------------------
    //  アイテムの管理
    //----------------------------------------------
    public void Item_Manager()
    {
        List<Item> lisItem = Item_AllGet();

        if ( lisItem.Count == 0 || lisItem == null ) return;
        foreach ( Item item in lisItem )
        {
            if ( item == null ) continue;

            //判定
            if ( item.CheckInScreen() && !item.bShow )
            {
                // Items become shown the first time they enter the screen.
                item.bShow = true;
            }

            if (!item.bGet && item.bShow && !item.bMissGet) //まだ触っていなくて
            {
                // An item is taken when the player's front bar has the same in-zone number as the
                // item's bar.
                if (m_Player.catchBar_Front.nNumber_Zone == item.existBar.nNumber_Zone) //取ってるとき
                {
                    item.bGet = true;                               // 取った判定

                    // Endless mode records the item in totals and lists. Burarinpic and ranking
                    // add Item.RECOVERY power, capped at Player.s_nPowerMax.
                    if (def.isEndlessJourney) {
                        RecordData.ItemGet_Total_Update();
                        m_Player.nItemGetCount += 1;                    // プレイヤー側でカウント⇔記録
                        m_Player.nItemGetCount_Stage += 1;              // ゾーン毎のゲット数
                        m_Player.m_GetItemList.Add(item.sprite.spriteName);       // アイテムゲットリスト追加
                    } else if (def.isBurarinpic || def.isRanking) {
                        m_Player.nPower += Item.RECOVERY;
                        if (m_Player.nPower > Player.s_nPowerMax) {
                            m_Player.nPower = Player.s_nPowerMax;
                        }
                    }
                    
                    StartCoroutine(def.Absorption_Animation(item.gameObject, m_Player.gameObject));
                    SoundHelper.instance.SePlay(SoundHelper.eNo.se_itemget);

                    // アイテムゲット解説
                          if (def.isEndlessJourney || def.isRanking)
                              {Commentary.instance.Commentary_Show((int)Commentary.eCondition_EJ.ItemGet, 1, item.itemName);}
                     else if (def.isBurarinpic)
                              {Commentary.instance.Commentary_Show((int)Commentary.eCondition_BP.ItemGet, 1, item.itemName);}

                    // The taken item leaves its zone's item list, and the method returns so only
                    // one pickup is handled per frame.
                    zoneData zone = GetZoneData(item.nZoneNum);
                    zone.itemList.Remove(item);                      //取ったのでリストから削除
                    return;
                }

                //逃してて
                if (def.isEndlessJourney && m_Player.catchBar_Back.nNumber_All > item.existBar.nNumber_All) {
                    item.bMissGet = true;
                    RecordData.ItemMissGet_Total_Update();
                    m_Player.nItemMissGetCount += 1;
                }
            }

            //画面から出たら削除
            if (item.CheckDestroy()) {
                // Items that report CheckDestroy are removed and destroyed, and the method returns
                // for this frame.
                m_ZoneList[item.nZoneNum].itemList.Remove(item);  //リストから削除
                Destroy(item.gameObject);
                return;
            }
        }
    }



    //一輪車を落とす処理
    public IEnumerator DamageMan_Exec(Man p_Man)
    {
        // Drops the man 8 units per frame until his y is no longer above -350, then removes and
        // destroys him. Example: starting at y 50 the fall takes 50 frames.
        if ( p_Man == null ) yield break;

         p_Man.bMove = false;
        
        SoundHelper.instance.SePlay(SoundHelper.eNo.se_fall);
        while ( true )
        {
            if ( p_Man == null ) yield break;

            CSTransform.AddPos_Y(p_Man.transform, -8f);
            if ( !(p_Man.transform.localPosition.y > -350f) )//落下する一輪車の消し忘れ対策
            {
                break; 
            }
            yield return 0;
        }
        
        p_Man.bDead = true;

        //ナンバー番号にDestroy
        int a_nZoneNum = m_nPlayTurnList2[p_Man.nZoneNum];
        // The man's nZoneNum goes through m_nPlayTurnList2 to find the zone list that holds him.
        GetZoneData( a_nZoneNum ).manList.Remove(p_Man);
        
        Destroy(p_Man.gameObject);
        SoundHelper.instance.SeStop();
    }

    //ゾーンの番号から、ゾーンの順番を取得
    public int PlayTurnList_ValueGet ( int p_nZoneNum )
    {
        // Linear search. A zone that is not found also returns 0, the same result as a zone at
        // index 0.
        for ( int i = 0 ; i < m_nPlayTurnList2.Count ; i++ )
        {
            int nNum = m_nPlayTurnList2[i];
            if ( nNum == p_nZoneNum )
            {
                return i;
            }
        }
        return 0;
    }
    
    // 足場位置によってスクロールをを上げる（初回のみ）
    public void Scroll_Y( BarData p_Bar , bool p_bScrollBG )
    {
        // Works out the bar's screen y. If it is at or above the top threshold, or below the
        // bottom one, the gap is added to m_fAddTo_Y and the background moves half as far the
        // other way. Example: top 150 with the bar at 190 gives fAddPos -40 and a background
        // offset of +20.
        float     fAddPos = 0;
        Vector3   vAddPos = scn_game.screenRoot.transform.localPosition + p_Bar.transform.localPosition;

        //足場がスクロール座標より上にきたら
        if (vAddPos.y >= def.c_fScrollStart_Top)
        {
            fAddPos = -(vAddPos.y - def.c_fScrollStart_Top);
            m_fAddTo_Y += fAddPos;

            if (p_bScrollBG) { // 一部のゾーンは連続しているため背景スクロールを見送る 
                m_ZoneList[ m_nZoneNum ].BgData.ScrollAdd( 0f, -(fAddPos / 2f));
            }
        }
        else if (vAddPos.y < def.c_fScrollStart_Bottom)
        {
            fAddPos = -(vAddPos.y - def.c_fScrollStart_Bottom);
            m_fAddTo_Y += fAddPos;

            if (p_bScrollBG) { // 一部のゾーンは連続しているため背景スクロールを見送る 
                m_ZoneList[ m_nZoneNum ].BgData.ScrollAdd( 0f, -(fAddPos / 2f));
            }
        }
    }

    //---------------------------------
    //  ゾーンのデータを返す
    //---------------------------------
    public zoneData GetZoneData(int p_nIndex)
    {
        // Indices past the end return null.
        if (m_ZoneList.Count - 1 < p_nIndex) {    return null;   }
        return m_ZoneList[ p_nIndex ];
    }

    public void Scroll_Auto ()
    {
        // Does nothing for zones with speed 0, when the scroll type is not Auto, or while the
        // scroll flag is off.
        if (m_ZoneList[m_nZoneNum].fScrollSpeed == 0.0f)   {   return;   }  // スクロール不要な背景
        
        if(!def.ScrollType_Check (def.eScrollType.Auto))  {    return;    }

        if ( !def.c_bDebugScroll ) return;

        Vector2 PosMove = Vector2.zero;
        // The zone's base scroll for this frame.
        PosMove.x = m_ScrollMove_X * Time.deltaTime;

        //スクロールスピードアップ処理（40Barからターゲットスピード120まで）
        if (m_Player.screenPos.x > 80f &&
            m_ZoneList[m_nZoneNum].fScrollSpeed < 120f )
        {
            // When the player is past x 80 and the zone speed is below 120, extra speed is added:
            // 40 units if that does not exceed 120. Example: speed 60 adds 40 units; speed 100
            // takes the else path.
            if (m_ZoneList[ m_nZoneNum ].fScrollSpeed + 40f <= 120f )
            {
                float fScrollMove = def.c_fOneScrollSpeed * 40f;
                PosMove.x += fScrollMove * Time.deltaTime;
            }
            else
            {
                // This speed minus 120 is negative, the way the screen scrolls (c_fOneScrollSpeed
                // is -1), so the scroll is raised to the target of 120.
                float fScrollMove = (m_ZoneList[ m_nZoneNum ].fScrollSpeed - 120f );
                PosMove.x += fScrollMove * Time.deltaTime;
            }
        }
        
        //暗転スクロールupスピード追加
        if (m_Player.screenPos.x < -220f)
        {
            // When the player falls behind x -220, 15 units are added in the direction opposite to
            // the zone's normal push.
            float fScrollMove = def.c_fOneScrollSpeed * -15f;
            PosMove.x += fScrollMove * Time.deltaTime;
        }
        
        //移動
        CSTransform.AddPos_X(scn_game.screenRoot.transform, PosMove.x);
        
        if (m_ZoneList[m_nZoneNum].BgData != null) {
            // PosMove.y is never set here, so only the x scroll reaches the background.
            m_ZoneList[m_nZoneNum].BgData.ScrollAdd(PosMove.x, -(PosMove.y * 0.5f));
        }
    }

    //------------------------------------
    //  Scroll Auto ( tracking )
    //------------------------------------
    public IEnumerator Scroll_Tracking()
    {
        // Runs only for the Tracking scroll type. Once the player passes x -100, it eases the
        // screen root over 0.8 seconds so the player returns to x -100. Example: a player at -40
        // gives a shift of -60.
        if (!def.ScrollType_Check (def.eScrollType.Tracking)) { yield break; }
        if (!def.c_bDebugScroll)   {  yield break;  }
        
        Vector2 scrollValue = Vector2.zero;
        
        //一定の位置になったらスクロールする
        if (m_Player.screenPos.x > -100f) {
            scrollValue.x =  -100f - m_Player.screenPos.x;
        }
        
        float start = scn_game.screenRoot.transform.localPosition.x;
        float end   = start + scrollValue.x;
        
        for (float _time = 0f ; _time < 0.8f ; _time += Time.deltaTime) {
            if (!def.c_bDebugScroll)   {   yield break;   }

            float start2  = scn_game.screenRoot.transform.localPosition.x;
            // Each frame moves from the current x toward the target through def.Linear with 0.125,
            // and passes the change actually made to the background.
            float value   = def.Linear(start2, end, 0.125f);
            
            CSTransform.SetPos_X(scn_game.screenRoot.transform, value);
            value -= start2;
            
            if (m_ZoneList[m_nZoneNum].BgData != null) {
                m_ZoneList[m_nZoneNum].BgData.ScrollAdd(value, -(scrollValue.y * 0.5f));
            }
            
            yield return 0;
        }
    }

    //フィールドの移動（tracking時）
    public void Scroll_Y()
    {
        // Applies the share of the pending offset given by the frame time and takes the same
        // amount off the remainder, so the offset decays gradually. Example: -60 at a frame time
        // of 0.016 moves -0.96 and leaves -59.04.
        float fAddPos = 0;
        fAddPos = m_fAddTo_Y * Time.deltaTime;
        
        CSTransform.AddPos_Y(scn_game.screenRoot.transform, fAddPos);
        m_fAddTo_Y -= m_fAddTo_Y * Time.deltaTime;
    }

    //------------------------------------
    //  ゾーンエンドの処理
    //------------------------------------
    public IEnumerator CheckZoneEnd()
    {
        // Handles reaching the end of a zone. It freezes play, shows a fade and checkpoint
        // animation, and may advance the round or show results. It preloads the zone after next,
        // refills power in Burarinpic and ranking, cross-fades backgrounds, and restarts play in
        // the next zone.
        zoneData a_ZoneData = GetZoneData(m_nZoneNum);
        if (a_ZoneData == null) { yield break; }

        int a_nNum = 0;
        if ( bBeginAndRound1 ) {
            // In round 1 at the home town the start bars count toward the zone's length.
            a_nNum = m_nBarCount_Zone + def.c_nStartBarNum;
        }
        else {
            a_nNum = m_nBarCount_Zone;
        }

        // Nothing happens until the bars passed reach the zone's bar count.
        if ( (a_nNum) >=  a_ZoneData.nBarNum ) {
            
            m_bCheckPoint = true;  
                  
            scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
            
            //時間停止
            iTween.Pause();
            // Tweens are paused and sound stopped while the checkpoint sequence runs.
            SoundHelper.instance.SeStop();
            SoundHelper.instance.BgmStop(0f);
            
            //記録したアーティストの到達足場
            m_Player.nArrival_BarNum += a_ZoneData.nBarNum;

            // The player's arrival total gains the zone's bars, minus the start bars for the home
            // town in round 1.
            if( s_nRound == 1 && m_nZoneNum == def.c_nHomeTown){
               m_Player.nArrival_BarNum -= def.c_nStartBarNum;              // ホームタウンは必要な足場分を足さない（最初の数と終わりの数 完了時点ではSTART,FINISHの計算がされているので、nBarCount_Zoneはデータのmaxをとる）
            }                                                               // 非両方はこの計算をしない
            
            //バーのすべてのナンバーを調整
            int nValue = 0;
            // Bars passed beyond the end carry over into the next zone. Example: nBarNum 100, 5
            // start bars and a count of 97 in round 1 at the home town give 97 - 95 = 2.
            if ( bBeginAndRound1 ) {
                nValue = m_nBarCount_Zone - (a_ZoneData.nBarNum - def.c_nStartBarNum);
                m_nBarCount_Zone = nValue;
            }
            else {
                nValue = m_nBarCount_Zone - a_ZoneData.nBarNum;
                m_nBarCount_Zone = nValue;
            }



            int nBeforeZone = m_nZoneNum; // 前のマップナンバー
            int nNextZone   = m_nZoneNum + 1; // 次のマップナンバー
            nNextZone      %= def.c_nAllZoneNum;
            // The zone after next is loaded now, so its data is ready before the player gets
            // there.
            int nForLoad    = ( nNextZone + 1 ) % def.c_nAllZoneNum; // ゾーンを先読みすることで初回のラグを防ぐ

            // Clearing s_bReady stops the per-frame managers; the timer, player, men and enemies
            // that have not missed are frozen.
            s_bReady                = false;
            scn_game.timeMeasure.bStop     = true;
            m_Player.animator.speed = 0f;
            m_Player.bStop          = true;
            List<Man> lisMan = Man_AllGet();
            
            if (lisMan.Count != 0)
            {
                foreach (Man man in lisMan)
                {
                    man.bMove = false;
                    man.bAnim = false;
                }    
            }            

            List<Enemy> lisEnemy = Enemy_AllGet();
            if (lisEnemy.Count != 0)
            {
                foreach (Enemy enemy in lisEnemy)
                {
                    if (enemy.bMiss == false)
                        enemy.Stop();
                }
            }
            
            
            // 画面暗転
            float   fFadeTime   = 0.0f;     // フェード時間
            bool    bResult     = false;    // リザルトフラグ

            // Endless and ranking tint the screen at once with a fade time of 0.
            if( def.isEndlessJourney || def.isRanking){        // EJのみ通常ゾーン移動時に画面を少し暗くする
                fadeGameScreen.FadeOut(new Color(6f / 255f, 46f / 255f, 206f / 255f, 180f / 255f), fFadeTime);
            }
            else if (def.isBurarinpic) {
                // バブルパニックはNormalModeのみ最終ゾーン到達直後にリザルト
                if (m_nZoneNum == def.c_nHomeTown && s_nRound == 2) 
                {
                    // Burarinpic at the home town in round 2 forces a miss, plays the miss
                    // animation, then fades slowly over one second into the result screen and
                    // leaves.
                    m_Player.nLife = 0;              m_Player.bDead = true;     // ダメージを受けた想定でミスアニメ表示
                    fFadeTime = 1f;                  bResult = true;            // リザルト表示フェードを遅く
                    scn_game.s_bGameOver = true;     m_Player.nLife = 0;
                    yield return StartCoroutine( m_Player.Miss_Animation(true) );// ミスアニメ表示
                    yield return new WaitForSeconds(0.5f);                                
                } 
                fadeGameScreen.FadeOut(new Color(155f / 255f, 155f / 255f, 155f / 255f, 180f / 255f), fFadeTime);
                if (bResult) {
                    yield return new WaitForSeconds(fFadeTime); // フェードの終了待ち
                    fadeGameScreen.FadeIn(new Color(0f,0f,0f,1f), 0f); // 黒背景を即表示
                    m_Player.Result_Exec();                     // リザルト表示
                    yield break;
                }
            }

            // チェックポイントオブジェクト作成
            GameObject CheckPoint_Obj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "CheckPoint_Obj", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
            CheckPoint CheckPoint     = CheckPoint_Obj.GetComponent<CheckPoint>();
            
            // ホームタウンに足を踏み入れたらラウンドup
            if ( nNextZone == def.c_nHomeTown)
            {
                // Entering the home town advances the round. On the first completion the fastest
                // time is checked and Burarinpic is marked cleared.
                def.ClearSave();
                // ラウンド数up
                if (s_nRound == 1) {
                    RecordData.AroundTheWorld_Fastest_Check(scn_game.timeMeasure);
                    if(def.isBurarinpic){
                        
                        m_bClear_BP = true;     // BPはクリアフラグセット
                    }
                }
                s_nRound++;
                RecordData.RoundTheWorld_Update();
            }
            
            // 評価システム用スコア更新
            if (s_nRound == 1) { Evaluate.s_nEvaluate_Score += 1;  }

            // 演出開始
            yield return StartCoroutine( CheckPoint.Animation_Exec(nBeforeZone) );

            // BP NormalMode Clear No-Continueの場合はクレジット表示して終了
            if( def.isBurarinpic && m_nZoneNum == def.c_nHomeTown && s_nRound == 2) {
                // After the checkpoint animation, Burarinpic at the home town in round 2 waits 1.5
                // seconds and returns to the title.
                yield return new WaitForSeconds(1.5f);
                StartCoroutine(a_Scn.BackTitle_Exec(false));
                yield break;
            }



            //ラウンド数を調整
            int nRound = s_nRound;
            // If the zone being preloaded is the home town, its data comes from the next round's
            // file. Example with 12 zones and home 0: at zone 10 the preload is zone 0 and uses
            // round + 1.
            if (nForLoad == def.c_nHomeTown)  nRound = nRound + 1;  // 先読みがホームタウンの場合は次のラウンドで調整

            //次に出現するゾーンのデータの読み込み
            yield return StartCoroutine( ZoneDataLoad(  nForLoad, nRound, 1 ) );
            
            //次のゾーンの最初に生き返らせる
            if (def.isBurarinpic || def.isRanking){
                
                // Burarinpic refills 30 percent of the next zone's bar count and ranking refills
                // 30, clamped so power does not pass the maximum. Example: 120 bars give 36; at
                // power 80 with a maximum of 100 the refill is clamped to 20.
                Vector3 fVec = a_Scn.lifegage.life.transform.localScale;     // パワーゲージ計算演出
                float fStart = fVec.x;           
                int nAddPower = 0;
                if (def.isBurarinpic){
                    nAddPower = (int)(GetZoneData(nNextZone).nBarNum * 0.3f);
                } else if (def.isRanking){
                    nAddPower = 30;
                }

                float fEnd = a_Scn.lifegage.life.transform.localScale.x + nAddPower / 100f;
                if (fEnd > 1f) {
                    fEnd = 1f;
                }
                if (m_Player.nPower + nAddPower > Player.s_nPowerMax) { // 100を超えた値の時は調整
                    // 余り足場パワーの計算
                    nAddPower =  Player.s_nPowerMax - m_Player.nPower;
                }

                int nCount = 0 ;
                // The gauge blinks four times, 0.3 seconds per blink, whenever there is power to
                // add.
                if (nAddPower != 0) {
                    // 回復演出
                    nCount =0;
                    while (nCount < 4) {    a_Scn.lifegage.life.GetComponent<UISprite>().spriteName = "sgn_lifebar_b";
                        yield return new WaitForSeconds(0.15f);
                        a_Scn.lifegage.life.GetComponent<UISprite>().spriteName = "sgn_lifebar";
                        yield return new WaitForSeconds(0.15f);
                        nCount++;
                    }
                }

                // ゲージ増加
                SoundHelper.instance.SePlay(SoundHelper.eNo.se_lifeup);
                float fTime = 0f;
                nCount =0;
                while (nCount != nAddPower) { fTime += Time.deltaTime;
                    // Power rises by one at most every 0.015 seconds and no more than once per
                    // frame, so a refill of 20 takes at least 0.3 seconds.
                    if (fTime >= 0.015f) {
                        m_Player.nPower += 1;
                        nCount++;
                        fTime = 0f;
                    }
                    yield return 0;
                }
            }
            
            
            // 次のゾーン背景が読み込み終わるまで待つ
            while (!(m_ZoneList[nForLoad].BgData.isReady))  yield return 0;

            // 始めのバーまでのデータ作成
            CheckPoint.zonechange_animevent.AnimationResume();
            // The checkpoint animations are resumed once the preloaded zone's background is ready.
            CheckPoint.getitem_animevent.AnimationResume();
            CheckPoint.checkpoint_animevent.AnimationResume();
            CheckPoint.congra_animevent.AnimationResume();
            
            //CP-delete
            if (def.isBurarinpic || def.isRanking) { 
                // Burarinpic and ranking mark the item animation finished so the wait below does
                // not depend on it.
                CheckPoint.getitem_animevent.bAnimEnd = true;}

            // 次背景を初期位置へ移動
            if (m_ZoneList[nNextZone].BgData != null) {
                // The next background is reset to its start scroll, activated and faded out, ready
                // for the cross-fade.
                m_ZoneList[nNextZone].BgData.ScrollInit(0f, 0f);
                m_ZoneList[nNextZone].BgData.panel.gameObject.SetActive(true);
                m_ZoneList[nNextZone].BgData.FadeOut(0f);
            }

            // ホームタウンの場合は紙吹雪待ち
            bool a_bEnd = false;
            // Outside ranking mode, waits for the zone-change and item animations, plus the
            // congratulations animation at the home town or the checkpoint animation elsewhere.
            while(!a_bEnd && !def.isRanking) {
                if (nNextZone == def.c_nHomeTown) {
                    if (CheckPoint.zonechange_animevent.bAnimEnd &&
                        CheckPoint.getitem_animevent.bAnimEnd    && 
                        CheckPoint.congra_animevent.bAnimEnd) {
                        a_bEnd = true;
                    }
                } else {
                    if (CheckPoint.zonechange_animevent.bAnimEnd &&
                        CheckPoint.getitem_animevent.bAnimEnd    && 
                        CheckPoint.checkpoint_animevent.bAnimEnd) {
                        a_bEnd = true;
                    }
                }
                yield return 0;
            }
            
            Destroy(CheckPoint_Obj);
            
            // The overlay turns black at once, then the old background fades out and the new one
            // fades in over 0.75 seconds while any mist fades before it is destroyed.
            fadeGameScreen.FadeIn(new Color(0f,0f,0f,1f), 0f);      // 黒画面を直に表示

            fFadeTime = 0.75f;                                      // NextZone初背景をもう少し見せたい
            StartCoroutine(m_ZoneList[nBeforeZone].BgData.FadeOut(fFadeTime));      // CP前の背景を濃く
            StartCoroutine(m_ZoneList[nNextZone].BgData.FadeIn(fFadeTime));         // CP後の背景を表示
            if (m_Mist != null) m_Mist.animator.CrossFade("None", fFadeTime); // 霧は薄く

            yield return new WaitForSeconds(fFadeTime);             // フェードの終了待ち
            if (m_Mist != null) Destroy(m_Mist.gameObject);         // 霧を消す

            // ROOP ROOP CheckPoint > NewStage
            iTween.Resume();

            // In Burarinpic the commentary stays stopped when round 2 begins at the home town;
            // otherwise it resumes.
            if( def.isBurarinpic && s_nRound == 2 && nNextZone == def.c_nHomeTown )
            { Commentary.instance.Stop(); }
            else
            { Commentary.instance.Resume(); }

            // Play restarts: managers run again, the player is unfrozen and the per-zone item
            // count is reset.
            s_bReady                 = true;

            if (def.isEndlessJourney || def.isRanking)                    scn_game.timeMeasure.bStop = false;
            else if (def.isBurarinpic && !m_bClear_BP)      scn_game.timeMeasure.bStop = false;  // クリアしたらBPで計測を止める

            m_Player.animator.speed = 1f;
            m_Player.bStop          = false;
            m_Player.bTouch         = true;
            m_Player.nItemGetCount_Stage = 0;       // アイテムgetcount_stage初期化

            // Endless and ranking restart the men that were not stopped; Burarinpic resumes
            // enemies instead.
            if (def.isEndlessJourney || def.isRanking) { 
                if (lisMan.Count != 0) {
                    foreach (Man man in lisMan)
                    {
                        if (!man.bStop)
                        {
                            man.bMove = true;
                            man.bAnim = true;
                        }
                    }    
                }                
            } else if (def.isBurarinpic) { 
                if (lisEnemy.Count != 0) {
                    foreach (Enemy enemy in lisEnemy) 
                            enemy.Resume();
                }
            }
              
            //前のゾーンの背景を削除
            GameObject panel = scn_game.gameRoot.transform.FindChild(string.Format("BG_Panel{0}", nBeforeZone)).gameObject;
            // The previous zone's background panel is found by its name, BG_Panel followed by the
            // zone number, and destroyed, then unregistered.
            Destroy(panel);
            Bg.Remove(m_ZoneList[nBeforeZone].BgData);

            // スクロールスピードチェンジ
            float fScrollSpeed = GetZoneData(nNextZone).fScrollSpeed;
            // The next zone's speed sets the scroll before mist and music are switched.
            m_ScrollMove_X = ScrollMoveValue_Get(fScrollSpeed);

            //SE
            SoundHelper.instance.SePlay(SoundHelper.eNo.se_areachange);

            //ゾーンに合わせて霧の初期化
            Mist_Create(nNextZone);
            
            //BGMを変える
            int mode = (def.isEndlessJourney || def.isRanking) ? 0 : 1;
            SoundHelper.instance.BgmPlay(m_BGMTable[mode][nNextZone]);

            //剛動的初期化
            m_bClearList[m_nZoneNum] = true;
            // The zone number changes only here, after every step that still needs the previous
            // zone's index.
            m_nZoneNum = nNextZone;
            RecordData.ArrivalZone_Update(m_nZoneNum, def.c_nGameMode);
            a_Scn.ZoneName_Update();
            a_Scn.Marker_Update();

            //ZONE-CHANGE解説
            Commentary.instance.s_bCommentary = true;
            
            //ホームの場合、
            if ( m_nZoneNum == def.c_nHomeTown ) { 
                 // Reaching the home town in round 2 shows the one-round commentary in endless or
                 // ranking and starts the staff roll; later rounds show a different commentary.
                 if (s_nRound == 2) {
                     
                     if (def.isEndlessJourney || def.isRanking) {
                         Commentary.instance.Commentary_Show((int)Commentary.eCondition_EJ.OneRoundTheWorld, 2); }             // １周した場合 3秒
                     
                     // スタッフロール
                     GameObject StaffRoll = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "StaffRoll", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
                     StaffRoll.transform.parent       = scn_game.gameRoot.transform;
                     StaffRoll.transform.localScale   = Vector3.one;
                     CSTransform.SetPos_Y (StaffRoll.transform , -568 );

                 } 
            else if (s_nRound > 2) {
                    if (def.isEndlessJourney || def.isRanking) {
                        Commentary.instance.Commentary_Show((int)Commentary.eCondition_EJ.RoundTheWorlds, 2);             // ２周目以降ホームタウン  3秒
                    }
                }
            }
            else {                                                              // パスゾーン 
                // Other zones show a commentary chosen by zone number.
                int nValue2 = Commentary.instance.Passzone_Get( m_nZoneNum );    // コメント選択
                Commentary.instance.Commentary_Show(nValue2, 1); // Game 画面に表示 1.0s
            }
            
            // Clearing the flag marks the checkpoint sequence as finished.
            m_bCheckPoint = false;
        } 


    }

    /// <summary>
    /// 霧の色を調整
    /// </summary>
    public void Mist_Create(int p_nZoneNum)
    {
        // In Burarinpic the zone number is first remapped with BPZoneNum_Get before the checks
        // below.
        if (def.isBurarinpic) {
            p_nZoneNum = BPZoneNum_Get( p_nZoneNum);
        }

        if (p_nZoneNum == 6 || p_nZoneNum == 8) {
            m_Mist = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "Mist", ResourceManager.eGroup.EXTERNAL, Vector3.zero).GetComponent<Mist>();
            m_Mist.transform.parent = scn_game.gameRoot.transform;
            // The mist is placed at the left edge of the widened screen. Example: 640 plus 160
            // gives x -400.
            CSTransform.SetPos_X(m_Mist.transform, -(def.c_ScreenSize.x + m_fAddWidth) / 2f);
            CSTransform.SetPos_Y(m_Mist.transform, -30f);
            m_Mist.Init(Mist.eDepth.Light);
        }

        if (p_nZoneNum == 10) {
            m_Mist = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "Mist", ResourceManager.eGroup.EXTERNAL, Vector3.zero).GetComponent<Mist>();
            m_Mist.transform.parent = scn_game.gameRoot.transform;
            CSTransform.SetPos_X(m_Mist.transform, -(def.c_ScreenSize.x + m_fAddWidth) / 2f);
            CSTransform.SetPos_Y(m_Mist.transform, -30f);
            m_Mist.Init(Mist.eDepth.Normal);
        }



    }

    /// <summary>
    /// Returns the speed times def.c_fOneScrollSpeed, minus 20. Scroll_Auto returns before using it
    /// for zones with speed 0.
    /// </summary>
    public float ScrollMoveValue_Get(float p_fScrollSpeed)
    {
        return def.c_fOneScrollSpeed * p_fScrollSpeed - 20f;
    }

    void Start ()
    {}


    void Update()
    {
        // Manager_Exec reaches yield break without waiting, so each frame's work finishes inside
        // this call.
        StartCoroutine(Manager_Exec());           
    }

    
    IEnumerator Manager_Exec()
    {
        // Bars are managed first so that men and items see this frame's bars; the auto scroll and
        // the vertical drain run last.
        if (s_bReady) {
            Bar_Manager();
            Man_Manager();
            Item_Manager();
            Scroll_Auto();
            Scroll_Y();
        }
        yield break;
    }

    
    /// <summary>
    /// nManList holds the creation indices of bars that get a man. The index is removed once used,
    /// so each bar index creates at most one man; CheckCreateEnemy does the same with nEnemyList.
    /// </summary>
    public void CheckCreateMan(int p_nZoneNum, BarData p_Bar, int p_nIndex, Vector3 p_Pos)
    {
        zoneData zone = GetZoneData(p_nZoneNum);

        if (zone == null || zone.nManList.Count == 0) {  return;  }           // 出現なしはreturn

        if (zone.nManList.Contains(p_nIndex))
        {
            Man man = Man.Create(p_nZoneNum, p_Bar, scn_game.screenRoot, p_Pos, p_nIndex, zone.nManMovePtnList);
            zone.nManList.Remove(p_nIndex);       // ナンバーを削除
            zone.manList.Add(man);
        }
    }

    public void CheckCreateEnemy(int p_nZoneNum, BarData p_Bar, int p_nIndex, Vector3 p_Pos)
    {
        zoneData zone = GetZoneData(p_nZoneNum);
        
        if (zone == null || zone.nEnemyList.Count == 0) {  return;  }           // 出現なしはreturn
        
        if (zone.nEnemyList.Contains(p_nIndex))
        {
            Enemy enemy = Enemy.Create(p_nZoneNum, p_Bar, scn_game.screenRoot, p_Pos, this, zone.nEnemyShow_PerList);
            zone.nEnemyList.Remove(p_nIndex);       // ナンバーを削除
            zone.enemyList.Add(enemy);
        }
    }

    /// <summary>
    /// Builds an item when the bar's creation index is listed in the zone's nItemList, then removes
    /// the index so it is used once.
    /// </summary>
    public void CheckCreateItem(int p_nZoneNum, BarData p_Bar, int p_nIndex, Vector3 p_Pos)
    {
        //艦載はゾーン(各ゾーンを取得する場合はゾーンを取得する)
        //当たり判定はゾーンではなくて全てのBarでする
        //アイテムの取得もそう

        zoneData zone = GetZoneData(p_nZoneNum);
        if (zone == null) return;

        if (zone.nItemList.Contains(p_nIndex))
        {
            Item item = Item.Create(p_Bar, scn_game.screenRoot, p_Pos, p_nZoneNum, p_nIndex);
            zone.nItemList.Remove(p_nIndex);    // ナンバーを削除
            zone.itemList.Add(item);
        }

        p_nZoneNum = -1;
    }
}
