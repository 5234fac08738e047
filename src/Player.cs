using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The hero: swings hand over hand along the bars under barRoot with the touch screen. A press
/// starts the swing, holding keeps it going, and letting go catches the bar the swing has reached
/// (0 to 3 bars ahead). A catch on a hole, running out of power and being scrolled off the left
/// edge are misses; with lives left the run continues, the last miss ends it with the result.
/// </summary>
public class Player : MonoBehaviour
{
	// 定数
	public static string eTag = "player";
	/// <summary>
	/// Arm sprite length at scale 1. The body hangs this far below the bar it holds, and an arm
	/// scale of distance / 58 makes the arm reach a point that distance away.
	/// </summary>
	public static float s_fArmDefaultSize = 58;
	/// <summary>
	/// Lives are drawn as nLife - 1 on one digit, so 10 is the most the counter can show.
	/// </summary>
	public static int s_nLifeMax = 10;
	public static int s_nLifeStart = 3;
	/// <summary>
	/// Power runs from 100 down by one every s_fPowerDownTime seconds in Burarinpic and Ranking.
	/// Items and checkpoints refill it, and at 0 the grip is lost.
	/// </summary>
	public static int s_nPowerMax = 100;
	public static float s_fPowerDownTime = 0.5f;
	/// <summary>
	/// The race starts in 100th place, and each enemy passed moves the rank one place up, to 1 at
	/// best.
	/// </summary>
	public static int s_nRankStart = 100;
	// 同じ飛ばしが何回続いたら解説するか
	public static int s_nContinuityMax = 5;
	// 何人追い越したら解説するか
	public static int s_nOverTakeNum = 30;
	/// <summary>
	/// Slot indices into m_AnimationList, which always holds 4 entries: body X, body Y, arm Z
	/// rotation and arm Y scale.
	/// </summary>
	private int Player_Pos_X = 0;
	private int Player_Pos_Y = 1;
	private int Arm_Rot_Z = 2;
	private int Arm_Scale_Y = 3;
	/// <summary>
	/// Extra vertical swing added to the body Y tween in each half of the swing.
	/// </summary>
	private float m_fAnim_Y = 15;

	public enum eMotionType
	{
		None,
		Idle,
		Touch,
		HitMan_Front,
		HitMan_Back,
	};

	public enum eMissType
	{
		MissCatchBar,	// 穴を掴んだ
		OffScreen,		// 画面の外に出た
		Power,			// 力尽きた
	};

	// メンバ変数
	[SerializeField]
	private int m_nLife;
	[SerializeField]
	private int m_nPower;
	private int m_nRank;
	[SerializeField]
	private int m_nMoveHand;
	[SerializeField]
	private int m_nSkipCount;
	private int m_nArrival_BarNum;		// ゾーンの始めまでに進んだバーの数

	//---------------------------------------------
	// 記録
	private int m_nItemGetCount;
	private int m_nItemGetCount_Stage;
	private int m_nItemMissGetCount;
	private int m_nZeroSkipCount;		// 0段飛ばし（隣のバー）
	private int m_nOneSkipCount;		// 1段飛ばし
	private int m_nTwoSkipCount;		// 2段飛ばし
	private int m_nContinuityCount;	// 同じ飛ばしの連続数
	private int m_nContinuitySkip;		// 連続している飛ばし
	private int m_nDefeatCount;		// 追い越した数
	//---------------------------------------------

	[SerializeField]
	private float m_fTouchTime;
	private float m_fPowerTime;
	// 動きを止めているか
	private bool m_bStop;
	[SerializeField]
	private bool m_bMiss;
	private bool m_bDead;
	private bool m_bAttack;
	private bool m_bNewRecord;

	// 掴んでいるバー
	private BarData m_CatchBar_Front;
	private BarData m_CatchBar_Back;

	// タッチできるか
	private bool m_bTouch;
	private bool m_bTouchDown;
	[SerializeField]
	private bool m_bOneHand;

	// メインユニット
	private mapManager m_MapMan;

	public GameObject hand_left;	// 左手
	public GameObject hand_right;	// 右手
	public GameObject null_body;	// 体（アニメーターとアニメーションイベント）
	public Animator animator;		// アニメーター
	public LifeGage lifegage;		// パワーゲージ

	//----------------------
	// 判定関係
	public bool m_bAnimation;
	public bool m_bAnimWait;
	public bool m_bManHit;
	//----------------------

	public List<string> m_GetItemList;		// 取ったアイテムのスプライト名
	private List<def.AnimData> m_AnimationList;	// アニメーションデータリスト

	public float m_fStart_X;
	public float m_fHand_Euler_FrontBar;
	public float m_fHand_Euler_BackBar;
	public bool m_bBeginOneSkip;
	public Vector3 m_BasePos;
	public GameObject m_AnimArm;
	public GameObject m_NotAnimArm;

	public BarData m_FrontBar_Target;
	public BarData m_BackBar_Target;

	#region プロパティ
	public int nLife { get { return m_nLife; } set { m_nLife = value; } }
	public int nPower { get { return m_nPower; } set { m_nPower = value; } }
	// 順位は1位より上がらない
	public int nRank { get { return m_nRank; } set { m_nRank = Mathf.Max( value, 1 ); } }
	public int nMoveHand { get { return m_nMoveHand; } set { m_nMoveHand = value; } }
	public int nSkipCount { get { return m_nSkipCount; } set { m_nSkipCount = value; } }
	public int nArrival_BarNum { get { return m_nArrival_BarNum; } set { m_nArrival_BarNum = value; } }

	public int nItemGetCount { get { return m_nItemGetCount; } set { m_nItemGetCount = value; } }
	public int nItemGetCount_Stage { get { return m_nItemGetCount_Stage; } set { m_nItemGetCount_Stage = value; } }
	public int nItemMissGetCount { get { return m_nItemMissGetCount; } set { m_nItemMissGetCount = value; } }
	public int nContinuityCount { get { return m_nContinuityCount; } set { m_nContinuityCount = value; } }
	public int nContinuitySkip { get { return m_nContinuitySkip; } set { m_nContinuitySkip = value; } }

	public float fTouchTime { get { return m_fTouchTime; } set { m_fTouchTime = value; } }
	public bool bStop { get { return m_bStop; } set { m_bStop = value; } }
	public bool bMiss { get { return m_bMiss; } set { m_bMiss = value; } }
	public bool bDead { get { return m_bDead; } set { m_bDead = value; } }
	public bool bAttack { get { return m_bAttack; } set { m_bAttack = value; } }
	public bool bNewRecord { get { return m_bNewRecord; } set { m_bNewRecord = value; } }
	public BarData catchBar_Front { get { return m_CatchBar_Front; } set { m_CatchBar_Front = value; } }
	public BarData catchBar_Back { get { return m_CatchBar_Back; } set { m_CatchBar_Back = value; } }

	public bool bTouch { get { return m_bTouch; } set { m_bTouch = value; } }
	public bool bOneHand { get { return m_bOneHand; } set { m_bOneHand = value; } }

	public Vector3 screenPos
	{
		get { return transform.parent.localPosition + transform.localPosition; }
	}
	#endregion //-- プロパティ

	/// <summary>
	/// 生成
	/// </summary>
	public static Player Create(GameObject p_Parent, Vector3 p_Position, mapManager p_MapMan)
	{
		GameObject obj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "Player", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
		obj.transform.parent = p_Parent.transform;
		obj.transform.localPosition = p_Position;
		obj.transform.localScale = Vector3.one;

		Player player = obj.GetComponent<Player>();
		player.m_MapMan = p_MapMan;
		// No bar is held until mapManager.PlayerData_Set. BarData.instance stands for none, as in
		// scn_game.Continue, so enemies checking the player's bar meanwhile find bar 0.
		player.m_CatchBar_Front	= BarData.instance;
		player.m_CatchBar_Back	= BarData.instance;

		// A new player is a new run: lives, power and rank start here, every count at 0.
		player.m_nLife				= s_nLifeStart;
		player.m_nPower				= s_nPowerMax;
		player.m_nRank				= s_nRankStart;
		player.m_GetItemList		= new List<string>();
		player.m_nMoveHand			= 0;
		player.m_fTouchTime			= 0.0f;
		player.m_bOneHand			= false;
		player.m_bStop				= false;
		player.m_bMiss				= false;
		player.m_bTouch				= false;
		scn_game.s_bContinued		= false;

		player.animator.SetTrigger( "idleMotion" );

		return player;
	}

	/// <summary>
	/// Binds the power gauge of the game scene to this player and draws the rank. Endless Journey
	/// has no power, so its gauge is hidden.
	/// </summary>
	void Start()
	{
		scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();

		lifegage = a_Scn.lifegage;
		lifegage.player = this;
		lifegage.gameObject.SetActive( !def.isEndlessJourney );

		if ( def.isBurarinpic ) {
			def.DrawNumber(a_Scn.ranknum, 3, m_nRank, "num_r", true);
		}
	}

	/// <summary>
	/// 移動更新処理
	/// </summary>
	void Update()
	{
		if (m_MapMan == null || !mapManager.s_bReady){
			return;
		}
		if (!m_bTouch || m_bStop || m_bMiss || m_bDead){
			return;
		}

		// 掴む力が減っていく
		if ( !def.isEndlessJourney )
		{
			m_fPowerTime += Time.deltaTime;
			if ( m_fPowerTime >= s_fPowerDownTime )
			{
				m_fPowerTime = 0.0f;
				m_nPower -= 1;
			}
			if ( m_nPower <= 0 )
			{
				m_nPower = 0;
				StartCoroutine( Miss_Exec( eMissType.Power ) );
				return;
			}
		}

		// 自動スクロールで画面の左端から押し出された
		if ( def.ScrollType_Check( def.eScrollType.Auto ) && screenPos.x < -( def.c_fFactWidth / 2 ) )
		{
			StartCoroutine( Miss_Exec( eMissType.OffScreen ) );
			return;
		}

		StartCoroutine(Move());
	}

	/// <summary>
	/// One step of the swing, started anew each frame by Update. Holding the touch screen starts
	/// the swing and keeps it going; letting go catches the bar the swing had reached. Let go
	/// behind the held bar with no early back-swing, the body first swings on until it is back
	/// under that bar and grips it again.
	/// </summary>
	public IEnumerator Move()
	{
		if (m_MapMan == null || m_MapMan.barRoot == null){
			yield break;
		}
		if (!m_bTouch || m_bMiss || m_bManHit){
			yield break;
		}

		// 押した
		if (TouchPad.GetMouseButton(0) && !m_bAnimation && !m_bAnimWait)
		{
			m_bTouchDown	= true;
			m_bAnimation	= true;
			m_bOneHand		= true;
		}

		if (!m_bAnimation){
			yield break;
		}

		// m_fTouchTime is the clock Animation_Exec reads to pick the swing phase.
		m_fTouchTime += Time.deltaTime;
		StartCoroutine( Animation_Exec( eMotionType.Touch ) );

		// 押している間は振り続ける。掴み直しを待つ間に押し直したら振りに戻る
		if (TouchPad.GetMouseButton(0))
		{
			m_bAnimWait = false;
			yield break;
		}

		// 離した: the skip count stays as it was at the release from here on.
		m_bAnimWait = true;
		if (m_nSkipCount == 0 && !m_bBeginOneSkip)
		{
			// ここで待つ
			int a_nMoved_X = Mathf.CeilToInt(Mathf.CeilToInt(transform.localPosition.x) - m_fStart_X);
			if (a_nMoved_X < 0){
				yield break;
			}
			CSTransform.SetPos_X(transform, m_fStart_X, true);
		}

		// 移動
		BarData a_Bar = CatchBar_Search();
		// まだ作られていないバーには届かない: 戻った振りと同じく掴み直す
		if (a_Bar == null){
			m_nSkipCount	= 0;
			a_Bar			= m_CatchBar_Front;
		}
		m_CatchBar_Back		= m_CatchBar_Front;
		m_CatchBar_Front	= a_Bar;
		m_nMoveHand++;

		m_nMoveHand %= 2;

		StartCoroutine( TouchUp_Animation() );

		m_fTouchTime	= 0.0f;
		m_fStart_X		= 0.0f;
		m_bAnimation	= false;
		m_bOneHand		= false;

		// 石を掴んでいないときはミス
		if ( !a_Bar.CheckCatch() ) {
			StartCoroutine( Miss_Exec( eMissType.MissCatchBar ) );
			yield break;
		}

		Catch_Exec();
		animator.SetTrigger("neutral");

		// The next swing waits for the 0.2 second catch motion; a finger still down then swings on
		// at once, otherwise the body goes back to idle.
		yield return new WaitForSeconds( 0.2f );
		m_bAnimWait = false;
		if ( !TouchPad.GetMouseButton(0) ) {
			animator.SetTrigger("idleMotion");
		}
	}

	/// <summary>
	/// The bookkeeping of a catch that holds. One that moved on (nSkipCount 1 to 3) moves
	/// mapManager's counts and the skip statistics, checks the distance record and, in
	/// Burarinpic, the items jumped over, then starts the tracking scroll and the zone-end check.
	/// A re-grip of the same bar (nSkipCount 0) counts nothing.
	/// </summary>
	public void Catch_Exec()
	{
		m_bAttack = false;
		if ( m_nSkipCount == 0 ) {
			return;
		}

		m_MapMan.nBarCount_Zone	+= m_nSkipCount;
		m_MapMan.nBarCount_All	+= m_nSkipCount;
		m_MapMan.nCatchCount	+= 1;

		// 同じ飛ばしが5回続いた
		if ( Skip_Count( m_nSkipCount ) && !def.isBurarinpic ) {
			Commentary.instance.Commentary_Show( (int)Commentary.eCondition_EJ.ZeroSkip_FiveTimesInARow + m_nSkipCount - 1, 1 );
		}

		// 距離の最高記録更新
		if ( !m_bNewRecord && m_MapMan.nMile > RecordData.LongDistance_Get() ) {
			m_bNewRecord = true;
			SoundHelper.instance.SePlay( SoundHelper.eNo.se_newrecord );
			if ( def.isBurarinpic ) {
				Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.Distance_NewRecord, 2 );
			} else {
				Commentary.instance.Commentary_Show( (int)Commentary.eCondition_EJ.Distance_NewRecord, 2 );
			}
		}

		// 飛び越したアイテムは取り逃し
		if ( def.isBurarinpic ) {
			foreach ( Item a_Item in m_MapMan.Item_AllGet() ) {
				if ( a_Item.bShow && !a_Item.bGet && !a_Item.bMissGet && a_Item.existBar.nNumber_All < m_CatchBar_Front.nNumber_All ) {
					a_Item.bMissGet = true;
					Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.ItemMissGet, 1, a_Item.itemName );
				}
			}
		}

		StartCoroutine( m_MapMan.Scroll_Tracking() );
		m_MapMan.StartCoroutine( m_MapMan.CheckZoneEnd() );
	}

	/// <summary>
	/// Counts a catch by its skip: 1 bar ahead is a zero skip, 2 a one skip, 3 a two skip. It also
	/// keeps the run of equal skips, and returns true when the run reaches five, which starts a
	/// new run.
	/// </summary>
	public bool Skip_Count( int p_nSkipCount )
	{
		switch ( p_nSkipCount )
		{
			case 1:
				m_nZeroSkipCount++;
				break;
			case 2:
				m_nOneSkipCount++;
				break;
			case 3:
				m_nTwoSkipCount++;
				break;
		}

		if ( m_nContinuitySkip == p_nSkipCount ) {
			m_nContinuityCount++;
		} else {
			m_nContinuitySkip	= p_nSkipCount;
			m_nContinuityCount	= 1;
		}

		if ( m_nContinuityCount < s_nContinuityMax ) {
			return false;
		}
		m_nContinuityCount = 0;
		return true;
	}

	/// <summary>
	/// Over 0.2 seconds it moves the body to midway between the two held bars, 58 below the front
	/// bar, turns each arm toward its bar and scales each arm to reach it. The catch sound plays
	/// after a 0.05 second wait.
	/// </summary>
	public IEnumerator TouchUp_Animation()
	{
		float a_fAnimTime = 0.2f;

		float a_Set_X = ( m_CatchBar_Front.transform.localPosition.x + m_CatchBar_Back.transform.localPosition.x ) / 2;
		iTween.MoveTo(gameObject, iTween.Hash("islocal", true,
											  "x",       a_Set_X,
											  "y",       m_CatchBar_Front.transform.localPosition.y - s_fArmDefaultSize,
											  "time",    a_fAnimTime));
		{
			// A temporary object marks where the body will end up, so the arm angles and lengths
			// are worked out from there and not from the current position.
			GameObject a_Dummy = new GameObject();
			a_Dummy.transform.localPosition = transform.localPosition;
			CSTransform.SetPos_X(a_Dummy.transform, a_Set_X, true);
			CSTransform.SetPos_Y(a_Dummy.transform, m_CatchBar_Front.transform.localPosition.y - s_fArmDefaultSize, true);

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

			float a_fScale = ArmScale_Get(a_Dummy.transform.localPosition, m_CatchBar_Front);
			iTween.ScaleTo(m_AnimArm, iTween.Hash("y",              a_fScale,
												  "islocal",        true,
												  "time",           a_fAnimTime));
			a_fScale = ArmScale_Get(a_Dummy.transform.localPosition, m_CatchBar_Back);
			iTween.ScaleTo(m_NotAnimArm, iTween.Hash("y",              a_fScale,
													 "islocal",        true,
													 "time",           a_fAnimTime));

			Destroy(a_Dummy);

			yield return new WaitForSeconds( 0.05f );
		}

		SoundHelper.instance.SePlay( SoundHelper.eNo.se_catch );
	}

	/// <summary>
	/// Finds a bar by its number within the zone, scanning barRoot's children in order. A negative
	/// number or no match returns null.
	/// </summary>
	public BarData Bar_Get(int p_nNumber)
	{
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

	/// <summary>
	/// The bar before p_Bar in barRoot, where a walker knocks the player back to. The first bar
	/// has none and gives p_Bar itself.
	/// </summary>
	public BarData BackBar_Get(BarData p_Bar)
	{
		int nMaxValue = m_MapMan.barRoot.transform.childCount;
		for (int i = 1; i < nMaxValue; i++){
			if (m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>() == p_Bar){
				return m_MapMan.barRoot.transform.GetChild(i - 1).GetComponent<BarData>();
			}
		}
		return p_Bar;
	}

	/// <summary>
	/// Arm Y scale needed to reach a bar from p_Pos, taken as distance / 58. Example: 116 away
	/// gives a scale of 2. The bar is matched by its zone number wrapped by the zone's bar count.
	/// If no bar matches, it returns 0.
	/// </summary>
	public float ArmScale_Get(Vector3 p_Pos, BarData p_Target)
	{
		int a_nNumber = p_Target.nNumber_Zone % m_MapMan.m_ZoneList[p_Target.nZoneNum].nBarNum;
		BarData a_Bar = Bar_Get( a_nNumber );
		if ( a_Bar == null ){
			return 0;
		}
		float a_fDistance = Vector3.Distance( p_Pos, a_Bar.transform.localPosition );

		return a_fDistance / s_fArmDefaultSize;
	}

	/// <summary>
	/// Touch runs each frame while the press lasts. On the first frame it sets up four tweens and
	/// pick targets. It then switches phase by m_fTouchTime: 0 to 0.75 reach forward, 0.75 to 1.75
	/// swing back and 1.75 to 2.75 swing forward. After 2.75 it loops back to 0.75. HitMan_Front
	/// and HitMan_Back snap the body under the back or front bar and reset the arms over 0.1
	/// seconds.
	/// </summary>
	public IEnumerator Animation_Exec( eMotionType p_AnimType )
	{
		switch ( p_AnimType )
		{
			case eMotionType.None:
				break;
			case eMotionType.Idle:
				break;
			case eMotionType.Touch:

			// Set-up runs once per press. m_bTouchDown is cleared here, and m_bAnimWait
			// blocks it after the release.
			if (m_bTouchDown && !m_bAnimWait)
			{
				m_bTouchDown = false;
				// 再確保
				m_AnimationList = new List<def.AnimData>();

				for(int i = 0; i < 4; i++)
				{
					m_AnimationList.Add(new def.AnimData());
				}

				// ハンド設定
				animator.ResetTrigger("idleMotion");
				animator.SetTrigger("moveMotion");
				// Move hand 0 swings the left arm and 1 the right. The other arm stays gripped on
				// the front bar.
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

				m_BasePos = m_CatchBar_Front.transform.localPosition;
				m_BasePos.y -= 60;

				float a_fTime = 0.75f;

				int a_nCount = m_MapMan.barRoot.transform.childCount;
				// The targets are the bars three children ahead of and behind the held front bar.
				// The margins are their Y offsets from it and are added to the body's vertical
				// swing. When the held bar is at child 3 or lower, child 0 is the back target.
				for (int i = 0; i < a_nCount; i ++) {
					BarData bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
					if (m_CatchBar_Front.nNumber_Zone == bar.nNumber_Zone){
						if ( a_nCount > i + 3 ) {
							m_FrontBar_Target = m_MapMan.barRoot.transform.GetChild(i + 3).GetComponent<BarData>();
							m_AnimationList[Player_Pos_Y].fFrontMargin = m_FrontBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						}
						if ( 0 < i - 3 ) {
							m_BackBar_Target = m_MapMan.barRoot.transform.GetChild (i - 3).GetComponent<BarData> ();
							m_AnimationList[Player_Pos_Y].fBackMargin = m_BackBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						} else {
							m_BackBar_Target = m_MapMan.barRoot.transform.GetChild (0).GetComponent<BarData> ();
							m_AnimationList[Player_Pos_Y].fBackMargin = m_BackBar_Target.transform.localPosition.y - bar.transform.localPosition.y;
						}
					}
				}

				float a_Dist = m_BasePos.x - transform.localPosition.x;

				m_AnimationList[Player_Pos_X].Set_Pos(0, transform.localPosition, a_Dist + 60, 0, 0, a_fTime);
				m_AnimationList[Player_Pos_X].fValue = 0.0f;

				m_AnimationList[Player_Pos_Y].Set_Pos(0, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Player_Pos_Y].fFrontMargin, 0, a_fTime);
				m_AnimationList[Player_Pos_Y].fValue = 0.0f;

				GameObject a_Dummy = new GameObject();
				a_Dummy.transform.localPosition = transform.localPosition;
				CSTransform.SetPos_X(a_Dummy.transform, m_AnimationList[Player_Pos_X].endPos.x, true);
				CSTransform.SetPos_Y(a_Dummy.transform, m_AnimationList[Player_Pos_Y].endPos.y, true);

				// Without a bar three ahead there is nothing to reach for, so the press does not
				// animate.
				if (m_FrontBar_Target == null){
					Destroy(a_Dummy);
					yield break;
				}

				// Bar線を考慮
				CSTransform.AddPos_Y(m_FrontBar_Target.transform, -10f, true);
				m_fHand_Euler_FrontBar = CSTransform.Atan2_Get_Euler(m_FrontBar_Target.transform, a_Dummy.transform);
				m_fHand_Euler_FrontBar -= 90f;
				CSTransform.AddPos_Y(m_FrontBar_Target.transform, 10f, true);


				// The back-swing end point is 60 behind the front bar's X and raised by the back
				// margin, for the arm angle used in the back half of the swing.
				CSTransform.SetPos_X(a_Dummy.transform, transform.localPosition.x + a_Dist - 60, true);
				CSTransform.SetPos_Y(a_Dummy.transform, transform.localPosition.y + m_fAnim_Y + m_AnimationList[Player_Pos_Y].fBackMargin, true);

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
				// The arm rotation tween always starts from -90 on Z, whatever the arm's current
				// angle.
				m_AnimationList[Arm_Rot_Z].startRot.z = -90.0f;

				// 終点設定
				CSTransform.SetScale_Y( m_AnimArm.transform, 0 );
				//--------------------------------------
				Vector3 a_TargetPos = new Vector3(m_AnimationList[Player_Pos_X].endPos.x, m_AnimationList[Player_Pos_Y].endPos.y, 0f);
				float a_fTargetScale_Y = ArmScale_Get(a_TargetPos, m_FrontBar_Target);
				// The arm stops 0.2 scale short of the target. That is about 11.6 units, given the
				// 58-unit arm.
				a_fTargetScale_Y -= 0.2f;

				m_AnimationList[Arm_Scale_Y].Set_Scale2(0, m_AnimArm.transform.localScale , 0, a_fTargetScale_Y, 0, a_fTime);
				m_AnimationList[Arm_Scale_Y].fValue = 0.0f;

				m_fStart_X = m_BasePos.x;
			}
			// During the reach phase, a body X left of the base X marks that the player has not yet
			// reached past the held bar. A release then re-grips it at once, without the zero-skip
			// hold in Move.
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
				if (m_AnimationList[Player_Pos_X].nAnimPtn == 0)
				{
					m_AnimationList[Player_Pos_X].Set_Pos( 1, transform.localPosition, -120, 0, 0, 1f );
					m_AnimationList[Player_Pos_X].fValue = 0.0f;
				}

				if (m_fTouchTime > 0.75f && m_fTouchTime <= 1.25f)
				{
					if (m_AnimationList[Player_Pos_Y].nAnimPtn == 0)
					{
						m_AnimationList[Player_Pos_Y].Set_Pos( 1, transform.localPosition, 0, -m_fAnim_Y - m_AnimationList[Player_Pos_Y].fFrontMargin, 0, 0.5f );
						m_AnimationList[Player_Pos_Y].fValue = 0.0f;
					}
				}
				else if (m_fTouchTime > 1.25f && m_fTouchTime <= 1.75f)
				{
					if (m_AnimationList[Player_Pos_Y].nAnimPtn == 1)
					{
						m_AnimationList[Player_Pos_Y].Set_Pos( 2, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Player_Pos_Y].fBackMargin, 0, 0.5f );
						m_AnimationList[Player_Pos_Y].fValue = 0.0f;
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
						CSTransform.SetScale_Y(m_AnimArm.transform, 0);
						Vector3 a_TargetPos = new Vector3(m_AnimationList[Player_Pos_X].endPos.x, m_AnimationList[Player_Pos_Y].endPos.y, 0f);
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
				if (m_AnimationList[Player_Pos_X].nAnimPtn == 1)
				{
					m_AnimationList[Player_Pos_X].Set_Pos( 2, transform.localPosition, 120, 0, 0, 1f );
					m_AnimationList[Player_Pos_X].fValue = 0.0f;
				}

				if (m_fTouchTime > 1.75f && m_fTouchTime <= 2.25f)
				{
					if (m_AnimationList[Player_Pos_Y].nAnimPtn == 2)
					{
						m_AnimationList[Player_Pos_Y].Set_Pos( 3, transform.localPosition, 0, -m_fAnim_Y - m_AnimationList[Player_Pos_Y].fBackMargin, 0, 0.5f );
						m_AnimationList[Player_Pos_Y].fValue = 0.0f;
					}
				}
				else if (m_fTouchTime > 2.25f && m_fTouchTime <= 2.75f)
				{
					if (m_AnimationList[Player_Pos_Y].nAnimPtn == 3)
					{
						m_AnimationList[Player_Pos_Y].Set_Pos( 4, transform.localPosition, 0, m_fAnim_Y + m_AnimationList[Player_Pos_Y].fFrontMargin, 0, 0.5f );
						m_AnimationList[Player_Pos_Y].fValue = 0.0f;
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
						Vector3 a_TargetPos = new Vector3(m_AnimationList[Player_Pos_X].endPos.x, m_AnimationList[Player_Pos_Y].endPos.y, 0f);
						float a_fTargetScale_Y = ArmScale_Get(a_TargetPos, m_FrontBar_Target);
						a_fTargetScale_Y -= 0.2f;
						m_AnimationList[Arm_Scale_Y].Set_Scale2(4, m_AnimArm.transform.localScale, 0,
							a_fTargetScale_Y , 0, 0.5f);
						m_AnimationList[Arm_Scale_Y].fValue = 0.0f;
					}
				}
			}
			else if (m_fTouchTime > 2.75f)
			{
				// Past 2.75 seconds the clock goes back to 0.75 and every tween step resets to 0,
				// so the back and forth swing repeats until the release.
				m_fTouchTime = 0.75f;
				foreach (def.AnimData sd in m_AnimationList)
				{
					sd.nAnimPtn = 0;
				}
			}

			// The skip count is re-read every frame from the body's X offset past the start X
			// until the release, which keeps the count it was let go at.
			if (!m_bAnimWait)
			{
				m_nSkipCount = SkipCount_Evaluate(m_fStart_X);
			}

			//-----------------------
			// アニメーション
			foreach (def.AnimData sd in m_AnimationList)
			{
				if ( sd == null ){
					yield break;
				}
			}
			if (m_AnimArm == null || m_NotAnimArm == null){
				yield return 0;
			}
			foreach (def.AnimData sd in m_AnimationList)
			{
				if ( sd.fDiv != 0 )
				{
					// fDiv is the tween length in seconds, so fValue goes from 0 to 1 over it. A
					// zero length is skipped to avoid dividing by zero.
					sd.fValue += Time.deltaTime * (1.0f / sd.fDiv);
				}
			}

			Vector3 a_SetPos        = m_BasePos;
			Vector3 a_EndPos        = m_AnimationList[ Player_Pos_X ].endPos;
			a_EndPos.x              -= m_AnimationList[Player_Pos_X].startPos.x;
			a_SetPos.x              = def.EaseInOutSine( m_AnimationList[Player_Pos_X].startPos.x, -a_EndPos.x, m_AnimationList[Player_Pos_X].fValue );
			CSTransform.SetPos_X( transform, a_SetPos.x , true );

			a_EndPos                = m_AnimationList[Player_Pos_Y].endPos;
			a_EndPos.y              -= m_AnimationList[Player_Pos_Y].startPos.y;
			a_SetPos.y              = def.EaseInOutSine(m_AnimationList[Player_Pos_Y].startPos.y, -a_EndPos.y, m_AnimationList[Player_Pos_Y].fValue);
			CSTransform.SetPos_Y( transform, a_SetPos.y, true );
			float a_fZ              = transform.localRotation.z;
			Quaternion a_EndRot     = m_AnimationList[Arm_Rot_Z].endRot;
			a_EndRot                = m_AnimationList[Arm_Rot_Z].endRot;
			a_EndRot.z              -= m_AnimationList[Arm_Rot_Z].startRot.z;
			a_fZ                    = def.EaseInOutSine( m_AnimationList[Arm_Rot_Z].startRot.z, -a_EndRot.z, m_AnimationList[Arm_Rot_Z].fValue );
			// The arm angle is mirrored in the isBurarinpic mode, here and for the holding arm
			// below.
			CSTransform.SetEuler_Z( m_AnimArm.transform, a_fZ * (def.isBurarinpic ? -1 : 1) );
			Vector3 a_EndScale      = m_AnimationList[Arm_Scale_Y].endScale;
			a_EndScale.y            -= m_AnimationList[Arm_Scale_Y].startScale.y;
			float a_fScale_Y        = def.EaseInOutSine(m_AnimationList[Arm_Scale_Y].startScale.y, -a_EndScale.y, m_AnimationList[Arm_Scale_Y].fValue);
			CSTransform.SetScale_Y( m_AnimArm.transform, a_fScale_Y );

			// The holding arm follows the body each frame, scaled and turned toward the front bar
			// it grips.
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

	/// <summary>
	/// Maps the body's X offset from the start X to a jump. An offset of 0 to 16 gives 1, 17 to 48
	/// gives 2, 49 to 60 gives 3, and below 0 gives 0. Example: an offset of 30 gives 2. An offset
	/// above 60 also gives 0.
	/// </summary>
	public int SkipCount_Evaluate(float p_fStart_X)
	{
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

		return nRetValue;
	}

	/// <summary>
	/// Returns the bar the skip count lands on, wrapped by the zone's bar count. Example: bar 8 in
	/// a 10-bar zone with a skip of 3 gives bar 1. A bar of the zone before with that number may
	/// still be in barRoot, so only the held bar and those after it count. Null if none has it.
	/// </summary>
	public BarData CatchBar_Search()
	{
		int a_nChildCount = m_MapMan.barRoot.transform.childCount;
		int retBarNumber = (m_CatchBar_Front.nNumber_Zone + m_nSkipCount) % m_MapMan.m_ZoneList[m_CatchBar_Front.nZoneNum].nBarNum;
		for (int i = 0; i < a_nChildCount; i++)
		{
			BarData bar = m_MapMan.barRoot.transform.GetChild(i).GetComponent<BarData>();
			if (bar.nNumber_Zone == retBarNumber && bar.nNumber_All >= m_CatchBar_Front.nNumber_All)
			{
				return bar;
			}
		}
		return null;
	}

	/// <summary>
	/// mapManager runs this each frame for every walker with the number of the bar it is on. A
	/// walker on the front bar knocks the player back under the back bar (to the bar before, when
	/// both hands hold the same one); one on the back bar while both hands hold makes the player
	/// let go of it. Either stops the swing and counts a walker hit.
	/// </summary>
	public IEnumerator Man_HitCheck(int p_nBarNumber)
	{
		if (m_bManHit || m_bMiss || m_bStop || !m_bTouch){
			yield break;
		}
		if (m_CatchBar_Front == null || m_CatchBar_Back == null){
			yield break;
		}

		eMotionType a_Motion = eMotionType.None;
		if (m_CatchBar_Front.nNumber_Zone == p_nBarNumber)
		{
			a_Motion = eMotionType.HitMan_Front;
		}
		else if (!m_bOneHand && m_CatchBar_Back.nNumber_Zone == p_nBarNumber)
		{
			a_Motion = eMotionType.HitMan_Back;
		}
		if (a_Motion == eMotionType.None){
			yield break;
		}

		m_bManHit		= true;
		// 振りを止める
		m_bTouchDown	= false;
		m_bAnimation	= false;
		m_bOneHand		= false;
		m_fTouchTime	= 0.0f;
		animator.ResetTrigger( "moveMotion" );
		animator.SetTrigger( "resetMotion" );

		RecordData.HitMan_Total_Update();
		if ( !def.isBurarinpic ) {
			Commentary.instance.Commentary_Show( (int)Commentary.eCondition_EJ.HitMan, 2 );
		}

		if (a_Motion == eMotionType.HitMan_Front)
		{
			// 後ろのバーへ押し戻される
			if (m_CatchBar_Back == m_CatchBar_Front)
			{
				m_CatchBar_Back = BackBar_Get( m_CatchBar_Front );
			}
			int a_nBack = m_CatchBar_Front.nNumber_All - m_CatchBar_Back.nNumber_All;
			m_MapMan.nBarCount_Zone	-= a_nBack;
			// 距離は開始位置より後ろへは数えない
			m_MapMan.nBarCount_All	= Mathf.Max( 0, m_MapMan.nBarCount_All - a_nBack );

			yield return StartCoroutine( Animation_Exec( a_Motion ) );
			m_CatchBar_Front = m_CatchBar_Back;
		}
		else
		{
			yield return StartCoroutine( Animation_Exec( a_Motion ) );
			m_CatchBar_Back = m_CatchBar_Front;
		}

		animator.SetTrigger( "idleMotion" );
		m_bAnimWait	= false;
		m_bManHit	= false;
	}

	/// <summary>
	/// Enemy.Damage_Check runs this when the player passes an enemy in Burarinpic. Each one counts
	/// as a defeat; the hit sound (by the skip of the catch) and the commentary play once a catch.
	/// The rank itself is moved by the enemy.
	/// </summary>
	public IEnumerator Defeat()
	{
		m_nDefeatCount++;
		RecordData.TotalDefeats_Update();

		if ( m_nDefeatCount == s_nOverTakeNum ) {
			Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.OverTake_30Men, 2 );
		}

		// 同じ掴みで何人倒しても演出は一度
		if ( m_bAttack ) {
			yield break;
		}
		m_bAttack = true;

		switch ( m_nSkipCount )
		{
			case 2:
				SoundHelper.instance.SePlay( SoundHelper.eNo.se_hitmid );
				break;
			case 3:
				SoundHelper.instance.SePlay( SoundHelper.eNo.se_hitbig );
				break;
			default:
				SoundHelper.instance.SePlay( SoundHelper.eNo.se_hitsmall );
				break;
		}
		Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.AttackEnemy, 1 );
	}

	/// <summary>
	/// A miss: play stops, the miss is recorded, a life is lost and the body falls. With lives
	/// left the run continues through scn_game.Continue; the last life ends it with the result.
	/// </summary>
	public IEnumerator Miss_Exec( eMissType p_MissType )
	{
		if ( m_bMiss ) {
			yield break;
		}
		m_bMiss			= true;
		m_bTouch		= false;
		m_bTouchDown	= false;
		m_bAnimation	= false;
		m_bOneHand		= false;
		m_fTouchTime	= 0.0f;

		// 時間とスクロールを止める
		mapManager.s_bReady			= false;
		def.c_bDebugScroll			= false;
		scn_game.timeMeasure.bStop	= true;
		foreach ( Enemy a_Enemy in m_MapMan.Enemy_AllGet() ) {
			if ( !a_Enemy.bMiss ) {
				a_Enemy.Stop();
			}
		}

		switch ( p_MissType )
		{
			case eMissType.MissCatchBar:
				RecordData.MissCatchBar_Total_Update();
				break;
			case eMissType.OffScreen:
				RecordData.OffScreen_Total_Update();
				break;
			case eMissType.Power:
				RecordData.Miss_GrippingBar_Update();
				StartCoroutine( lifegage.PowerZero_Anim() );
				// 力尽きたバーからやり直す
				m_CatchBar_Back = m_CatchBar_Front;
				break;
		}

		if ( def.c_bVibration ) {
			Handheld.Vibrate();
		}

		bool a_bContinue = Life_Down();

		// 解説
		if ( def.isBurarinpic ) {
			if ( !a_bContinue ) {
				Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.GameOver, 3 );
			} else if ( !scn_game.s_bContinued ) {
				Commentary.instance.Commentary_Show( (int)Commentary.eCondition_BP.Dead_First, 2 );
			}
		} else if ( p_MissType == eMissType.MissCatchBar ) {
			Commentary.instance.Commentary_Show( (int)Commentary.eCondition_EJ.MissCatchBar, 2 );
		} else if ( p_MissType == eMissType.OffScreen ) {
			Commentary.instance.Commentary_Show( (int)Commentary.eCondition_EJ.OffScroll, 2 );
		}

		SoundHelper.instance.BgmStop();
		SoundHelper.instance.SePlay( a_bContinue ? SoundHelper.eNo.jgl_gameover_a : SoundHelper.eNo.jgl_gameover_b );

		yield return StartCoroutine( Miss_Animation( !a_bContinue ) );

		if ( a_bContinue ) {
			scn_game.s_bContinued = true;
			scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
			a_Scn.StartCoroutine( a_Scn.Continue() );
		} else {
			yield return new WaitForSeconds( 0.5f );
			Result_Exec();
		}
	}

	/// <summary>
	/// A miss costs a life. True while lives are left and the run continues; the last life sets
	/// scn_game.s_bGameOver.
	/// </summary>
	public bool Life_Down()
	{
		m_nLife--;
		if ( m_nLife > 0 ) {
			return true;
		}
		m_nLife = 0;
		scn_game.s_bGameOver = true;
		return false;
	}

	/// <summary>
	/// The body lets go and falls until the "miss" clip of null_body's animator reports its end.
	/// At game over the spare lives and the power gauge are hidden (Retry shows them again). The
	/// animator may have been paused at a checkpoint, so it is set going first.
	/// </summary>
	public IEnumerator Miss_Animation( bool p_bGameOver )
	{
		m_bDead = true;

		AnimationEvent a_AnimEvent = null_body.GetComponent<AnimationEvent>();
		a_AnimEvent.bAnimEnd = false;
		animator.speed = 1.0f;
		animator.ResetTrigger( "moveMotion" );
		animator.ResetTrigger( "idleMotion" );
		animator.SetTrigger( "miss" );
		SoundHelper.instance.SePlay( def.isBurarinpic ? SoundHelper.eNo.se_battleout : SoundHelper.eNo.se_miss );

		if ( p_bGameOver ) {
			scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
			a_Scn.lifenum.transform.parent.gameObject.SetActive( false );
			if ( lifegage != null ) {
				lifegage.transform.localScale = Vector3.zero;
			}
		}

		// 落下
		while ( !a_AnimEvent.bAnimEnd ) {
			CSTransform.AddPos_Y( transform, -8f, true );
			yield return 0;
		}
	}

	/// <summary>
	/// The end of a run (game over, or the Burarinpic finish from mapManager): the records, then
	/// the result window with its info bar and scn_game's result buttons.
	/// </summary>
	public void Result_Exec()
	{
		// 記録更新前のベストと比べる (the flag is cleared at each continue)
		bool a_bNewRecord = m_MapMan.nMile > RecordData.LongDistance_Get();
		Record_Update();

		scn_game a_Scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
		scn_game.wnd_Result = Result.Create( scn_game.uiRoot, m_MapMan.nMile, m_MapMan.nCatchCount,
											 m_nZeroSkipCount, m_nOneSkipCount, m_nTwoSkipCount,
											 m_nItemGetCount, m_nItemMissGetCount, m_nDefeatCount ).gameObject;

		a_Scn.infobar_result_anim.ResetTrigger( "out" );
		a_Scn.infobar_result_anim.SetTrigger( "in" );

		a_Scn.btn_backtitle.SetActive( true );
		a_Scn.btn_hm.SetActive( true );
		a_Scn.btn_trpy.SetActive( true );
		a_Scn.btn_help.SetActive( true );
		a_Scn.sgn_uspn.SetActive( a_bNewRecord );
		// scn_game.Continue leaves the scene's input off, so the result buttons turn it on.
		a_Scn.bTouch = true;

		SoundHelper.instance.BgmPlay( def.isBurarinpic ? SoundHelper.eNo.bgm_result_b : SoundHelper.eNo.bgm_result );
	}

	/// <summary>
	/// The records written at the end of a run: play time (a copy of the run's time, not the live
	/// timer), distance, bars grabbed before the skip rates that divide by them, and the best
	/// defeats and rank. The rank also gives the Burarinpic evaluation.
	/// </summary>
	public void Record_Update()
	{
		MeasureTime a_PlayTime		= MeasureTime.Instance();
		a_PlayTime.nHour			= scn_game.timeMeasure.nHour;
		a_PlayTime.nMinute			= scn_game.timeMeasure.nMinute;
		a_PlayTime.nSecond			= scn_game.timeMeasure.nSecond;
		a_PlayTime.nMilliSecond		= scn_game.timeMeasure.nMilliSecond;
		RecordData.PlayTimeData_Update( a_PlayTime );

		int a_nMile = m_MapMan.nMile;
		RecordData.TotalDistance_Update( a_nMile );
		RecordData.DistanceData_Update( a_nMile );

		RecordData.Total_GrabbedBar_Update( m_MapMan.nCatchCount );
		RecordData.SkipData_Update( m_nZeroSkipCount, m_nOneSkipCount, m_nTwoSkipCount );

		RecordData.BestDefeats_Update( m_nDefeatCount );
		RecordData.BestRanking_Update( m_nRank );
		if ( def.isBurarinpic ) {
			Evaluate.Score_BP( m_nRank );
		}
	}
}
