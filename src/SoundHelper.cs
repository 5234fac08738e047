/*
 * Keeps one persistent SoundHelper that maps each eNo value to an audio clip and to playback
 * settings. Start loads a clip for each table row that has a file name, stores it in a dictionary
 * keyed by the enum value, and gives that dictionary to SoundManager. After that, isReady turns
 * true, and the play and stop methods forward to SoundManager with the row's track number and
 * priority. In debug builds a sound-test window is registered that steps through the table and
 * plays each entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundHelper : MonoBehaviour {
	/// <summary>
	/// Values double as indices into c_SoundTable and as clip keys. A new sound must be appended
	/// here and at the same position in the table. Dummy holds index 0, which has no clip.
	/// </summary>
	public enum eNo
	{
		//================
		// BGM
		//================
		Dummy	= 0,		// お飾り
		bgm_title,			// タイトル
		bgm_select,			// セレクト
		bgm_result,			// リザルト（エンドレスジャーニー）
		bgm_ranking,		// ランキング
		bgm_jpn,			// 日本エリア
		bgm_pfc,			// ハワイエリア
		bgm_usa,			// アメリカエリア
		bgm_bra,			// ブラジルエリア
		bgm_esp,			// スペインエリア
		bgm_eng,			// イギリスエリア
		bgm_ita,			// イタリアエリア
		bgm_afc,			// アフリカエリア
		bgm_ind,			// インドエリア
		bgm_npa,			// ネパールエリア
		bgm_rus,			// ロシアエリア 
		bgm_cha,			// 中国 
		bgm_battle1,		// バトルモードのゲーム中用 
		bgm_battle2,		// バトルモードのゲーム中用 
		bgm_battle3,		// バトルモードのゲーム中用 
		bgm_battle4,		// バトルモードのゲーム中用 
		bgm_battle5,		// バトルモードのゲーム中用 

		//================
		// ジングル
		//================
		jgl_gameover_a,		// ゲームオーバー（コンティニュー）時のジングル
		jgl_gameover_b,		// ゲームオーバー時のジングル
		jgl_clear,			// クリアした瞬間のジングル

		//================
		// SE
		//================
		se_enemy,			// 上の人が登場時 
		se_catch,			// 移動時にウンテイをつかむ音 
		se_ready,			// READY表示時 
		se_go,				// GOサイン表示時 
		se_itemcount,		// リザルトでゲットしたアイテムが出てくる時の音 
		se_itemget,			// アイテムをとった時 
		se_itemget2,		// アイテムをとった後、プレイヤーに吸い込まれる時の音 
		se_areachange,		// エリアがチェンジした際のSE 
		se_miss,			// ミス時「あっ！」が出たときSE 
		se_fall,			// 人の落下音 
		se_ok,				// 決定音 
		se_cancel,			// キャンセル音 
		se_hmbutton,		// タイトルのHMボタンの押下音
		se_hmlogo,			// 起動時のスプラッシュスクリーンの社名ロゴ表示時
		se_hitsmall,		// 0段とばしで敵を倒した際の音
		se_hitbig,			// 1段とばしで敵を倒した際の音
		se_enemyout,		// ２段とばしで敵を倒した際(手前に吹き飛ばした時)の音
		se_battleout,		// ミス時「あっ！」が出た時のSE　バトルレースモード用 
		se_1up,				// １UPした時の音
		bgm_result_b,		// リザルト（ブラリンピック）
		se_hitmid,			// 1段とばしで敵を倒した際の音
		jgl_congra,			// 記録更新時のジングル
		se_drink,			// ブラリンピックでアイテムをゲットした時の音
		se_lifeup,			// チェックポイントの体力回復の音
		jgl_warning,		// 体力が減少した時のジングル
		se_newrecord,		// 新記録を達成した時の音
	};
	private struct stSoundTable
	{
		public eNo		no;
		public string	fileName;
		/// <summary>
		/// 0 on bgm_ rows, 1 on se_ rows and 2 on jgl_ rows. The test window treats 0 as BGM; every
		/// other value plays through the SE path.
		/// </summary>
		public int		trackNo;
		public int		priority;
		public string	comment;

		public stSoundTable(eNo p_No, string p_FileName, int p_TrackNo, int p_Priority, string p_Comment)
		{
			no = p_No;
			fileName = p_FileName;
			trackNo = p_TrackNo;
			priority = p_Priority;
			comment = p_Comment;

		}
	};
	/// <summary>
	/// Row i must describe eNo value i, because SePlay and drawGUI index this array by the enum
	/// value instead of searching for the no field. For example, se_catch is value 26 and sits in
	/// row 26.
	/// </summary>
	static private stSoundTable[] c_SoundTable = new stSoundTable[] {
		new stSoundTable( eNo.Dummy				, null				, 0, 0, "ダミー"							),
		new stSoundTable( eNo.bgm_title			, "bgm_title"		, 0, 0, "タイトル"							),
		new stSoundTable( eNo.bgm_select		, "bgm_select"		, 0, 0, "セレクト"							),
		new stSoundTable( eNo.bgm_result		, "bgm_result"		, 0, 0, "リザルト（エンドレスジャーニー）"	),
		new stSoundTable( eNo.bgm_ranking		, "bgm_ranking"		, 0, 0, "ランキング"						),
		new stSoundTable( eNo.bgm_jpn			, "bgm_jpn"			, 0, 0, "日本エリア"						),
		new stSoundTable( eNo.bgm_pfc			, "bgm_pfc"			, 0, 0, "ハワイエリア"						),
		new stSoundTable( eNo.bgm_usa			, "bgm_usa"			, 0, 0, "アメリカエリア"					),
		new stSoundTable( eNo.bgm_bra			, "bgm_bra"			, 0, 0, "ブラジルエリア"					),
		new stSoundTable( eNo.bgm_esp			, "bgm_esp"			, 0, 0, "スペインエリア"					),
		new stSoundTable( eNo.bgm_eng			, "bgm_eng"			, 0, 0, "イギリスエリア"					),
		new stSoundTable( eNo.bgm_ita			, "bgm_ita"			, 0, 0, "イタリアエリア"					),
		new stSoundTable( eNo.bgm_afc			, "bgm_afc"			, 0, 0, "アフリカエリア"					),
		new stSoundTable( eNo.bgm_ind			, "bgm_ind"			, 0, 0, "インドエリア"						),
		new stSoundTable( eNo.bgm_npa			, "bgm_npa"			, 0, 0, "ネパールエリア"					),
		new stSoundTable( eNo.bgm_rus			, "bgm_rus"			, 0, 0, "ロシアエリア"						),
		new stSoundTable( eNo.bgm_cha			, "bgm_cha"			, 0, 0, "中国"								),
		new stSoundTable( eNo.bgm_battle1		, "bgm_battle1"		, 0, 0, "バトルモードのゲーム中用"			),
		new stSoundTable( eNo.bgm_battle2		, "bgm_battle2"		, 0, 0, "バトルモードのゲーム中用"			),
		new stSoundTable( eNo.bgm_battle3		, "bgm_battle3"		, 0, 0, "バトルモードのゲーム中用"			),
		new stSoundTable( eNo.bgm_battle4		, "bgm_battle4"		, 0, 0, "バトルモードのゲーム中用"			),
		new stSoundTable( eNo.bgm_battle5		, "bgm_battle5"		, 0, 0, "バトルモードのゲーム中用"			),
		new stSoundTable( eNo.jgl_gameover_a	, "jgl_gameover_a"	, 2, 0, "ゲームオーバー（コンティニュー）時のジングル"			),
		new stSoundTable( eNo.jgl_gameover_b	, "jgl_gameover_b"	, 2, 0, "ゲームオーバー時のジングル"			),
		new stSoundTable( eNo.jgl_clear			, "jgl_clear"		, 2, 0, "クリアした瞬間のジングル"			),
		new stSoundTable( eNo.se_enemy			, "se_enemy"		, 1, 0, "上の人が登場時"			),
		new stSoundTable( eNo.se_catch			, "se_catch"		, 1, 0, "移動時にウンテイをつかむ音"			),
		new stSoundTable( eNo.se_ready			, "se_ready"		, 1, 0, "READY表示時"			),
		new stSoundTable( eNo.se_go				, "se_go"			, 1, 0, "GOサイン表示時"			),
		new stSoundTable( eNo.se_itemcount		, "se_itemcount"	, 1, 0, "リザルトでゲットしたアイテムが出てくる時の音"			),
		new stSoundTable( eNo.se_itemget		, "se_itemget"		, 1, 0, "アイテムをとった時"	),
		new stSoundTable( eNo.se_itemget2		, "se_itemget2"		, 1, 0, "アイテムをとった後、プレイヤーに吸い込まれる時の音"),
		new stSoundTable( eNo.se_areachange		, "se_areachange"	, 1, 0, "エリアがチェンジした際のSE"	),
		new stSoundTable( eNo.se_miss			, "se_miss"			, 1, 0, "ミス時「あっ！」が出たときSE"	),
		new stSoundTable( eNo.se_fall			, "se_fall"			, 1, 0, "人の落下音"					),
		new stSoundTable( eNo.se_ok				, "se_ok"			, 1, 0, "決定音"						),
		new stSoundTable( eNo.se_cancel			, "se_cancel"		, 1, 0, "キャンセル音"					),
		new stSoundTable( eNo.se_hmbutton		, "se_hmbutton"		, 1, 0, "タイトルのHMボタンの押下音"					),
		new stSoundTable( eNo.se_hmlogo			, "se_hmlogo"		, 1, 0, "起動時のスプラッシュスクリーンの社名ロゴ表示時"					),
		new stSoundTable( eNo.se_hitsmall		, "se_hitsmall"		, 1, 0, "0段とばしで敵を倒した際の音"					),
		new stSoundTable( eNo.se_hitbig			, "se_hitbig"		, 1, 0, "1段とばしで敵を倒した際の音"					),
		new stSoundTable( eNo.se_enemyout		, "se_enemyout"		, 1, 0, "２段とばしで敵を倒した際(手前に吹き飛ばした時)の音"					),
		new stSoundTable( eNo.se_battleout		, "se_battleout"	, 1, 0, "ミス時「あっ！」が出た時のSE\u3000バトルレースモード用"					),
		new stSoundTable( eNo.se_1up			, "se_1up"			, 1, 0, "１UPした時の音"					),
		new stSoundTable( eNo.bgm_result_b		, "bgm_result_b"	, 0, 0, "リザルト（ブラリンピック）"					),
		new stSoundTable( eNo.se_hitmid			, "se_hitmid"		, 1, 0, "1段とばしで敵を倒した際の音"					),
		new stSoundTable( eNo.jgl_congra		, "jgl_congra"		, 2, 0, "1段とばしで敵を倒した際の音"					),
		new stSoundTable( eNo.se_drink			, "se_drink"		, 1, 0, "ブラリンピックでアイテムをゲットした時の音"					),
		new stSoundTable( eNo.se_lifeup			, "se_lifeup"		, 1, 0, "チェックポイントの体力回復の音"					),
		new stSoundTable( eNo.jgl_warning		, "jgl_warning"		, 2, 0, "体力が減少した時のジングル"					),
		new stSoundTable( eNo.se_newrecord		, "se_newrecord"	, 1, 0, "新記録を達成した時の音"					),
	};

	/// <summary>
	/// Joined with "/" and a file name, giving paths such as "Sounds/se_ok".
	/// </summary>
	private static string c_ResourceFolder	= "Sounds";
	private static SoundHelper s_Instance = null;	// インスタンス
	private bool m_bInitialized = false;
	private Dictionary<int, AudioClip> m_Clips = new Dictionary<int, AudioClip>();
	/// <summary>
	/// Starts at 1 so the test window skips the Dummy row.
	/// </summary>
	private int m_nTestNo = 1;
	private bool m_bTestMode = true;
	/// <summary>
	/// GUI.Window returns this rectangle moved, so keeping it lets the test window stay where it
	/// was dragged.
	/// </summary>
	private Rect m_TestWinRect = new Rect(0.0f,0.0f,480.0f, 320.0f);

	//................................................................
	public static SoundHelper instance
	{
		get
		{
			if( s_Instance == null ){
				// The first access makes the object; Awake then runs on it and keeps it across
				// scenes.
				Create();
			}
			return s_Instance;
		}
	}

	//................................................................
	public static SoundHelper Create()
	{
		if( s_Instance != null ){
			// Returns the existing instance instead of adding a second component.
			return s_Instance;
		}
		GameObject obj = new GameObject("SoundHelper");
		s_Instance = obj.AddComponent<SoundHelper>();
		return s_Instance;
	}

	//...............................................................
	private bool testmode {
		get { return m_bTestMode; }
		set { m_bTestMode = value; }
	}

	//...............................................................
	public bool isReady
	{
		get{ return m_bInitialized; }
	}

	//...............................................................
	void Awake()
	{
		// デフォルト生成してあったらいらない
		if( s_Instance != null && s_Instance != this ){
			// A second copy, such as one placed in a scene after Create ran, removes itself, so
			// only one object loads clips.
			Destroy( gameObject );
			return;
		}

		DontDestroyOnLoad( gameObject );

		// isReady stays false until Start has finished loading every clip.
		m_bInitialized = false;
		s_Instance = this;
	}

	//...............................................................
	IEnumerator Start()
	{
		// Start runs as a coroutine and waits one frame before loading.
		yield return 0;

		foreach( stSoundTable table in c_SoundTable )
		{
			// Skips the Dummy row, so the dictionary has no key 0.
			if( table.fileName != null ){
				AudioClip clip = ResourceManager.AudioClipLoad( c_ResourceFolder + "/" + table.fileName );
				// Dictionary.Add throws on a repeated key, so each eNo value may appear in only
				// one row.
				m_Clips.Add( (int)table.no, clip );
			}
		}

		yield return 0;

		// Handed over only after every row is loaded, so SoundManager gets the complete set.
		SoundManager.instance.clips = m_Clips;

		m_bInitialized = true;
		if( def.c_bDebug ){
			TADebug.Create();
			// Registers the test window only when def.c_bDebug is set.
			TADebug.GUIDrawDelegateAppend( "Sound Test", OnGUISoundTest );
		}
	}

	//...............................................................
	void Update()
	{
	}

	//...............................................................
	public void StopAll()
	{
		BgmStop();
		SeStop();
	}

	//...............................................................
	public void SePlay( eNo p_No )
	{
		// Each SePlay overload reads the row's track number and priority by enum value. This one
		// uses the default pitch.
		SoundManager.instance.SePlay( (int)p_No, c_SoundTable[(int)p_No].trackNo, c_SoundTable[(int)p_No].priority ,SoundManager.c_DefaultPitch);
	}
	public void SePlay( eNo p_No, bool p_bLoop)
	{
		SoundManager.instance.SePlay( (int)p_No, c_SoundTable[(int)p_No].trackNo, c_SoundTable[(int)p_No].priority, SoundManager.c_DefaultPitch, false,  p_bLoop);
	}
	public void SePlay( eNo p_No, float p_Pitch )
	{
		SoundManager.instance.SePlay( (int)p_No, c_SoundTable[(int)p_No].trackNo, c_SoundTable[(int)p_No].priority, p_Pitch);
	}
	public void SePlay( eNo p_No, float p_Pitch , bool p_bMultiplex)
	{
		SoundManager.instance.SePlay( (int)p_No, c_SoundTable[(int)p_No].trackNo, c_SoundTable[(int)p_No].priority, p_Pitch, p_bMultiplex );
	}

	public void SeStop()
	{
		SoundManager.instance.SeStop();
	}

	//...............................................................
	public void BgmPlay( eNo p_No)
	{
		// Loops by default; the two-argument overload lets the caller choose.
		SoundManager.instance.BgmPlay( (int)p_No,true);
	}
	public void BgmPlay( eNo p_No , bool p_Loop )
	{
		SoundManager.instance.BgmPlay( (int)p_No, p_Loop);
	}

	public void BgmStop( float p_FadeTime = 0.0f )
	{
		SoundManager.instance.BgmStop( p_FadeTime);
	}

	//...............................................................
	public void OnGUISoundTest( int p_nWindowID )
	{
		// Called by the debug GUI with a window id, and redraws the test window through drawGUI.
		m_TestWinRect = GUI.Window( p_nWindowID, m_TestWinRect, drawGUI, "Sound Test");
	}

	public void drawGUI(int p_WindowID)
	{
		GUILayout.BeginVertical("box");

		//================================================
		// 操作ボタン
		//================================================
		GUILayout.BeginHorizontal("box");
		if( GUILayout.Button(" < ") ){
			m_nTestNo--;
			// Going below 1 wraps to the last row (Length - 1), so Dummy is never selected.
			if( m_nTestNo <= 0 ){
				m_nTestNo = c_SoundTable.Length - 1;
			}
		}
		GUILayout.Space(20.0f);
		if( GUILayout.Button("PLAY") )
		{
			// Rows on track 0 play as BGM. Jingles on track 2 go through SePlay like SE rows.
			if( c_SoundTable[m_nTestNo].trackNo == 0 ){
				BgmPlay( (eNo)m_nTestNo);
			}else{
				SePlay( (eNo)m_nTestNo);
			}
		}
		GUILayout.Space(20.0f);
		if( GUILayout.Button("STOP") )
		{
			// STOP picks the same BGM-or-SE path as PLAY, so it stops only that kind of sound.
			if( c_SoundTable[m_nTestNo].trackNo == 0 ){
				BgmStop(0.0f);
			}else{
				SeStop();
			}
		}
		GUILayout.Space(20.0f);
		if( GUILayout.Button(" > ") ){
			m_nTestNo++;
			// Going past the last row wraps back to 1.
			if( m_nTestNo >= c_SoundTable.Length ){
				m_nTestNo = 1;
			}
		}
		GUILayout.EndHorizontal();

		//------------------------------------------------
		GUILayout.BeginHorizontal("box");
		// Concatenating with "" turns the Dummy row's null file name into an empty label.
		GUILayout.Label(""+c_SoundTable[m_nTestNo].fileName);
		GUILayout.EndHorizontal();

		//------------------------------------------------
		GUILayout.BeginHorizontal("box");
		GUILayout.Label(""+c_SoundTable[m_nTestNo].comment);
		GUILayout.EndHorizontal();

		GUILayout.EndVertical();

		// Only a 300 by 150 area at the top-left of the window starts a drag.
		GUI.DragWindow( new Rect(0,0,300,150) );
	}

}
