/*
 * Game-wide settings and helpers held in static fields: render depths, the current game mode and
 * language, zone order, debug and sound toggles, scene names, and PlayerPrefs-backed flags for
 * volume, vibration, user ID and per-mode clears. The is* properties compare the static fields on
 * every read, so changing c_nGameMode or c_Language takes effect immediately. The helpers cover
 * sprite digit display, zone sequencing, easing, an item pickup animation and sound setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=======================================
//def.cs
//
//日本語：定義  英語：def
//=======================================

public class def : defSystem
{
	//********************************
	// 深度
	//********************************
	public static int	c_PanelDepthBG		= 0;
	public static int	c_PanelDepthWorld	= 1;
	public static int	c_PanelDepthGUI		= 2;
	public static int	c_PanelDepthDialog	= 3;
	public static int	c_DepthBG			= 100;
	public static int	c_DepthWorld		= 200;
	public static int	c_DepthGUI			= 300;
	public static int	c_DepthMessageWindow= 301;
	public static int	c_DepthDialog		= 400;

	//********************************
	// ゲームモードのスクロール処理設定
	//********************************
	public enum eScrollType
	{
		Auto = 0,		// 自動型
		Tracking,		// 追従型
	}

	//ゲームモード関連↓

	public static int	c_nGameMode			=  0;		// ゲームモード
	/// <summary>
	/// c_nGameMode holds one of these values as an int; isBurarinpic, isEndlessJourney and
	/// isRanking each test for exactly one of them.
	/// </summary>
	public enum eGameMode
	{
		EndlessJourney = 0,		// 刑期
		Burarinpic,			// バラリンピック
		Ranking			//  ランキング 
	}
	public static bool isBurarinpic
	{
		get
		{
			return	( (c_nGameMode == (int)eGameMode.Burarinpic)	? true : false );
		}
	}
	public static bool isEndlessJourney
	{
		get
		{
			return	( (c_nGameMode == (int)eGameMode.EndlessJourney)	? true : false );
		}
	}
	public static bool isRanking
	{
		get
		{
			return	( (c_nGameMode == (int)eGameMode.Ranking)	? true : false );
		}
	}

	public static int	c_nScrollType		=  (int)eScrollType.Tracking;	// スクロールタイプ
	/// <summary>
	/// There are twelve zones, matching c_nAllZoneNum. Zone_GetString turns an index into the
	/// member name, e.g. 0 gives "S" and 11 gives "K".
	/// </summary>
	public enum eZone
	{
		S = 0,          // S
		A,              // A
		B,              // B
		C,              // C
		D,              // D
		E,              // E
		F,              // F
		G,             // G
		H,             // H
		I,              // I
		J,              // J
		K,              // K
	}

	// 言語設定
	public enum eLanguage {
		Japanese,
		English,
	};
	
	public static eLanguage c_Language = eLanguage.Japanese;

	public static bool isJapanese
	{
		get
		{
				
			if(c_Language == eLanguage.Japanese)
			{
				return	true;
			}else{
				return false;
			}
		}
	}
	public static bool isEnglish
	{
		get
		{				
			if(c_Language == eLanguage.English)
			{
				return	true;
			}else{
				return false;
			}

		}

	}
	public static int	c_nAllZoneNum	=  12;		// ゾーン数

	public static int	c_nScreenBarMax	=  16;	// 画面外にいくつBarを配置しておくか

	public static int	c_nStartBarNum	=  5;	// ゾーンにいくつBarを配置するか

	public static int	c_nHomeTown						=  0;			// 出身地

	public static float	c_fOneScrollSpeed				=  -1.0f;		// 自動スクロールの速さ

	public static float	c_fScrollStart_Top				=  120.0f;
	public static float	c_fScrollStart_Bottom			=  -80.0f;
		
	public static float	c_fFactWidth						= 0.0f;
		
	public static Vector2	c_ScreenSize					= new Vector2(640,1136);

	public static Vector2	c_AspectRaito					= new Vector2(9,16);


	//スクロール、ポーズ、音などに関する項目↓（プレイ時にのみ使用可能）

	public static bool	c_bDebug				= false;
	public static bool	c_bDebugScroll			= false;
	public static bool	c_bAutoPlay				= false;
	public static bool	c_bShowAllBar			= false;
	public static bool	c_bVibration			= true;
	public static bool	c_bVolume				= true;
	public static bool	c_bAUSmartPass			= false;
	public static bool	c_bRanking				= true;

	public static bool	c_bLoadAsync_Bg		= false;		// 画像の非同期読み込み


	//読み込んだシーンファイルの判定↓

	// <メインシーン>
	public static string	c_SceneName_Title					= "scn_title";				// タイトル
	public static string	c_SceneName_Game		= "scn_game";			// メインゲーム
	public static string	c_SceneName_Temporary				= "scn_temporary";			// 仮

	public static Color	c_LoadingColor						= new Color(0.023529412f, 0.18039216f, 0.80784315f, 1.0f);

	
	/// <summary>
	/// Holds start and end values for one tween. Each Set_ method records the pattern id and fDiv
	/// and copies the start into the end. It then adds offsets (Set_Pos, Set_Rot, Set_Scale) or
	/// overwrites components (Set_Rot2, Set_Scale2).
	/// </summary>
	public class AnimData
	{
		public int		nAnimPtn;		// どのアニメーションタイプか
		public float	fValue;			// 時間
		public float	fDiv;
		public float	fFrontMargin;
		public float	fBackMargin;
		
		public Vector3	startPos;		// スタート地点
		public Vector3	endPos;			// 終了地点

		public Quaternion	startRot;		// スタート地点
		public Quaternion	endRot;			// 終了地点

		public Vector3	startScale;		// スタート地点
		public Vector3	endScale;		// 終了地点

		public void Set_Pos(int p_nAnimPtn , Vector3 p_StartPos , float p_fAdd_X , float p_fAdd_Y , float p_fAdd_Z , float p_fDiv )
		{
			nAnimPtn = p_nAnimPtn;
			startPos = p_StartPos ;
			endPos	 = startPos;
			endPos.x += p_fAdd_X;
			endPos.y += p_fAdd_Y;
			endPos.z += p_fAdd_Z;
			fDiv	 = p_fDiv;
		}
		public void Set_Rot(int p_nAnimPtn , Quaternion p_StartRot , float p_fAdd_X , float p_fAdd_Y , float p_fAdd_Z , float p_fDiv )
		{
			nAnimPtn = p_nAnimPtn;
			startRot = p_StartRot;
			endRot	 = startRot;
			// The offsets go straight into the quaternion's x, y and z components, not into Euler
			// angles, and w keeps its start value.
			endRot.x += p_fAdd_X;
			endRot.y += p_fAdd_Y;
			endRot.z += p_fAdd_Z;
			fDiv	 = p_fDiv;
		}
		public void Set_Rot2(int p_nAnimPtn , Quaternion p_StartRot , float p_fSet_X , float p_fSet_Y , float p_fSet_Z , float p_fDiv )
		{
			nAnimPtn = p_nAnimPtn;
			startRot = p_StartRot;
			endRot	 = startRot;
			endRot.x = p_fSet_X;
			endRot.y = p_fSet_Y;
			endRot.z = p_fSet_Z;
			fDiv	 = p_fDiv;
		}
		public void Set_Scale( int p_nAnimPtn , Vector3 p_StartScale , float p_fAdd_X , float p_fAdd_Y , float p_fAdd_Z , float p_fDiv )
		{
			nAnimPtn = p_nAnimPtn;
			startScale = p_StartScale ;
			endScale   = startScale;
			endScale.x += p_fAdd_X;
			endScale.y += p_fAdd_Y;
			endScale.z += p_fAdd_Z;
			fDiv	     = p_fDiv;
		}
		public void Set_Scale2( int p_nAnimPtn , Vector3 p_StartScale , float p_fSet_X , float p_fSet_Y , float p_fSet_Z , float p_fDiv )
		{
			nAnimPtn = p_nAnimPtn;
			startScale = p_StartScale ;
			endScale   = startScale;
			endScale.x = p_fSet_X;
			endScale.y = p_fSet_Y;
			endScale.z = p_fSet_Z;
			fDiv	   = p_fDiv;
		}

	};
	
	//********************************
	// UserID
	//********************************
	public static bool c_bGetUserID
	{
		get
		{
			// This reads true only when the stored string is exactly "1"; a missing key reads as
			// empty and gives false.
			string keyUserID = "GetUserID";
			string result = PlayerPrefs.GetString(keyUserID);
			return (result == "1") ? true :false;
		}
		set
		{
			string keyUserID = "GetUserID";
			/* ** セーブデータがない、または手違いで値が入ってない場合に、
			*   ** 既存データであるかどうかを判定する
			*/
			string result = PlayerPrefs.HasKey(keyUserID) ? PlayerPrefs.GetString(keyUserID) : "0";
			if( string.IsNullOrEmpty(result) ) {
				result = "0";
				PlayerPrefs.SetString(keyUserID, result);
				PlayerPrefs.Save();
			}
			if( result == "0" ) {
				if( value ) {
					PlayerPrefs.SetString(keyUserID, "1");
				}
			}
		}
	}
	public static string c_UserID
	{
		get
		{
			string userID = PlayerPrefs.GetString("UserID");
			return userID;
		}
		set
		{
			// The ID is written only while the flag is false, and writing it sets the flag, so the
			// first ID assigned is kept and later assignments are ignored.
			if( !def.c_bGetUserID ) {
				PlayerPrefs.SetString("UserID", value);
				def.c_bGetUserID = true;
			}
		}
	}
	//********************************
	// スクロールタイプの確認
	//********************************
	public static bool ScrollType_Check(eScrollType p_ScrollType)
	{
		// Ranking mode passes every check. Otherwise the game mode's int is compared with the
		// scroll type's int, so EndlessJourney matches Auto and Burarinpic matches Tracking.
		if(def.isRanking == true)
		{
			return true;
		}		
		if(def.c_nGameMode == (int)p_ScrollType)
		{
			return true;
		}
		return false;
	}
	//********************************
	// 言語の取得
	//********************************
	public static string Language_GetString()
	{
		return	c_Language.ToString();
	}
	
	//********************************
	// 現在地（m）の取得
	//********************************
	public static int ValueToMile(int p_nValue)
	{
		// Negative input gives 0; otherwise the value is scaled by 10, e.g. 7 gives 70.
		if( p_nValue < 0 )
		{
			return	0;
		}
		return	p_nValue * 10;
	}


	//********************************
	// ゲームモードの取得
	//********************************
	public static string GameMode_GetString()
	{
		return	GameMode_GetString((eGameMode)c_nGameMode);
	}
	public static string GameMode_GetString( eGameMode p_GameMode )
	{
		// In ranking mode the argument is ignored and "EndlessJourney" is returned, so clear keys
		// built from this name share the endless mode's key.
		if( isRanking )
		{
			return	eGameMode.EndlessJourney.ToString();
		}
		return	p_GameMode.ToString();
	}

	//********************************
	// ゾーン名の取得
	//********************************
	public static string Zone_GetString( int p_nZoneNum )
	{
		return	((eZone)p_nZoneNum).ToString();
	}

	//********************************
	// プレイゾーン配列
	//********************************
	public static List<int> PlayTurnToZone_Get( int p_nStartZone )
	{
		List<int> work = new List<int>();

		// Lists every zone once, starting at p_nStartZone and wrapping around: a start of 10 gives
		// 10, 11, 0, 1, ... 9, twelve entries in all.
		for( int i = p_nStartZone ; i < c_nAllZoneNum + p_nStartZone ; i++ )
		{
			int nAddZone = i % c_nAllZoneNum;
			work.Add(nAddZone);
		}
		return	work;
	}

	//********************************
	// 数字切り替え表示
	//********************************
	public static void DrawNumber(GameObject p_Obj,
	                              int p_nRankMax,
	                              int p_nScore,
	                              string p_TextureName,
	                              bool p_bAdjust,
	                              bool p_bNone = false)
	{
		if( p_Obj == null || p_nScore < 0 )
		{
			return;
		}
		
		// フォーマット作成
		string buffer = "{0:D" + p_nRankMax + "}";
		// TextureNameは必ず数字の前までのテクスチャを指定すること
		// 例  時間のテクスチャは Timeの後がすぐに数字に続くようにしておくこと
		string format = string.Format(buffer,p_nScore);// スコアを付け足す

		// スコアの桁数
		int	ScoreLength = p_nScore.ToString().Length;
		
		// p_Obj needs at least p_nRankMax children with a UISprite, one per digit. Each sprite
		// name is p_TextureName plus "0" and the digit, so the 37 example yields the suffixes 00,
		// 00, 03 and 07.
		for(int i = 0; i < p_nRankMax; i++)
		{
			UISprite spr = p_Obj.transform.GetChild(i).GetComponent<UISprite>();
			if(!p_bNone)
			{
				buffer	= "0" + format.Substring(i, 1);
						
				// フォーマットが 000000 の004部分が6桁の場合に4となるので2つめの004が反映される
				// それを回避するために桁数と文字列を比較して、同じでないなら非表示にする
			
				if ((i < p_nRankMax - ScoreLength) && p_bAdjust != false)
				{
					spr.gameObject.SetActive(false);
				}else{
					spr.gameObject.SetActive(true);
				}
				
			}
			else
			{
				// p_bNone gives every digit the suffix "11" and leaves each child's active state
				// as it was.
				buffer	= "11";				
			}

			// スプライトを変更        
			string each = string.Format("{0}",p_TextureName+ buffer);
			spr.spriteName	= each;
		}
	}

	//********************************
	// サウンド設定保存・読み込み
	//********************************
	public static void Volume_Save()
	{
		// The value is stored as the string "1" or "0" and saved at once; Volume_Load reads the
		// same key.
		if(c_bVolume)
		{
			PlayerPrefs.SetString( "Volume", "1" );
		}else
		{
			PlayerPrefs.SetString( "Volume", "0" );
		}
		PlayerPrefs.Save();
	}
	
	public static void Volume_Load()
	{
		string result = PlayerPrefs.GetString("Volume");
		// Any other value, including the empty string of a missing key, leaves c_bVolume as it is,
		// which is true by default.
		if( result == "1" ) {
			c_bVolume = true;
		} else if( result == "0" ) {
			c_bVolume = false;
		}
	}

	// 次回のシーン読み込みまで使えないかも
	public static IEnumerator Scene_Init()
	{
		// Creates the sound objects, applies the saved volume to the global AudioListener, then
		// yields each frame until SoundHelper reports ready. Callers must run it as a coroutine.
		SoundManager.Create();
		SoundHelper.Create();
		
		Volume_Load();

		if(c_bVolume)
		{
			AudioListener.volume = 1.0f;
		}else
		{
			AudioListener.volume = 0.0f;
		}
		
		while( !SoundHelper.instance.isReady )
		{
			yield return 0;
		}
	}
	
	public static void Vibration_Save()
	{
		if(c_bVibration)
		{
			PlayerPrefs.SetString( "Vibration", "1" );
		}else
		{
			PlayerPrefs.SetString( "Vibration", "0" );
		}
		PlayerPrefs.Save();
	}
	public static void Vibration_Load()
	{
		string result = PlayerPrefs.GetString("Vibration");
		// Same rule as Volume_Load: only "1" or "0" changes the flag.
		if( result == "1" ) {
			c_bVibration = true;
		} else if( result == "0" ) {
			c_bVibration = false;
		}
	}

	//	********************************
	//	イージング
	//	********************************
	public static float Linear( float start, float end, float p_fValue )
	{
	    return Mathf.Lerp( start, end, p_fValue );
	}

	public static float EaseInOutSine( float p_fStart, float p_fEnd, float p_fValue )
	{
	    return p_fEnd * 0.5f * ( Mathf.Cos( Mathf.PI * p_fValue ) - 1.0f ) + p_fStart;
	}

	//********************************
	// アイテムの取得アニメーション
	//********************************
	public static IEnumerator Absorption_Animation( GameObject p_Obj , GameObject p_Target )
	{
		// Without a target, the object is destroyed at once and no animation runs.
		if( p_Target == null )
		{
			// エラー
			Destroy( p_Obj );
			yield break;
		}

		float a_fValue = 1.0f;

		// 1.大きくする
		bool a_bReverseOn = p_Obj.transform.GetComponent<Reverse>().m_bReverseOn;
		// p_Obj needs a Reverse component. When it is mirrored, the x scale stays negative through
		// the pulse, so the object stays flipped.
		if(a_bReverseOn)
		{//左右反転
			a_fValue = -1.0f;
		}
		// The object pulses up to 1.5 times its size and back to 1, over 0.15 seconds each, then
		// shrinks to zero over 0.3 seconds while the move loop below runs.
		iTween.ScaleTo(p_Obj, iTween.Hash("x",1.5f*a_fValue,"y",1.5f,"time",0.15f , "easetype",iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(0.15f);

		// 2.戻す
		iTween.ScaleTo(p_Obj, iTween.Hash("x",1.0f*a_fValue,"y",1.0f,"time",0.15f , "easetype",iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(0.15f);

		// 3.中心に集まって消える
		iTween.ScaleTo(p_Obj, iTween.Hash("x",0.0f,"y",0.0f,"time",0.3f , "easetype",iTween.EaseType.easeInOutSine));

		float	a_fTime = 0;
		bool	a_bFlag = false;
		while( a_fTime < 0.5f )
		{
			a_fTime += Time.deltaTime;

			// Each frame interpolates from the current position with a factor of twice the elapsed
			// time. The loop ends only after 0.5 seconds, so the last factor is at least 1 and the
			// object lands on the target. Assigning a Vector2 sets local z to 0.
			float	a_fDiv = 2.0f * a_fTime;

			Vector2	a_Pos;
			a_Pos.x = Linear( p_Obj.transform.localPosition.x,
			                 p_Target.transform.localPosition.x , a_fDiv );
			a_Pos.y = Linear( p_Obj.transform.localPosition.y,
			                 p_Target.transform.localPosition.y , a_fDiv );
			p_Obj.transform.localPosition = a_Pos;

			// 効果音
			if( a_fTime >= 0.1f && a_bFlag == false)
			{
				// The sound plays once, 0.1 seconds into the move, and only in EndlessJourney or
				// Burarinpic; ranking mode plays none.
				a_bFlag = true;
				if(def.isEndlessJourney)
				{
					SoundHelper.instance.SePlay(SoundHelper.eNo.se_itemget2);
				}
				if(def.isBurarinpic)
				{
					SoundHelper.instance.SePlay(SoundHelper.eNo.se_drink);
				}
			}
			
			yield return 0;
		}

		Destroy(p_Obj);
		yield return 0;
	}

	public static void ClearSave()
	{
		string KEY = "Clear_" + GameMode_GetString();

		// An already cleared mode returns without writing, so storage is touched only on the first
		// clear.
		if( ClearCheck((eGameMode)c_nGameMode) )
		{
			return;
		}

		PlayerPrefs.SetString(KEY,"1");
		PlayerPrefs.Save();
	}

	public static bool ClearCheck( eGameMode p_GameMode )
	{
		string KEY = "Clear_" + GameMode_GetString(p_GameMode);
		string result = PlayerPrefs.GetString(KEY);
		// This is true only when the stored value is "1"; a mode never cleared reads as empty and
		// gives false.
		return	(result == "1") ? true : false;
	}
};
