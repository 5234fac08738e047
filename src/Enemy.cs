/*
 * Runs a climbing enemy that hangs from numbered bars under mapManager.barRoot, swings one arm
 * forward, and lets go to land zero to three bars ahead. It is damaged when it grabs a bar that
 * fails CheckCatch or when the player's front bar number reaches its own. Create builds it from a
 * prefab, picks a type by weighted chance and reads its speed and miss settings from a JSON text
 * asset. Each frame Update runs Damage_Check, counts down the pause after a catch, then starts
 * Move, which calls Touch_Mock to choose a landing offset with Aboid_Check and waits for the swing
 * to reach it. Animation_Exec advances a four-track swing (body X, body Y, arm angle, arm length)
 * and updates m_nSkipCount through SkipCount_Evaluate; on release Move picks the new bar with
 * CatchBar_Search and tweens into place with TouchUp_Animation. The flags m_bTouch, m_bAnimation,
 * m_bMoveWait, m_bAnimWait and m_bMiss decide which step may run, and Damage_Exec sets m_bMiss and
 * destroys the object once its damage clip ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The prefab must assign hand_left, hand_right, animator and animevent: Create, Animation_Exec and
/// Damage_Exec use them without null checks.
/// </summary>
public class Enemy : MonoBehaviour
{
    // 定数
    public static string eTag = "enemy";
    /// <summary>
    /// Arm length at Y scale 1: arm scales are distances divided by this, and Create,
    /// TouchUp_Animation and the HitMan motions place the body this far below a bar's Y.
    /// </summary>
    public static float s_fArmDefaultSize = 58;
    /// <summary>
    /// Indices into m_AnimationList, one track each for body X, body Y, moving-arm Z rotation and
    /// moving-arm Y scale; Animation_Exec creates exactly four entries to match.
    /// </summary>
    private int Enemy_Pos_X = 0;
    private int Enemy_Pos_Y = 1;
    private int Arm_Rot_Z = 2;
    private int Arm_Scale_Y = 3;
    /// <summary>
    /// Vertical swing amount, added to the front or back bar margin when the body Y phases and the
    /// back-reach point are set up.
    /// </summary>
    public float m_fAnim_Y = 15;

    public enum eHand
    {
        Left,
        Right,
    };

    /// <summary>
    /// Only Touch, HitMan_Front and HitMan_Back do anything in Animation_Exec; None and Idle just
    /// break.
    /// </summary>
    public enum eMotionType
    {
        None,
        Idle,
        Touch,
        HitMan_Front,
        HitMan_Back,
    };

    // メンバ変数
    private int m_nZoneNum;
    [SerializeField]
    private int m_nMoveHand;
    [SerializeField]
    private int m_nSkipCount;

    //---------------------------------------------
    // スクリプタブル変数
    private int m_nType;
    /// <summary>
    /// Filled from JSON in Create; the three skip percentages are not read in this class, nSpeed
    /// chooses the pause in MoveWaitTime_Check, and nMiss_Per is compared with a 0 to 99 roll in
    /// Aboid_Check.
    /// </summary>
    private int m_nZeroSkip_Per;
    private int m_nOneSkip_Per;
    private int m_nTwoSkip_Per;
    private int m_nSpeed;
    private int m_nMiss_Per;
    //---------------------------------------------

    private float m_fMoveWaitTime;
    private float m_fMoveWaitTimeMax;
    [SerializeField]
    private float m_fTouchTime;
    // 動きを止めているか
    [SerializeField]
    private bool m_bMiss;
    private bool m_bStop;
    [SerializeField]
    private bool m_bMoveWait;
    
    // 布石手段
    private BarData m_CatchBar_Front;
    private BarData m_CatchBar_Back;

    // 布石中
    private bool m_bTouch;
    [SerializeField]
    private bool m_bOneHand;

    // メインユニット
    private mapManager m_MapMan;

    public GameObject hand_left;    // 左手
    public GameObject hand_right;   // 右手
    public GameObject damage_effect;
    public Animator animator;       // アニメーター
	public AnimationEvent animevent;// アニメーションイベントハンドラ
    
    //----------------------
    // 判定関係
    public bool m_bAnimation;
    public bool m_bAnimWait;
    public bool m_bTouchDown_Mock;
    public bool m_bTouchUp_Mock;
    public bool m_bTouching_Mock;
    //----------------------

    private List<def.AnimData> m_AnimationList; // アニメーションデータリスト

    /// <summary>
    /// Body X the swing is measured from, set to the base X at setup and reset to 0 after each
    /// catch.
    /// </summary>
    public float m_fStart_X;
    public float m_fHand_Euler_FrontBar;
    public float m_fHand_Euler_BackBar;
    public float m_fHand_Euler_NotAnimArm_Front;
    /// <summary>
    /// Set during the reach phase when the body is left of the base X; when true, a zero-skip
    /// release does not wait for the body to come back.
    /// </summary>
    public bool m_bBeginOneSkip;
    /// <summary>
    /// Held bar position moved 60 down; its X becomes m_fStart_X and the reach-phase reference.
    /// </summary>
    public Vector3 m_BasePos;
    /// <summary>
    /// m_AnimArm reaches toward the target bars while m_NotAnimArm stays aimed at the current front
    /// bar.
    /// </summary>
    public GameObject m_AnimArm;
    public GameObject m_NotAnimArm;

    /// <summary>
    /// Bars three children ahead of and behind the held bar in barRoot order, used as the forward
    /// and back reach targets.
    /// </summary>
    public BarData m_FrontBar_Target;
    public BarData m_BackBar_Target;

    #region プロパティ
    public int nZoneNum { get { return m_nZoneNum; } set { m_nZoneNum = value; } }
    public int nMoveHand { get { return m_nMoveHand; } set { m_nMoveHand = value; } }
    public int nSkipCount { get { return m_nSkipCount; } set { m_nSkipCount = value; } }

    public int nType { get { return m_nType; } set { m_nType = value; } }
    public int nZeroSkip_Per { get { return m_nZeroSkip_Per; } set { m_nZeroSkip_Per = value; } }
    public int nOneSkip_Per { get { return m_nOneSkip_Per; } set { m_nOneSkip_Per = value; } }
    public int nTwoSkip_Per { get { return m_nTwoSkip_Per; } set { m_nTwoSkip_Per = value; } }
    public int nSpeed { get { return m_nSpeed; } set { m_nSpeed = value; } }
    public int nMiss_Per { get { return m_nMiss_Per; } set { m_nMiss_Per = value; } }
    
	public float fMoveWaitTime { get { return m_fMoveWaitTime; } set { m_fMoveWaitTime = value; } }
	public float fMoveWaitTimeMax { get { return m_fMoveWaitTimeMax; } set { m_fMoveWaitTimeMax = value; } }
	public float fTouchTime { get { return m_fTouchTime; } set { m_fTouchTime = value; } }
	public bool bMiss { get { return m_bMiss; } set { m_bMiss = value; } }
    public bool bStop { get { return m_bStop; } set { m_bStop = value; } }
    public bool bMoveWait { get { return m_bMoveWait; } set { m_bMoveWait = value; } }
    public BarData catchBar_Front { get { return m_CatchBar_Front; } set { m_CatchBar_Front = value; } }
    public BarData catchBar_Back { get { return m_CatchBar_Back; } set { m_CatchBar_Back = value; } }

    public bool bTouch { get { return m_bTouch; } set { m_bTouch = value; } }
    public bool bOneHand { get { return m_bOneHand; } set { m_bOneHand = value; } }

    /// <summary>
    /// Adds the parent's local position to this object's, giving a position one level above the
    /// parent without its rotation or scale.
    /// </summary>
    public Vector3 screenPos
    {
        get { return transform.parent.localPosition + transform.localPosition; }
    }
    #endregion //-- プロパティ

    /// <summary>
    /// 生成
    /// </summary>
    public static Enemy Create(int p_nZoneNum, BarData p_Bar, GameObject p_Parent, Vector3 p_Position, mapManager p_MapMan, List<int> p_nEnemyShow_PerList)
    {
        // The prefab is parented to p_Parent and then given a local position and unit scale, so
        // p_Position is read in p_Parent's space.
        GameObject obj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "Enemy", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
        obj.transform.parent = p_Parent.transform;

        // エネミーサイズ設定
        p_Position.y -= s_fArmDefaultSize;

        // p_Position was lowered by s_fArmDefaultSize just above, so the body hangs one arm length
        // below the given point.
        obj.transform.localPosition = p_Position;
        obj.transform.localScale = Vector3.one;

        Enemy enemy = obj.GetComponent<Enemy>();
        enemy.nZoneNum = p_nZoneNum;

        // 敵出現確率　配列
        List<int> nPattenList = new List<int>();
        // Builds a weighted pool: entry j of the first five in p_nEnemyShow_PerList adds that many
        // copies of j. With weights 6, 3, 1, 0, 0 the pool has ten items and type 0 is drawn six
        // times in ten.
        for (int j = 0; j < 5; j++)
        {
            for (int k = 0; k < p_nEnemyShow_PerList[j]; k++)
            {
                nPattenList.Add(j);
            }
        }

        // どの敵を生成するか確率で決定
        int nType = Random.Range(0, nPattenList.Count);
        // The int overload of Random.Range excludes its upper bound, so the draw covers every pool
        // slot exactly once.
        nType = nPattenList[nType];

        // パラメータ決定
		TextAsset textAsset = Resources.Load( "Texts/enemyData" ) as TextAsset;
		// Reads row nType of the enemyData array; enemy.nType is taken from the row's type field,
		// not from the row index.
		JSONObject data = new JSONObject(textAsset.ToString(), -2, false, false);
		enemy.nType             = data["enemyData"][nType]["type"             ].i;	// JSONObject→int
	    Color color = Color.black;
		// Channels are stored as 0 to 255 integers and scaled to 0 to 1; alpha stays 1 from
		// Color.black.
		color.r                 = data["enemyData"][nType]["color_r"     ].i / 255.0f;	// JSONObject→int
	    color.g                 = data["enemyData"][nType]["color_g"     ].i / 255.0f;	// JSONObject→int
	    color.b                 = data["enemyData"][nType]["color_b"     ].i / 255.0f;	// JSONObject→int
		enemy.nZeroSkip_Per     = data["enemyData"][nType]["zeroSkip_per"].i;	// JSONObject→int
		enemy.nOneSkip_Per      = data["enemyData"][nType]["oneSkip_per" ].i;	// JSONObject→int
		enemy.nTwoSkip_Per      = data["enemyData"][nType]["twoSkip_per" ].i;	// JSONObject→int
		enemy.nSpeed            = data["enemyData"][nType]["speed"       ].i;	// JSONObject→int
		enemy.nMiss_Per         = data["enemyData"][nType]["miss_per"    ].i;	// JSONObject→int

        // GetComponentsInChildren includes the root itself, so every active UISprite in the
        // hierarchy gets the tint.
        Transform[] spTransform = enemy.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < spTransform.Length; i++)
        {
            if (spTransform[i].GetComponent<UISprite>())
            {
                spTransform[i].GetComponent<UISprite>().color = color;
            }
        }

        // Both hands start on the spawn bar, so Damage_Check gives the same result for either
        // m_bOneHand value until the first catch.
        enemy.catchBar_Front = p_Bar;
        enemy.catchBar_Back  = p_Bar;

        enemy.m_MapMan = p_MapMan;

        enemy.m_fTouchTime  = 0.0f;
        enemy.m_bOneHand    = false;
        enemy.nMoveHand     = 0;
        enemy.bStop         = false;
        enemy.bMiss         = false;
        enemy.bTouch        = false;

        // Otherwise bTouch stays false and Move does nothing until Resume or the bTouch setter
        // turns it on.
        if (mapManager.s_bReady)
        {
            enemy.bTouch = true;
        }

        // Enemies start in the idle clip; Move and Animation_Exec switch to moveMotion when a
        // swing begins.
        enemy.animator.SetTrigger( "idleMotion" );

        return obj.GetComponent<Enemy>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
		 
    }
    
    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        // Clearing m_bTouch makes every later Move exit at its first checks; animator speed 0
        // freezes the current clip.
        m_bStop = true;
        m_bTouch = false;

        // アニメーションもストップ
        if ( animator != null )
        {
            animator.speed = 0.0f;
        }
    }
    
    /// <summary>
    /// 復帰
    /// </summary>
    public void Resume()
    {
        // Always sets m_bTouch true, whatever it was before Stop, and restores normal animator
        // speed.
        m_bStop = false;
        m_bTouch = true;

        // アニメーションも復活
        if ( animator != null )
        {
            animator.speed = 1.0f;
        }
    }

    /// <summary>
    /// 移動更新処理
    /// </summary>
    void Update()
    {
        // Damage_Check runs before the wait check, so the player catching up is detected even
        // during the pause after a catch. Every frame not spent waiting ends by starting a new
        // Move coroutine.
        Damage_Check();

        //-------------------------
        if (m_bMoveWait)
        {
            m_fMoveWaitTime += Time.deltaTime;

            // When the pause is over both timers are zeroed and m_bAnimWait cleared, so the next
            // touch-down can set up a swing in Animation_Exec.
            if (m_fMoveWaitTime >= m_fMoveWaitTimeMax)
            {
                m_fMoveWaitTime = 0.0f;
                m_fMoveWaitTimeMax = 0.0f;
				m_bMoveWait = false;
				m_bAnimWait = false;
			}
            else
            {
                return;
            }
        }

        //-------------------------

        StartCoroutine(Move());
    }
    
    public void Damage_Check()
    {
        // Returns with no effect until mapManager has a player, and after m_bMiss is set.
        Player player = m_MapMan.m_Player;
        if (player == null || m_bMiss){
            return;
        }
        if (m_CatchBar_Front == null || m_CatchBar_Back == null){
            return;
        }

        // Hit test by bar order: while both hands hold, the back bar is compared; for example,
        // back bar 12 against a player front bar of 12 or more triggers damage.
        if (m_CatchBar_Back.nNumber_All <= player.catchBar_Front.nNumber_All){
            if (!m_bOneHand)
            {
                DamageEffect_Create();
                // Damage_Exec receives the player's skip count, which becomes part of the damage
                // trigger name.
                StartCoroutine( Damage_Exec( player.nSkipCount ) );
                StartCoroutine( player.Defeat() );
            }
        }
        // During a swing the front bar is compared instead. The two tests need opposite m_bOneHand
        // values, so at most one fires per call, and Damage_Exec sets m_bMiss before its first
        // yield, so later frames return early.
        if(m_CatchBar_Front.nNumber_All <= player.catchBar_Front.nNumber_All){
            if (m_bOneHand)
            {
                DamageEffect_Create();
                StartCoroutine( Damage_Exec( player.nSkipCount ) );
                StartCoroutine( player.Defeat() );
            }
        }
    }

    public void DamageEffect_Create()
    {
        // Each call creates a new effect and overwrites damage_effect; it is parented to the
        // enemy, put at its origin, then moved 5 along X and -45 along Y.
        damage_effect = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "damage_effect", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
        damage_effect.transform.parent = transform;
        damage_effect.transform.localScale      = Vector2.one;
        damage_effect.transform.localPosition   = Vector3.zero;
        CSTransform.AddPos_X(damage_effect.transform, 5, true);
        CSTransform.AddPos_Y(damage_effect.transform, -45, true);
    }

    public IEnumerator Touch_Mock()
    {
        // Once a swing is under way the call does nothing, which is what happens to every call
        // Move makes after the first one of a swing.
        if (m_bAnimation){
            yield break;
        }

        // A coroutine runs synchronously up to its first yield, so this flag is already up when
        // Move checks it in the same frame and sets m_bAnimation.
        m_bTouchDown_Mock = true;

        // The target skip count is chosen once per touch; the loop then polls each frame until
        // Animation_Exec's SkipCount_Evaluate reports the same value, and only then signals
        // release.
        int a_nSkipCount = Aboid_Check();
        while (m_nSkipCount != a_nSkipCount){
            yield return 0;
        }

        m_bTouchUp_Mock = true;
    }

    public int Aboid_Check()
    {
        // Scans barRoot children for the held front bar and sorts the next three children, offsets
        // 1, 2 and 3, into catchable and missable lists by CheckCatch.
        List<int> catchList = new List<int>();
        List<int> missList = new List<int>();

        int a_nChildCount = m_MapMan.barRoot.transform.childCount;
        for (int i = 0; i < a_nChildCount; i++)
        {
            BarData a_Bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
            if (m_CatchBar_Front.nNumber_All == a_Bar.nNumber_All)
            {
                int a_nCheck = 0;
                for ( int j = i + 1; j < i + 4; j++)
                {
                    a_nCheck++;
                    // Fewer than three bars after the held one makes the whole method return 0, a
                    // zero jump.
                    if (j >= a_nChildCount)
                    {
                        return 0;
                    }
                    a_Bar = m_MapMan.barRoot.transform.GetChild(j).GetComponent<BarData>();
                    if (a_Bar.CheckCatch())
                    {
                        catchList.Add(a_nCheck);
                    }
                    else
                    {
                        missList.Add(a_nCheck);
                    }
                }
            }
        }

        // With any missable offset, a 0 to 99 roll below m_nMiss_Per returns one of them at
        // random. For example, offsets 1 and 3 catchable, 2 not, and m_nMiss_Per 20: about a fifth
        // of calls return 2.
        int a_nRandomNumber = 0;
        if (missList.Count > 0)
        {
            int a_nRand = Random.Range(0, 100);
            a_nRandomNumber = Random.Range(0, missList.Count);

            if (a_nRand < m_nMiss_Per)
            {
                return missList[a_nRandomNumber];
            }
        }

        // Otherwise one catchable offset is picked, each with equal chance.
        a_nRandomNumber = Random.Range(0, catchList.Count);
        return catchList[a_nRandomNumber];
    }

    public void MoveWaitTime_Check()
    {
        // Sets the pause after a catch from m_nSpeed: speeds 1 to 4 give 0.8, 0.6, 0.4 and 0.2
        // seconds shifted by up to 0.1 either way, so speed 2 gives 0.5 to 0.7 seconds.
        float plus = 0;
        switch (m_nSpeed)
        {
            case 1:
                plus = Random.Range(-0.1f, 0.1f);
                m_fMoveWaitTimeMax = 0.8f + plus;
                m_bMoveWait = true;
                break;
            case 2:
                plus = Random.Range(-0.1f, 0.1f);
                m_fMoveWaitTimeMax = 0.6f + plus;
                m_bMoveWait = true;
                break;
            case 3:
                plus = Random.Range(-0.1f, 0.1f);
                m_fMoveWaitTimeMax = 0.4f + plus;
                m_bMoveWait = true;
                break;
            case 4:
                plus = Random.Range(-0.1f, 0.1f);
                m_fMoveWaitTimeMax = 0.2f + plus;
                m_bMoveWait = true;
                break;
            // Speed 5 draws 0 to 0.25 seconds and leaves m_bMoveWait as the caller set it; any
            // other speed leaves the maximum unchanged.
            case 5:
                plus = Random.Range(0.0f, 0.25f);
                m_fMoveWaitTimeMax = plus;
                break;
        }
    }

    public IEnumerator Move()
    {
        // Handles one frame of the enemy's turn; Update starts a fresh copy each frame, so each
        // early exit below only ends this frame's copy.
        if (m_MapMan == null || m_MapMan.barRoot == null){
            yield break;
        }
        if (!m_bTouch){
            yield break;
        }
        
        //------------------------
        if (m_bMoveWait)
        {
            yield break;
        }

        if (m_bMiss){
            yield break;
        }
        //------------------------

        if ( def.isEndlessJourney ) {
            // With these def flags the enemy waits until its front bar's screenPos.x is no more
            // than half of def.c_fFactWidth minus 1.5 bar widths, or plus 2 bar widths.
            Vector3 pos = catchBar_Front.screenPos;
            if ( pos.x > def.c_fFactWidth / 2 - BarData.spriteSize.x * 1.5 ) {
                yield break;
            }
        } else if ( def.isBurarinpic ) {
            Vector3 pos = catchBar_Front.screenPos;
            if ( pos.x > def.c_fFactWidth / 2 + BarData.spriteSize.x * 2 ) {
                yield break;
            }
        }

        // Touch_Mock only acts on the first call of a swing; later calls return at once because
        // m_bAnimation is set.
        StartCoroutine(Touch_Mock());

        // First frame of a swing: the touch-down Touch_Mock just raised starts the animation and
        // marks the enemy as holding with one hand.
        if (m_bTouchDown_Mock && !m_bAnimation)
        {
            m_bAnimation = true;
            m_bOneHand = true;
        }

        bool a_bWait = true;

		// m_fTouchTime is the swing clock that Animation_Exec reads, and each call moves every
		// track on by this frame's deltaTime.
		if ( m_bAnimation )
		{
            m_fTouchTime += Time.deltaTime;
			StartCoroutine( Animation_Exec( eMotionType.Touch ) );
            if (m_bTouchUp_Mock)
            {
                // m_bAnimWait stays set until Update ends the pause after the catch, so no new
                // swing setup can start before then.
                m_bAnimWait = true;
                // A zero jump with no early back-swing makes the enemy hold until its body X
                // returns to the start X. Each frame's run checks once, and the one that finds it
                // back snaps to the start X and re-grips the same bar.
                if (m_nSkipCount == 0 && !m_bBeginOneSkip)
                {
                    // ここで待つ
                    while (true){
                        // Both values are rounded up before subtracting: body X 99.3 with start
                        // 100 gives 100 minus 100, which is 0 and counts as returned.
                        int a_nMoved_X = Mathf.CeilToInt(Mathf.CeilToInt(transform.localPosition.x) - m_fStart_X);
                        if (a_nMoved_X < 0)
                        {
                            m_bTouching_Mock = TouchPad.GetMouseButton(0);
                            if (m_bTouching_Mock)
                            {
                                yield break;
                            }
                            yield break;
                        }
                        else{
                            a_bWait = false;
                            m_CatchBar_Back = m_CatchBar_Front;
                            CSTransform.SetPos_X(transform, m_fStart_X, true);
                            break;
                        }
                    }
                }
                else
                {
                    // A non-zero skip, or a zero skip after an early back-swing, releases at once.
                    a_bWait = false;
                }
            }
        }

        // Release: the bar m_nSkipCount ahead within the zone becomes the front, the old front
        // becomes the back, and the swinging hand alternates between 0 and 1.
        if (!a_bWait)
        {
            // 移動
            BarData a_Bar = CatchBar_Search();
            m_CatchBar_Back     = m_CatchBar_Front;
            m_CatchBar_Front    = a_Bar;
            m_nMoveHand++;

            m_nMoveHand %= 2;

            // The tween starts before the catch test, so the enemy moves to the new bar even when
            // it then fails.
            StartCoroutine( TouchUp_Animation() );

            // The pause begins here; MoveWaitTime_Check below sets its length and Update ends it.
            m_bMoveWait         = true;
            m_fMoveWaitTime = 0.0f;

            // 石を掴んでいないときはここでダメージを与えて処理を抜ける
            if ( !a_Bar.CheckCatch() && !m_bMiss ) {
                // A bar that fails CheckCatch ends the enemy through Damage_Exec(1), which sets
                // m_bMiss, so this branch can run only once.
                StartCoroutine( Damage_Exec( 1 ) );
                yield break;
            }
            else
            {
                // After a good catch the swing state is reset, so the next touch-down starts a
                // fresh setup.
                animator.SetTrigger("neutral");
                MoveWaitTime_Check();
                m_nSkipCount        = 0;
                m_fTouchTime        = 0.0f;
                m_fStart_X          = 0.0f;
                m_bAnimation        = false;
                m_bOneHand          = false;
                m_bTouchUp_Mock     = false;

                // The neutral pose holds for 0.2 s; if a new swing starts meanwhile, which a pause
                // under 0.2 s such as speed 5 allows, the animator goes to moveMotion, otherwise
                // to idleMotion when the window ends.
                float a_fTime = 0.0f;
                while (a_fTime < 0.2f){
                    a_fTime += Time.deltaTime;

                    if (m_bAnimation){
                        animator.ResetTrigger("neutral");
                        animator.SetTrigger("moveMotion");
                        yield break;
                    }
                    yield return 0;
                }

                animator.SetTrigger("idleMotion");
            }
        }
    }

    public IEnumerator TouchUp_Animation()
    {
        // Every tween here takes 0.2 s, the same length as the window Move waits before
        // idleMotion.
        float a_fAnimTime = 0.2f;

        {
            // Hang point: midway between the two held bars in X and one arm length below the front
            // bar in Y, so bars at x 100 and 160 give x 130.
            float a_Set_X = ( m_CatchBar_Front.transform.localPosition.x + m_CatchBar_Back.transform.localPosition.x ) / 2;
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true,
                                                  "x",       a_Set_X,
                                                  "y",       m_CatchBar_Front.transform.localPosition.y - s_fArmDefaultSize,
                                                  "time",    a_fAnimTime));
            {
                // A temporary object at the tween's end point lets the angle and length helpers
                // measure from where the body will be, not from where it is now.
                GameObject a_Dummy = new GameObject();
                a_Dummy.transform.localPosition = transform.localPosition;
                CSTransform.SetPos_X(a_Dummy.transform, a_Set_X, true);
                CSTransform.SetPos_Y(a_Dummy.transform, m_CatchBar_Front.transform.localPosition.y - s_fArmDefaultSize, true);

                {
                    // The angle is taken from the end point toward the bar, plus 90;
                    // Animation_Exec passes the two transforms in the opposite order and subtracts
                    // 90 instead.
                    float a_fRot = CSTransform.Atan2_Get_Euler(a_Dummy.transform, m_CatchBar_Front.transform);
                    a_fRot += 90f;
                    iTween.RotateTo(m_AnimArm, iTween.Hash("z",              a_fRot,
                                                           "islocal",        true,
                                                           "time",           a_fAnimTime));
                    a_fRot = CSTransform.Atan2_Get_Euler(a_Dummy.transform, m_CatchBar_Back.transform);
                    a_fRot += 90f;
                    iTween.RotateTo(m_NotAnimArm, iTween.Hash("z",              a_fRot,
                                                              "islocal",        true,
                                                              "time",           a_fAnimTime));

                    {
                        // Each arm's target Y scale is its end-point distance to its bar, in arm
                        // lengths, from ArmScale_Get.
                        float a_fScale = ArmScale_Get(a_Dummy.transform.localPosition, m_CatchBar_Front);
                        iTween.ScaleTo(m_AnimArm, iTween.Hash("y",              a_fScale,
                                                                "islocal",        true,
                                                                "time",           a_fAnimTime));

                        a_fScale = ArmScale_Get(a_Dummy.transform.localPosition, m_CatchBar_Back);
                        iTween.ScaleTo(m_NotAnimArm, iTween.Hash("y",              a_fScale,
                                                                    "islocal",        true,
                                                                    "time",           a_fAnimTime));

                        Destroy(a_Dummy);

                        // The catch sound plays 0.05 s after the tweens are started.
                        yield return new WaitForSeconds( 0.05f );
                    }
                }
            }
        }

        SoundHelper.instance.SePlay( SoundHelper.eNo.se_catch );
    }

    public BarData Bar_Get(int p_nNumber)
    {
        // Linear search of barRoot children by zone number; returns the first match, or null for a
        // negative number or no match.
        if (p_nNumber < 0){
            return null;
        }
        int nMaxValue = m_MapMan.barRoot.transform.childCount;
        for (int i = 0; i < nMaxValue; i++){
            BarData a_Bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
            if (a_Bar.nNumber_Zone == p_nNumber){
                return a_Bar;
            }
        }
        return null;
    }

    public float ArmScale_Get(Vector3 p_Pos, BarData p_Target)
    {
        // Wraps the target's zone number by its zone's nBarNum, looks that bar up with Bar_Get,
        // and returns its distance from p_Pos in arm lengths, so 116 units gives 2.0; returns 0
        // when no bar is found.
        int a_nNumber = p_Target.GetComponent<BarData>().nNumber_Zone % m_MapMan.m_ZoneList[p_Target.nZoneNum].nBarNum;
        if ( Bar_Get( a_nNumber ) == null ){
            return 0;
        }
        float a_fDistance = Vector3.Distance( p_Pos, Bar_Get( a_nNumber ).transform.localPosition );
        float a_fDefaultScale = a_fDistance / s_fArmDefaultSize;

        return a_fDefaultScale;
    }
    
    public IEnumerator Animation_Exec( eMotionType p_AnimType )
    {
        switch ( p_AnimType )
        {
            case eMotionType.None:
                break;
            case eMotionType.Idle:
                break;
            case eMotionType.Touch:

            // Setup runs once per swing, on the frame Touch_Mock raised touch-down, and not while
            // m_bAnimWait is set; clearing the flag keeps later frames from repeating it.
            if (m_bTouchDown_Mock && !m_bAnimWait)
				{
                m_bTouchDown_Mock = false;
                // 再確保
                m_AnimationList = new List<def.AnimData>();

                // Four fresh tracks, matching the Enemy_Pos_X, Enemy_Pos_Y, Arm_Rot_Z and
                // Arm_Scale_Y indices.
                for(int i = 0; i < 4; i++)
                {
                    m_AnimationList.Add(new def.AnimData());
                }

                // ハンド設定
                animator.ResetTrigger("idleMotion");
                animator.SetTrigger("moveMotion");
                // Hand 0 swings the left arm and keeps the right on the bar; hand 1 does the
                // reverse.
                if (m_nMoveHand == 0)
                {
                    m_AnimArm = hand_left;
                    m_NotAnimArm = hand_right;
                }
                else if (m_nMoveHand == 1)
                {
                    m_AnimArm = hand_right;
                    m_NotAnimArm = hand_left;
                }

                // Base point is 60 below the held bar; its X becomes m_fStart_X, the zero point
                // for SkipCount_Evaluate.
                m_BasePos = m_CatchBar_Front.transform.localPosition;
                m_BasePos.y -= 60;

                float a_fTime = 0.75f;

				// Targets are three children ahead of and behind the held bar in barRoot order.
				// Near the start the back target falls back to child 0, and with fewer than three
				// ahead the front target is not assigned here. Margins are target Y minus held bar
				// Y and tilt the vertical swing toward each target.
				int a_nCount = m_MapMan.barRoot.transform.childCount;
				for (int i = 0; i < a_nCount; i ++) {
					BarData bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
					if (m_CatchBar_Front.nNumber_Zone == bar.nNumber_Zone){
						if ( a_nCount > i + 3 ) {
							m_FrontBar_Target = m_MapMan.barRoot.transform.GetChild(i + 3).GetComponent<BarData>();
							m_AnimationList[Enemy_Pos_Y].fFrontMargin = m_FrontBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						}
						if ( 0 < i - 3 ) {
							m_BackBar_Target = m_MapMan.barRoot.transform.GetChild (i - 3).GetComponent<BarData> ();
							m_AnimationList[Enemy_Pos_Y].fBackMargin = m_BackBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						} else {
							m_BackBar_Target = m_MapMan.barRoot.transform.GetChild (0).GetComponent<BarData> ();
							m_AnimationList[Enemy_Pos_Y].fBackMargin = m_BackBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						}
					}
				}

                // a_Dist is base X minus body X; the reach phase heads for a_Dist + 60.
                float a_Dist = m_BasePos.x - transform.localPosition.x;

                m_AnimationList[Enemy_Pos_X].Set_Pos(0, transform.localPosition, a_Dist + 60, 0, 0, a_fTime);
                m_AnimationList[Enemy_Pos_X].fValue = 0.0f;

                m_AnimationList[Enemy_Pos_Y].Set_Pos(0, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Enemy_Pos_Y].fFrontMargin, 0, a_fTime);
                m_AnimationList[Enemy_Pos_Y].fValue = 0.0f;

                GameObject a_Dummy = new GameObject();
                a_Dummy.transform.localPosition = transform.localPosition;
                CSTransform.SetPos_X(a_Dummy.transform, m_AnimationList[Enemy_Pos_X].endPos.x, true);
                CSTransform.SetPos_Y(a_Dummy.transform, m_AnimationList[Enemy_Pos_Y].endPos.y, true);

                // With no front target the dummy is destroyed and this call ends before the angles
                // are measured.
                if (m_FrontBar_Target == null){
                    Destroy(a_Dummy);
                    yield break;
                }

                // Bar線を考慮
                CSTransform.AddPos_Y(m_FrontBar_Target.transform, -10f, true);
                // The target is lowered by 10 only while its angle is measured and then put back,
                // so the bar ends where it was.
                m_fHand_Euler_FrontBar = CSTransform.Atan2_Get_Euler(m_FrontBar_Target.transform, a_Dummy.transform);
                m_fHand_Euler_FrontBar -= 90f;
                CSTransform.AddPos_Y(m_FrontBar_Target.transform, 10f, true);


                // Back-reach point: 60 the other way from the base, raised by m_fAnim_Y plus the
                // back margin.
                CSTransform.SetPos_X(a_Dummy.transform, transform.localPosition.x + a_Dist - 60, true);
                CSTransform.SetPos_Y(a_Dummy.transform, transform.localPosition.y + m_fAnim_Y + m_AnimationList[Enemy_Pos_Y].fBackMargin, true);

                // Bar線を考慮
                CSTransform.AddPos_Y(m_BackBar_Target.transform, -10f, true);
                m_fHand_Euler_BackBar = CSTransform.Atan2_Get_Euler(m_BackBar_Target.transform, a_Dummy.transform);
                m_fHand_Euler_BackBar -= 90f;
                CSTransform.AddPos_Y(m_BackBar_Target.transform, 10f, true);

                Destroy(a_Dummy);

                //--------------------------------------
                m_AnimationList[Arm_Rot_Z].Set_Rot( 0, m_AnimArm.transform.localRotation, 0, 0,
                    m_fHand_Euler_FrontBar, a_fTime );
                m_AnimationList[Arm_Rot_Z].fValue = 0.0f;
                m_AnimationList[Arm_Rot_Z].startRot.Set(m_AnimArm.transform.localEulerAngles.x, m_AnimArm.transform.localEulerAngles.y, m_AnimArm.transform.localEulerAngles.z, m_AnimArm.transform.localEulerAngles.z);
	            // The start angle is forced to -90, so the first rotation ease begins there
	            // whatever the arm's current angle.
	            m_AnimationList[Arm_Rot_Z].startRot.z = -90.0f;

                // 終点設定
                CSTransform.SetScale_Y( m_AnimArm.transform, 0 );
                //--------------------------------------
                Vector3 a_TargetPos = new Vector3(m_AnimationList[Enemy_Pos_X].endPos.x, m_AnimationList[Enemy_Pos_Y].endPos.y, 0f);
                // Reach length is the distance from the reach end point to the front target in arm
                // lengths, minus 0.2.
                float a_fTargetScale_Y = ArmScale_Get(a_TargetPos, m_FrontBar_Target);
                a_fTargetScale_Y -= 0.2f;

                m_AnimationList[Arm_Scale_Y].Set_Scale2(0, m_AnimArm.transform.localScale , 0, a_fTargetScale_Y, 0, a_fTime);
                m_AnimationList[Arm_Scale_Y].fValue = 0.0f;

                // Later swing frames measure the skip count and the reach-phase check from this X.
                m_fStart_X = m_BasePos.x;
            }
            // Swing clock bands: up to 0.75 reach, 0.75 to 1.75 back-swing, 1.75 to 2.75 forward
            // swing, after which the clock wraps to 0.75. During the reach, m_bBeginOneSkip
            // records whether the body has moved left of the base X.
            if (m_fTouchTime > 0 && m_fTouchTime <= 0.75f)
            {
                int a_nMoved_X;
                m_bBeginOneSkip = false;
                a_nMoved_X = Mathf.CeilToInt(Mathf.CeilToInt(transform.localPosition.x) - m_BasePos.x);
                if (a_nMoved_X < 0)
                {
                    m_bBeginOneSkip = true;
                }
            }
            else if (m_fTouchTime > 0.75f && m_fTouchTime <= 1.75f)
            {
                // 移動
                if (m_AnimationList[Enemy_Pos_X].nAnimPtn == 0)
                {
                    // Each phase starts only while its track's nAnimPtn still equals the previous
                    // phase number. X moves -120 over the whole second, while Y, rotation and
                    // scale each split the band into two 0.5 s halves.
                    m_AnimationList[Enemy_Pos_X].Set_Pos( 1, transform.localPosition, -120, 0, 0, 1f );
                    m_AnimationList[Enemy_Pos_X].fValue = 0.0f;
                }

                if (m_fTouchTime > 0.75f && m_fTouchTime <= 1.25f)
                {
                    if (m_AnimationList[Enemy_Pos_Y].nAnimPtn == 0)
                    {
                        m_AnimationList[Enemy_Pos_Y].Set_Pos( 1, transform.localPosition, 0, -m_fAnim_Y - m_AnimationList[Enemy_Pos_Y].fFrontMargin, 0, 0.5f );
                        m_AnimationList[Enemy_Pos_Y].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 1.25f && m_fTouchTime <= 1.75f)
                {
                    if (m_AnimationList[Enemy_Pos_Y].nAnimPtn == 1)
                    {
                        m_AnimationList[Enemy_Pos_Y].Set_Pos( 2, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Enemy_Pos_Y].fBackMargin, 0, 0.5f );
                        m_AnimationList[Enemy_Pos_Y].fValue = 0.0f;
                    }
                }

                // 腕の動き
                if (m_fTouchTime > 0.75f && m_fTouchTime <= 1.25f)
                {
                    if (m_AnimationList[Arm_Rot_Z].nAnimPtn == 0)
                    {
                        m_AnimationList[Arm_Rot_Z].Set_Rot2(1, m_AnimationList[Arm_Rot_Z].endRot , 0, 0,
                        -90, 0.5f);
                        m_AnimationList[Arm_Rot_Z].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 1.25f && m_fTouchTime <= 1.75f)
                {
                    if (m_AnimationList[Arm_Rot_Z].nAnimPtn == 1)
                    {
                        Quaternion rot = new Quaternion(m_AnimArm.transform.localRotation.x, m_AnimArm.transform.localRotation.y, 90, m_AnimArm.transform.localRotation.w);
                        m_AnimationList[Arm_Rot_Z].Set_Rot2(2, rot, 0, 0, m_fHand_Euler_BackBar, 0.5f);
                        m_AnimationList[Arm_Rot_Z].fValue = 0.0f;
                    }
                }

                //---
                // 腕の伸縮
                if (m_fTouchTime > 0.75f && m_fTouchTime <= 1.25f)
                {
                    if (m_AnimationList[Arm_Scale_Y].nAnimPtn == 0)
                    {
                        m_AnimationList[Arm_Scale_Y].Set_Scale2(1, m_AnimArm.transform.localScale , 0, 0, 0, 0.5f);
                        m_AnimationList[Arm_Scale_Y].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 1.25f && m_fTouchTime <= 1.75f)
                {
                    if (m_AnimationList[Arm_Scale_Y].nAnimPtn == 1)
                    {
                        // Scale is set to 0 before the phase is set up, so the arm grows from 0
                        // toward the back target length minus 0.2.
                        CSTransform.SetScale_Y(m_AnimArm.transform, 0);
                        Vector3 a_TargetPos = new Vector3(m_AnimationList[Enemy_Pos_X].endPos.x, m_AnimationList[Enemy_Pos_Y].endPos.y, 0f);
                        float a_fTargetScale_Y = ArmScale_Get(a_TargetPos, m_BackBar_Target);
                        a_fTargetScale_Y -= 0.2f;

                            m_AnimationList[Arm_Scale_Y].Set_Scale2(2, m_AnimArm.transform.localScale, 0, a_fTargetScale_Y, 0, 0.5f);
                            m_AnimationList[Arm_Scale_Y].fValue = 0.0f;
                    }
                }
            }
            else if (m_fTouchTime > 1.75f && m_fTouchTime <= 2.75f)
            {
                // 移動
                if (m_AnimationList[Enemy_Pos_X].nAnimPtn == 1)
                {
                    m_AnimationList[Enemy_Pos_X].Set_Pos( 2, transform.localPosition, 120, 0, 0, 1f );
                    m_AnimationList[Enemy_Pos_X].fValue = 0.0f;
                }

                if (m_fTouchTime > 1.75f && m_fTouchTime <= 2.25f)
                {
                    if (m_AnimationList[Enemy_Pos_Y].nAnimPtn == 2)
                    {
                        m_AnimationList[Enemy_Pos_Y].Set_Pos( 3, transform.localPosition, 0, -m_fAnim_Y - m_AnimationList[Enemy_Pos_Y].fBackMargin, 0, 0.5f );
                        m_AnimationList[Enemy_Pos_Y].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 2.25f && m_fTouchTime <= 2.75f)
                {
                    if (m_AnimationList[Enemy_Pos_Y].nAnimPtn == 3)
                    {
                        m_AnimationList[Enemy_Pos_Y].Set_Pos( 4, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Enemy_Pos_Y].fFrontMargin, 0, 0.5f );
                        m_AnimationList[Enemy_Pos_Y].fValue = 0.0f;
                    }
                }

                // 腕の動き
                if (m_fTouchTime > 1.75f && m_fTouchTime <= 2.25f)
                {
                    if (m_AnimationList[Arm_Rot_Z].nAnimPtn == 2)
                    {
                        m_AnimationList[Arm_Rot_Z].Set_Rot2(3, m_AnimationList[Arm_Rot_Z].endRot , 0, 0,
                        90, 0.5f);
                        m_AnimationList[Arm_Rot_Z].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 2.25f && m_fTouchTime <= 2.75f)
                {
                    if (m_AnimationList[Arm_Rot_Z].nAnimPtn == 3)
                    {
                        Quaternion rot = new Quaternion(m_AnimArm.transform.localRotation.x, m_AnimArm.transform.localRotation.y, -90, m_AnimArm.transform.localRotation.w);
                        m_AnimationList[Arm_Rot_Z].Set_Rot2(4, rot, 0, 0, m_fHand_Euler_FrontBar, 0.5f);
                        m_AnimationList[Arm_Rot_Z].fValue = 0.0f;
                    }
                }

                // 腕の伸縮
                if (m_fTouchTime > 1.75f && m_fTouchTime <= 2.25f)
                {
                    if (m_AnimationList[Arm_Scale_Y].nAnimPtn == 2)
                    {
                        m_AnimationList[Arm_Scale_Y].Set_Scale2(3, m_AnimArm.transform.localScale , 0, 0,
                        0, 0.5f);
                        m_AnimationList[Arm_Scale_Y].fValue = 0.0f;
                    }
                }
                else if (m_fTouchTime > 2.25f && m_fTouchTime <= 2.75f)
                {
                    if (m_AnimationList[Arm_Scale_Y].nAnimPtn == 3)
                    {
                        CSTransform.SetScale_Y(m_AnimArm.transform, 0);
                        Vector3 a_TargetPos = new Vector3(m_AnimationList[Enemy_Pos_X].endPos.x, m_AnimationList[Enemy_Pos_Y].endPos.y, 0f);
                        float a_fTargetScale_Y = ArmScale_Get(a_TargetPos, m_FrontBar_Target);
                        a_fTargetScale_Y -= 0.2f;
                        m_AnimationList[Arm_Scale_Y].Set_Scale2(2, m_AnimArm.transform.localScale, 0,
                            a_fTargetScale_Y , 0, 0.5f);
                        m_AnimationList[Arm_Scale_Y].fValue = 0.0f;
                    }
                }
            }
            else if (m_fTouchTime > 2.75f)
            {
                // Wrap: the clock goes back to 0.75, the start of the back-swing band, and every
                // track's phase returns to 0 so those bands set up again; for example, 2.76
                // becomes 0.75.
                m_fTouchTime = 0.75f;
                foreach (def.AnimData sd in m_AnimationList)
                {
                    sd.nAnimPtn = 0;
                }
            }

            // Updated on every swing frame; Touch_Mock releases once this equals the skip count it
            // chose.
            m_nSkipCount = SkipCount_Evaluate(m_fStart_X);

            //-----------------------
            // アニメーション
            foreach (def.AnimData sd in m_AnimationList)
            {
                // A missing track ends this call before anything is moved.
                if ( sd == null ){
                    yield break;
                }
            }
            if (m_AnimArm == null || m_NotAnimArm == null){
                yield return 0;
            }
            // fValue grows by deltaTime / fDiv, so a track reaches 1 after fDiv seconds; a track
            // with fDiv 0 does not advance.
            foreach (def.AnimData sd in m_AnimationList)
            {
                if ( sd.fDiv != 0 )
                {
                    sd.fValue += Time.deltaTime * (1.0f / sd.fDiv);
                }
            }

            // Body X, body Y, arm Z and arm Y scale are each set from def.EaseInOutSine of the
            // track's start value, the negated start-to-end span, and fValue.
            Vector3 a_SetPos        = m_BasePos;
            Vector3 a_EndPos        = m_AnimationList[ Enemy_Pos_X ].endPos;
            a_EndPos.x              -= m_AnimationList[Enemy_Pos_X].startPos.x;
            a_SetPos.x              = def.EaseInOutSine( m_AnimationList[Enemy_Pos_X].startPos.x, -a_EndPos.x, m_AnimationList[Enemy_Pos_X].fValue ); 
            CSTransform.SetPos_X( transform, a_SetPos.x , true );

            a_EndPos                = m_AnimationList[Enemy_Pos_Y].endPos;
            a_EndPos.y              -= m_AnimationList[Enemy_Pos_Y].startPos.y;
            a_SetPos.y              = def.EaseInOutSine(m_AnimationList[Enemy_Pos_Y].startPos.y, -a_EndPos.y, m_AnimationList[Enemy_Pos_Y].fValue);
            CSTransform.SetPos_Y( transform, a_SetPos.y, true );
            float a_fZ              = transform.localRotation.z;
            Quaternion a_EndRot     = m_AnimationList[Arm_Rot_Z].endRot;
            a_EndRot                = m_AnimationList[Arm_Rot_Z].endRot;
            a_EndRot.z              -= m_AnimationList[Arm_Rot_Z].startRot.z;
            a_fZ                    = def.EaseInOutSine( m_AnimationList[Arm_Rot_Z].startRot.z, -a_EndRot.z, m_AnimationList[Arm_Rot_Z].fValue );
            // The arm angle is mirrored when def.isBurarinpic is set.
            CSTransform.SetEuler_Z( m_AnimArm.transform, a_fZ * (def.isBurarinpic ? -1 : 1) );
            Vector3 a_EndScale      = m_AnimationList[Arm_Scale_Y].endScale;
            a_EndScale.y            -= m_AnimationList[Arm_Scale_Y].startScale.y;
            float a_fScale_Y        = def.EaseInOutSine(m_AnimationList[Arm_Scale_Y].startScale.y, -a_EndScale.y, m_AnimationList[Arm_Scale_Y].fValue);
            CSTransform.SetScale_Y( m_AnimArm.transform, a_fScale_Y );

            // The holding arm is aimed at the front bar every frame and stretched to its distance
            // in arm lengths, so it follows the body through the swing.
            if (catchBar_Front != null && m_AnimArm != null && m_NotAnimArm != null)
            {
                GameObject a_DummyObj = new GameObject();
                a_DummyObj.transform.localPosition = transform.localPosition;
                float a_Dist = Vector3.Distance(a_DummyObj.transform.localPosition, m_CatchBar_Front.transform.localPosition);
                a_fScale_Y = a_Dist / s_fArmDefaultSize;
                CSTransform.SetScale_Y(m_NotAnimArm.transform, a_fScale_Y);
                float a_fRot = CSTransform.Atan2_Get_Euler(catchBar_Front.transform, a_DummyObj.transform);
                a_fRot -= 90f;
                CSTransform.SetEuler_Z(m_NotAnimArm.transform, a_fRot * (def.isBurarinpic ? -1 : 1));
                Destroy(a_DummyObj);
            }
            //-----------------------
            break;
            // Moves the body to one arm length below the back bar and straightens both arms (angle
            // 0, scale 1) over 0.1 s, then returns after 0.1 s of frames have passed.
            case eMotionType.HitMan_Front:
                m_bAnimWait = true;
                float a_fHit_Time           = 0.1f;

                {
                    float a_fEnd_X = m_CatchBar_Back.transform.localPosition.x - transform.localPosition.x;
                    float a_fEnd_Y = m_CatchBar_Back.transform.localPosition.y - s_fArmDefaultSize - transform.localPosition.y;

                    iTween.MoveTo(gameObject, iTween.Hash("x",      transform.localPosition.x + a_fEnd_X,
                                                           "y",      transform.localPosition.y + a_fEnd_Y,
                                                           "islocal",true,
                                                           "time",   0.1f,
                                                           "easetype", iTween.EaseType.easeInOutSine));

                    // アーム用アニメーション
                    iTween.RotateTo(m_AnimArm, iTween.Hash("z",           0f,
                                                           "islocal",     true,
                                                           "time",        a_fHit_Time,
                                                           "easetype",    iTween.EaseType.easeInOutSine));
                    iTween.RotateTo(m_NotAnimArm, iTween.Hash("z",           0f,
                                                           "islocal",     true,
                                                           "time",        a_fHit_Time,
                                                           "easetype",    iTween.EaseType.easeInOutSine));

                    iTween.ScaleTo(m_AnimArm, iTween.Hash("y",            1f,
                                                           "islocal",      true,
                                                           "time",         a_fHit_Time,
                                                           "easetype",     iTween.EaseType.easeInOutSine));
                    iTween.ScaleTo(m_NotAnimArm, iTween.Hash("y",            1f,
                                                            "islocal",      true,
                                                            "time",         a_fHit_Time,
                                                            "easetype",     iTween.EaseType.easeInOutSine));

                    {
                        float a_fTime = 0.0f;
                        while (true)
                        {
                            a_fTime += Time.deltaTime;
                            if (a_fTime < a_fHit_Time)
                            {
                                yield return 0;

                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                break;
            case eMotionType.HitMan_Back:
                // Same as HitMan_Front, but toward the front bar.
                m_bAnimWait = true;
                a_fHit_Time = 0.1f;

                {
                    float a_fEnd_X = m_CatchBar_Front.transform.localPosition.x - transform.localPosition.x;
                    float a_fEnd_Y = m_CatchBar_Front.transform.localPosition.y - s_fArmDefaultSize - transform.localPosition.y;

                    iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x + a_fEnd_X,
                                                           "y", transform.localPosition.y + a_fEnd_Y,
                                                           "islocal", true,
                                                           "time", 0.1f,
                                                           "easetype", iTween.EaseType.easeInOutSine));

                    // アーム用アニメーション
                    iTween.RotateTo( m_AnimArm , iTween.Hash("z", 0f,
                                                           "islocal", true,
                                                           "time", a_fHit_Time,
                                                           "easetype", iTween.EaseType.easeInOutSine ) );
                    iTween.RotateTo( m_NotAnimArm , iTween.Hash("z", 0f,
                                                           "islocal", true,
                                                           "time", a_fHit_Time,
                                                           "easetype", iTween.EaseType.easeInOutSine ) );

                    iTween.ScaleTo( m_AnimArm , iTween.Hash("y", 1f,
                                                           "islocal", true,
                                                           "time", a_fHit_Time,
                                                           "easetype", iTween.EaseType.easeInOutSine ) );
                    iTween.ScaleTo( m_NotAnimArm , iTween.Hash("y", 1f,
                                                            "islocal", true,
                                                            "time", a_fHit_Time,
                                                            "easetype", iTween.EaseType.easeInOutSine ) );

                    {
                        float a_fTime = 0.0f;
                        while (true)
                        {
                            a_fTime += Time.deltaTime;
                            if (a_fTime < a_fHit_Time)
                            {
                                yield return 0;

                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                break;
        }
    }
    
    public int SkipCount_Evaluate(float p_fStart_X)
    {
        // Maps the body's X offset from the start, both rounded up, to a skip count: below 0 gives
        // 0, 0 to 16 gives 1, 17 to 48 gives 2, 49 to 60 gives 3, and above 60 falls through to 0.
        // For example, start 100.2 and body 130.4 round to 101 and 131, an offset of 30, so the
        // result is 2.
        int a_nStart_X      = Mathf.CeilToInt(p_fStart_X);
        int a_nOffset       = Mathf.CeilToInt(Mathf.CeilToInt(transform.localPosition.x) - a_nStart_X);
        int nRetValue       = 0;

        if(a_nOffset >= 0 && a_nOffset <= 16)
        {
            nRetValue = 1;
        }
        else if(a_nOffset > 16 && a_nOffset <= 48)
        {
            nRetValue = 2;
        }
        else if(a_nOffset > 48 && a_nOffset <= 60)
        {
            nRetValue = 3;
        }
        else if(a_nOffset < 0)
        {
            nRetValue = 0;
        }

        return nRetValue;
    }
    
    public BarData CatchBar_Search()
    {
        int a_nChildCount = m_MapMan.barRoot.transform.childCount;
        for (int i = 0; i < a_nChildCount; i++)
        {
            BarData bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
            int retBarNumber = 0;
            // The target number wraps within the zone: with nBarNum 10, front number 8 and skip 3
            // it is 1. The first barRoot child with that number is returned, or null if none has
            // it.
            retBarNumber = (m_CatchBar_Front.nNumber_Zone + m_nSkipCount) % m_MapMan.m_ZoneList[m_CatchBar_Front.nZoneNum].nBarNum;
            if (bar.nNumber_Zone == retBarNumber)
            {
                return bar;
            }
        }
        return null;
    }

    /// <summary>
    /// ダメージ実行
    /// </summary>
    public IEnumerator Damage_Exec( int p_nDamage )
    {
        // These flags change before the first yield, so the caller's Damage_Check and Move already
        // see m_bMiss and m_bTouch updated in the same frame.
        m_bMiss     = true;
        m_bTouch    = false;
        m_bAnimWait = true;

        m_bTouchDown_Mock   = false;
        m_bTouchUp_Mock     = false;
        m_bAnimation        = false;

        animator.ResetTrigger( "moveMotion" );
        animator.ResetTrigger( "idleMotion" );
        animator.SetTrigger( "resetMotion" );
        // One frame separates resetMotion from the damage trigger, whose name is damage followed
        // by p_nDamage, for example damage1 after a failed catch.
        yield return 0;
        animator.SetTrigger( "damage" + p_nDamage );
        // Each hit lowers the player's rank by one and redraws it on the scene's ranknum display.
        m_MapMan.m_Player.nRank -= 1;
        scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
        def.DrawNumber(a_Scn.ranknum, 3, m_MapMan.m_Player.nRank, "num_r", true);
		
		// Waits 0.3 s, then until animevent reports the clip has ended, before destroying the
		// enemy; m_bMiss keeps Damage_Check and Move inactive meanwhile.
		yield return new WaitForSeconds( 0.3f );

		while ( !animevent.bAnimEnd ) {
			yield return 0;
		}

        Destroy(gameObject);
    }
}
