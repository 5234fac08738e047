/*
 * Keeps per-mode play statistics in PlayerPrefs and shows them in a two-page record window. Most
 * statistics have a static field, a key string taken from m_KeyArray_EJ, m_KeyArray_BP or
 * m_KeyArray_Ranking through Key_Get, a *_Load method that copies the stored value into the field,
 * and an *_Update or *_Check method that folds in one play's result for whichever of
 * def.isEndlessJourney or def.isBurarinpic is set. Time records are spread over several integer
 * keys by Time_Load and Time_Save. Record_Update reloads every field in a fixed order, and Start
 * draws what the static fields hold at that moment, refreshing only the ranking and distance
 * values itself. The page button toggles between the EJ and BP scroll views.
 */
using UnityEngine;

public class RecordData : MonoBehaviour
{		
		/// <summary>
		/// Best, total, average and fastest-clear times, one pair per mode. Time_Load fills these
		/// objects in place, while PlayTimeData_Update, Average_PlayTime_Check and
		/// AroundTheWorld_Fastest_Check replace them with new MeasureTime objects, so a reference
		/// held elsewhere can go stale.
		/// </summary>
		public static MeasureTime s_LongPlayTime_Best_EJ = new MeasureTime ();
		public static MeasureTime s_LongPlayTime_Best_BP = new MeasureTime ();

		public static MeasureTime s_PlayTime_Total_EJ = new MeasureTime ();
		public static MeasureTime s_PlayTime_Total_BP = new MeasureTime ();
		
		public static MeasureTime s_PlayTime_Average_EJ = new MeasureTime ();
		public static MeasureTime s_PlayTime_Average_BP = new MeasureTime ();
		
		public static MeasureTime s_Best_ClearTime_EJ = new MeasureTime();
		public static MeasureTime s_Best_ClearTime_BP = new MeasureTime();
		
		public static string s_Hyphen = "num_t11";
		
		/// <summary>
		/// PlayerPrefs key names. Key_Get uses the integer value of an eSaveList_EJ member as the
		/// index into this array, so position alone links a string to a member. Reordering or
		/// inserting entries changes which saved value each later member reads. Time records add
		/// suffixes such as "_Minute" and "_Hour" to these names.
		/// </summary>
		public static string[] m_KeyArray_EJ = {
			"PlayCount_EJ",
			"LongPlayTime_EJ",
			"LongDistance_EJ",
			"ZeroSkip_Total_EJ",
			"OneSkip_Total_EJ",
			"TwoSkip_Total_EJ",
			"ItemGet_Total_EJ",
			"ItemMissGet_Total_EJ",
			"ZeroSkip_Average_EJ",
			"OneSkip_Average_EJ",
			"TwoSkip_Average_EJ",
			"Distance_Total_EJ",
			"PlayTime_Total_EJ",
			"Distance_Average_EJ",
			"PlayTime_Average_EJ",
			"CatchBar_Total_EJ",
			"HitMan_Total_EJ",
			"OffScreen_Total_EJ",
			"MissCatchBar_Total_EJ",
			"ArrivalZone_EJ",
			"AroundTheWorld_Fastest_EJ",
			"RoundTheWorld_EJ",
		};

		/// <summary>
		/// Key names read by Key_Get(eSaveList_BP), again by array position. A new key must go at
		/// the same index as its enum member, or it will be read under another member's name.
		/// </summary>
		public static string[] m_KeyArray_BP =
		{
			"LongPlayTime_BP",					// 最長プレイ時間
			"Best_Ranking_BP",					
			"Best_Distance_BP",
			"PlayCount_BP",	
			"Best_Defeats_BP",	
	
			"Total_ZeroSkip_BP",
			"Total_OneSkip_BP",
			"Total_TwoSkip_BP",
			"Total_Defeats_BP",
			"Total_Distance_BP",
			"Total_GrabbedBars_BP",
			"Total_PlayTime_BP",
			
			
			"Average_Distance_BP",		
			"Average_PlayTime_BP",				
			"Average_1BarMoving_BP",
			"Average_2BarMoving_BP",
			"Average_3BarMoving_BP",
			"Miss_GrippingPower_BP",
			"Miss_Gap_BP",
			"RoundTheWorld_BP",
			"AroundTheWorld_Fastest_BP",		// 世界一周最速記録
			"Total_TopRank_BP",
			"ArrivalZone_BP",
		};

		/// <summary>
		/// The only entry, at index 0, is reached through eSaveList_Ranking.Best_Distance and holds
		/// the best distance kept outside the two modes.
		/// </summary>
		public static string[] m_KeyArray_Ranking =
		{
				"Best_Ranking_Ranking",		//ランキング用最高到達距離
		};

		/// <summary>
		/// 遊女割 
		/// </summary>
		public enum eSaveList_EJ 
		{
				/// <summary>
				/// PlayCount is fixed at 0 and each later member counts up by one in declaration
				/// order; that number is the index Key_Get uses, so this enum and m_KeyArray_EJ
				/// must keep the same order.
				/// </summary>
				PlayCount =		0,	//プレイ回数 :  回
				LongPlayTime,		//最長プレイ時間 :  時間:分:秒:ミリ秒
				LongDistance,		//最長飛距離 : マイル
				ZeroSkip_Total,		//累計０段飛ばし :  個
				OneSkip_Total,		//累計１段飛ばし :  個
				TwoSkip_Total,		//累計２段飛ばし :  個
				ItemGet_Total,		//累計アイテムGet回数 :  個
				ItemMissGet_Total,	//累計アイテムしくり回数 :  個
				ZeroSkip_Average,	//０段飛ばしの割合 : ％
				OneSkip_Average,	//１段飛ばしの割合 : ％
				TwoSkip_Average,	//２段飛ばしの割合 : ％
				Distance_Total,		//累計移動距離 : マイル
				PlayTime_Total,		//累計プレイ時間 : 時間：分：秒単位
				Distance_Average,	//平均移動距離 : マイル
				PlayTime_Average,	//平均プレイ時間 : 時間：分：秒単位
				CatchBar_Total,		//累計バーキャッチ数 : 個
				HitMan_Total,		//累計横壁ヒット数 : 回
				OffScreen_Total,	//累計画面外回数 : 回
				MissCatchBar_Total,	//累計バーキャッチミス数 : 回
				ArrivalZone,		//到達階層
				AroundTheWorld_Fastest,// 世界一週最速記録
				RoundTheWorld,		//世界一周回数 : 周
		}
		
		/// <summary>
		/// Members count up from 0 and index m_KeyArray_BP through Key_Get. Both have 23 entries,
		/// so every member resolves to some key string.
		/// </summary>
		public enum eSaveList_BP 
		{
				LongPlayTime,		// 最長プレイ時間 : 時間、分、秒、ミリ秒 
				Best_Ranking,		// 自己最高順位 : 位	
				Best_Distance,		// 最長移動距離 : マイル
				PlayCount,			// プレイ回数 : 回
				Best_Defeats,		// 一回の討伐成功数 :回
				Total_Defeats,		// 累計討伐成功数 : 回
		
				Total_ZeroSkip,		// 累計 間を飛ばし数: 回
				Total_OneSkip,		// 累計 間を１つ飛ばしたバーキャール数	: 回
				Total_TwoSkip,		// 累計 間を２つ飛ばしたバーキャッチ数	: 回
				
				Total_Distance,		// 累計移動距离 : マイル
				Total_GrabbedBars,	// 累計バーキャッチ数? : 回	
				Total_PlayTime,		// 累計プレイ時間 : 時間、分、秒
				Average_Distance,	// 平均移動距离
				Average_PlayTime,	// 平均プレイ時間
				
				Average_1BarMoving,	// 0 間移動平均
				Average_2BarMoving,	// 1 間移動平均
				Average_3BarMoving,	// 2 間移動平均
				
				Miss_GrippingPower,	// 失敗時の掴む力自動調整回数 回 
				Miss_Gap,			// 失敗時の誤差調整回数	
				RoundTheWorld,		// 世界一周回数 : 周
				AroundTheWorld_Fastest, // 世界一周最速記録
				Total_TopRank,		// 累計トップランク取得回数

				ArrivalZone,		//到達階層
		}
		
		// 遊女割やバーとは関係ないパラメータ保存。
		public enum eSaveList_Ranking
		{
				Best_Distance,		// 最長移動距離 : マイル
		}
		
		/// <summary>
		/// Page is 0. onButtonDidPush casts the sender's GeneralData.intValue to this type, so a
		/// button must carry 0 to turn the page.
		/// </summary>
		public enum eButton
		{
				Page,
		}
		/*------------------------
		Define
  ------------------------*/

		// 最長飛距離の初期値
		public const int	c_DefaultDistance = 	100;
		/*------------------------
		Global Variable
  ------------------------*/
		// プレイ回数
		public static int s_nPlayCount_EJ = 0;
		public static int s_nPlayCount_BP = 0;

		// 最長記録
		public static int  s_nLongDistance_Best_EJ = 0;
		public static int  s_nLongDistance_Best_BP = 0;
		public static int  s_nLongDistance_Best_Ranking = 0;
		
		// ０段
		public static int s_nZeroSkip_Total_EJ = 0;
		// １段
		public static int s_nOneSkip_Total_EJ = 0;
		// ２段
		public static int s_nTwoSkip_Total_EJ = 0;
	
		// ０段
		public static int s_nZeroSkip_Total_BP = 0;
		// １段
		public static int s_nOneSkip_Total_BP = 0;
		// ２段
		public static int s_nTwoSkip_Total_BP = 0;
		
		// ベスト討伐数
		public static int s_nBest_Defeats = 0;
		
		// アイテム合計取得数
		public static int s_nItemGet_Total_EJ = 0;
		public static int s_nItemGet_Total_BP = 0;
		// アイテム合計失敗数
		public static int s_nItemMissGet_Total_EJ = 0;
		public static int s_nItemMissGet_Total_BP = 0;
		public static int s_nTreadOnMan_Count;
		public static int s_nPushScroll_Count;
		// 合計横壁ヒット数
		public static int s_nHitMan_Total = 0;
		// 合計画面外回数
		public static int s_nOffScreen_Total = 0;
		
		// 合計グリッピング失敗数
		public static int s_nMiss_GrippingPower = 0;
		// 合計タイミング失敗数
		public static int s_nMissCatchBar_Total_EJ = 0;
		public static int s_nMissCatchBar_Total_BP = 0;
		
		/// <summary>
		/// Whole-number percentages of caught bars by skip count, set by SkipAverage_Cal and read
		/// back by SkipAverage_Load. Rounding can leave the three values one above or below 100 in
		/// total, and SkipAverage_Cal then nudges the largest one by a single point.
		/// </summary>
		public static int s_nZeroSkip_Average_EJ = 0;
		public static int s_nOneSkip_Average_EJ = 0;
		public static int s_nTwoSkip_Average_EJ = 0;
		
		public static int s_nZeroSkip_Average_BP = 0;
		public static int s_nOneSkip_Average_BP = 0;
		public static int s_nTwoSkip_Average_BP = 0;
		
		// 合計移動距離
		public static int s_nDistance_Total_EJ = 0;
		public static int s_nDistance_Total_BP = 0;
		// 合計バーキャッチ数
		public static int s_nCatchBar_Total_EJ = 0;
		public static int s_nCatchBar_Total_BP = 0;
		// 平均到達距離
		public static int s_nDistance_Average_EJ = 0;
		public static int s_nDistance_Average_BP = 0;
		
		// 世界一周数
		public static int s_nRoundTheWorld_EJ = 0;
		public static int s_nRoundTheWorld_BP = 0;

		/// <summary>
		/// Highest zone reached in each mode. ArrivalZone_Update only replaces the stored value
		/// with a larger one.
		/// </summary>
		public static int s_nArrivalZone_EJ;
		public static int s_nArrivalZone_BP;

		// 自分自身の順位
		public static int s_nBest_Ranking = 0;
		// 累計討伐数
		public static int s_nTotal_Defeats = 0;
		
		
		// 検査モードを除外するコードを入れられなかったので、ここにレジストする。
		[HideInInspector]
		public bool m_bTouch = true;
		
		
		
		/*------------------------
		プレイヤー毎に用意
		------------------------*/
		public GameObject btn_page;
	
	
		/// <summary>
		/// Digit containers passed to def.DrawNumber in Start. Start dereferences these and the
		/// labels below without checks, so the prefab must assign every one of them.
		/// </summary>
		public GameObject longdistance_best_num_EJ;
		public GameObject longdistance_best_num_BP;
		public GameObject distance_average_num_EJ;
		public GameObject distance_average_num_BP;
		public GameObject distance_total_num_EJ;
		public GameObject distance_total_num_BP;
		public GameObject best_ranking_num;

		public GameObject longplaytime_best_MilliSecond_EJ;
		public GameObject longplaytime_best_Second_EJ;
		public GameObject longplaytime_best_Minute_EJ;
		public GameObject longplaytime_best_MilliSecond_BP;
		public GameObject longplaytime_best_Second_BP;
		public GameObject longplaytime_best_Minute_BP;
	
		public GameObject playtime_total_Second_EJ;
		public GameObject playtime_total_Minute_EJ;
		public GameObject playtime_total_Hour_EJ;
		public GameObject playtime_total_Second_BP;
		public GameObject playtime_total_Minute_BP;
		public GameObject playtime_total_Hour_BP;
	
		public GameObject playtime_average_MilliSecond_EJ;
		public GameObject playtime_average_Second_EJ;
		public GameObject playtime_average_Minute_EJ;
		public GameObject playtime_average_MilliSecond_BP;
		public GameObject playtime_average_Second_BP;
		public GameObject playtime_average_Minute_BP;

		public GameObject aroundtheworld_fastest_MilliSecond_EJ;
		public GameObject aroundtheworld_fastest_Second_EJ;
		public GameObject aroundtheworld_fastest_Minute_EJ;
		public GameObject aroundtheworld_fastest_MilliSecond_BP;
		public GameObject aroundtheworld_fastest_Second_BP;
		public GameObject aroundtheworld_fastest_Minute_BP;
		
		/// <summary>
		/// Start, when a mode flag is set, and PageDidPush each make one of these two views active
		/// and the other inactive.
		/// </summary>
		public GameObject scrollView_EJ;
		public GameObject scrollView_BP;
		//--------------------
		public UISprite sgn_icon;
		public UISprite window_sprite;
	
		public UILabel total_defeats_label;
		public UILabel best_defeats_label;
	
		public UILabel playcount_label_EJ;
		public UILabel playcount_label_BP;
		
		public UILabel itemget_total_label;
		public UILabel itemmissget_total_label;
		
		public UILabel zeroskip_average_label_EJ;
		public UILabel oneskip_average_label_EJ;
		public UILabel twoskip_average_label_EJ;
		public UILabel zeroskip_average_label_BP;
		public UILabel oneskip_average_label_BP;
		public UILabel twoskip_average_label_BP;
	
		public UILabel catchbar_total_label_EJ;
		public UILabel catchbar_total_label_BP;
		public UILabel hitman_total_label;	
		public UILabel offscreen_total_label;	
		
		public UILabel missgrippingbar_total_label;
		public UILabel misscatchbar_total_label_EJ;
		public UILabel misscatchbar_total_label_BP;
		
		public UILabel roundtheworld_label_EJ;
		public UILabel roundtheworld_label_BP;
		
		/// <summary>
		/// false means the EJ page is shown and true the BP page. PageDidPush flips it, and Update
		/// re-applies the matching button sprite from it every frame.
		/// </summary>
		public bool m_bPage = false;
			
#region CreateWindow
	/// <summary>
	/// Returns the key at the enum's integer position. A value outside the array, for example a
	/// cast from an unknown integer, throws IndexOutOfRangeException.
	/// </summary>
	public static string Key_Get( eSaveList_EJ p_SaveList_EJ )
	{
			return m_KeyArray_EJ[ (int)p_SaveList_EJ ];
	}		
	public static string Key_Get( eSaveList_BP p_SaveList_BP )
	{
			return m_KeyArray_BP[ (int)p_SaveList_BP ];
	}	
	public static string Key_Get( eSaveList_Ranking p_SaveList_Ranking )
	{
			return m_KeyArray_Ranking[ (int)p_SaveList_Ranking ];
	}		
	// レコードウィンドウ生成
	public static RecordData Create( GameObject p_Parent )
	{
			// Instantiates the record window prefab from defSystem.c_PrefabPath at the origin and
			// returns its RecordData component. If the prefab has no such component, GetComponent
			// returns null.
			GameObject _obj = ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "wnd_record", ResourceManager.eGroup.EXTERNAL, Vector3.zero );
			RecordData 		_RecordData = _obj.GetComponent<RecordData>();
			return _RecordData;
	}
#endregion
		
		/********************
		*	レコードデータの更新
		********************/
		public static void Record_Update()
		{
			// Each of the eight time records is replaced with MeasureTime.Instance() only when
			// null, so the Time_Load calls below always have an object to fill.
			if( s_PlayTime_Total_EJ == null )
			{
					s_PlayTime_Total_EJ = MeasureTime.Instance();
			}
			
			if( s_PlayTime_Total_BP == null )
			{
					s_PlayTime_Total_BP = MeasureTime.Instance();
			}
		
			if( s_PlayTime_Average_EJ == null )
			{
					s_PlayTime_Average_EJ = MeasureTime.Instance();
			}
			
			if( s_PlayTime_Average_BP == null )
			{
					s_PlayTime_Average_BP = MeasureTime.Instance();
			}
		
			if( s_Best_ClearTime_EJ == null )
			{
					s_Best_ClearTime_EJ = MeasureTime.Instance();
			}
		
			if( s_Best_ClearTime_BP == null )
			{
					s_Best_ClearTime_BP = MeasureTime.Instance();
			}
		
			if( s_LongPlayTime_Best_EJ == null )
			{
					s_LongPlayTime_Best_EJ = MeasureTime.Instance();
			}
			
			if( s_LongPlayTime_Best_BP == null )
			{
					s_LongPlayTime_Best_BP = MeasureTime.Instance();
			}
			
			// Order matters here. Play counts and total distance must be loaded before
			// Average_Distance_Check divides one by the other, and play counts before
			// PlayTimeData_Update reaches Average_PlayTime_Check, which divides total time by
			// them.
			PlayCount_Load();
			// A new MeasureTime stands for "this play" in the two time checks below. They
			// therefore reload the stored best, total and fastest times, and fold in whatever this
			// object holds.
			MeasureTime	_PlayTime = MeasureTime.Instance();
			TotalDistance_Load();
			LongDistance_Load();
			// This recomputes the distance averages from the totals and counts loaded just above,
			// instead of reading the stored averages, and it writes the new averages back to
			// PlayerPrefs.
			Average_Distance_Check();
			// Loads and saves the best play time, adds this object's seconds to the current mode's
			// total, and recomputes both modes' averages before flushing PlayerPrefs.
			PlayTimeData_Update( _PlayTime );
			AroundTheWorld_Fastest_Check( _PlayTime );

			TotalDefeats_Load();
			BestDefeats_Load();
			Total_HitMan_Load();			
			Miss_GrippingBar_Load();
			OffScreen_Total_Load();
			ArrivalZone_Load();
			
			// Skip totals are not loaded here. SkipData_Update loads them on demand through
			// TotalSkip_Load before it adds to them.
			SkipAverage_Load();
			ItemGet_Total_Load();
			ItemMissGet_Total_Load();
			MissCatchBar_Total_Load();
			Total_GrabbedBar_Load();
			
			RoundTheWorld_Load();
		
			// Any stored rank of 0 is replaced with c_DefaultDistance and saved, so a first-time
			// player reads rank 100 rather than 0.
			BestRanking_Load();
		}
		
		
		/// <summary>
		/// Returns true when the record adds up to zero seconds. Start passes this flag as the last
		/// DrawNumber argument, so empty times are drawn differently from real ones.
		/// </summary>
		public static bool Time_NoneCheck( MeasureTime p_Time )
		{
			// 最長プレイ時間0秒の場合の表示対応
			if( p_Time.TotalTimeToSecond() == 0 )
			{
				return true;
			}
			return false;
		}

		/********************
		*	Start
		********************/
		void Start()
		{
			// オーソド
			if( def.isEndlessJourney == true )
			{
					// Opens on the EJ page with the matching button, icon and window sprites. If
					// neither mode flag is set, neither branch runs and the view states and
					// sprites stay as the prefab left them.
					scrollView_EJ.SetActive(true);
					scrollView_BP.SetActive(false);
					m_bPage = false;
					btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_r";
					sgn_icon.spriteName = "endressicon";
					window_sprite.spriteName = "window_orig";
			}
			// バラ鬱ぴく
			else if( def.isBurarinpic == true )
			{
					// Opens on the BP page. m_bPage is set to true so that the first PageDidPush
					// flips back to EJ.
					scrollView_BP.SetActive(true);
					scrollView_EJ.SetActive(false);
					m_bPage = true;
					btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_l";
					sgn_icon.spriteName = "braicon";
					window_sprite.spriteName = "window_orig_e";
			}
		
			///////////////////
			//	ランキング最高到達距離
			BestRanking_Load();
			// Three digits with the "num_r" sprite set. BestRanking_Load on the line above makes
			// sure the rank shown is at least the stored value, or 100 when nothing is stored.
			def.DrawNumber( best_ranking_num,		3, s_nBest_Ranking, 					"num_r", 	true, false );
		
			///////////////////
			//	最長飛距離
			DistanceData_Update( 0 );
			// The DistanceData_Update(0) call just above does not lower a best distance, because
			// once LongDistance_Load has run the bests are at least c_DefaultDistance and 0 is
			// below that. Its real effect is to recompute the distance averages and save them
			// before they are drawn here.
			def.DrawNumber( longdistance_best_num_EJ,		5, s_nLongDistance_Best_EJ, 			"num_m", 	true, false );
			def.DrawNumber( longdistance_best_num_BP,		5, s_nLongDistance_Best_BP, 			"num_m", 	true, false );
			def.DrawNumber( distance_total_num_EJ,		8, s_nDistance_Total_EJ, 			"num_m", 	true, false );
			def.DrawNumber( distance_total_num_BP,		8, s_nDistance_Total_BP, 			"num_m", 	true, false );
			def.DrawNumber( distance_average_num_EJ,	5, s_nDistance_Average_EJ, 			"num_m", 	true, false );
			def.DrawNumber( distance_average_num_BP,	5, s_nDistance_Average_BP, 			"num_m", 	true, false );
		
			///////////////////
			//	最長プレイ時間
			bool _NeverPlayed = false;
			// Each time record gets its own flag, so one mode's empty record does not change how
			// the other mode's record is drawn.
			_NeverPlayed = Time_NoneCheck( s_LongPlayTime_Best_EJ );
			def.DrawNumber( longplaytime_best_MilliSecond_EJ, 	2, s_LongPlayTime_Best_EJ.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( longplaytime_best_Second_EJ, 	2, s_LongPlayTime_Best_EJ.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( longplaytime_best_Minute_EJ,	2, s_LongPlayTime_Best_EJ.nMinute, 		"num_t", false, _NeverPlayed );
		
			_NeverPlayed = Time_NoneCheck( s_LongPlayTime_Best_BP );
			def.DrawNumber( longplaytime_best_MilliSecond_BP, 	2, s_LongPlayTime_Best_BP.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( longplaytime_best_Second_BP, 	2, s_LongPlayTime_Best_BP.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( longplaytime_best_Minute_BP,	2, s_LongPlayTime_Best_BP.nMinute, 		"num_t", false, _NeverPlayed );

			///////////////////
			//	合計プレイ時間
			_NeverPlayed = Time_NoneCheck( s_PlayTime_Total_EJ );
			def.DrawNumber( playtime_total_Second_EJ,	2, s_PlayTime_Total_EJ.nSecond, 			"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_total_Minute_EJ,	2, s_PlayTime_Total_EJ.nMinute, 			"num_t", false, _NeverPlayed );
			// Total play time is drawn as hours, minutes and seconds, with three digits for hours.
			// The other times are drawn as minutes, seconds and milliseconds.
			def.DrawNumber( playtime_total_Hour_EJ,	3, s_PlayTime_Total_EJ.nHour, 			"num_t", false, _NeverPlayed );
			
			_NeverPlayed = Time_NoneCheck( s_PlayTime_Total_BP );
			def.DrawNumber( playtime_total_Second_BP,	2, s_PlayTime_Total_BP.nSecond, 			"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_total_Minute_BP,	2, s_PlayTime_Total_BP.nMinute, 			"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_total_Hour_BP,	3, s_PlayTime_Total_BP.nHour, 			"num_t", false, _NeverPlayed );
			
			///////////////////
			//	平均プレイ時間
			_NeverPlayed = Time_NoneCheck( s_PlayTime_Average_EJ );
			def.DrawNumber( playtime_average_MilliSecond_EJ,	2, s_PlayTime_Average_EJ.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_average_Second_EJ,	2, s_PlayTime_Average_EJ.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_average_Minute_EJ,	2, s_PlayTime_Average_EJ.nMinute, 		"num_t", false, _NeverPlayed );
			
			_NeverPlayed = Time_NoneCheck( s_PlayTime_Average_BP );
			def.DrawNumber( playtime_average_MilliSecond_BP,	2, s_PlayTime_Average_BP.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_average_Second_BP,	2, s_PlayTime_Average_BP.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( playtime_average_Minute_BP,	2, s_PlayTime_Average_BP.nMinute, 		"num_t", false, _NeverPlayed );
			
			///////////////////
			//	世界一周最速
			_NeverPlayed = Time_NoneCheck( s_Best_ClearTime_EJ );
			def.DrawNumber( aroundtheworld_fastest_MilliSecond_EJ,	2, s_Best_ClearTime_EJ.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( aroundtheworld_fastest_Second_EJ,	2, s_Best_ClearTime_EJ.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( aroundtheworld_fastest_Minute_EJ,	2, s_Best_ClearTime_EJ.nMinute, 		"num_t", false, _NeverPlayed );
			
			_NeverPlayed = Time_NoneCheck( s_Best_ClearTime_BP );
			def.DrawNumber( aroundtheworld_fastest_MilliSecond_BP,	2, s_Best_ClearTime_BP.nMilliSecond, 	"num_t", false, _NeverPlayed );
			def.DrawNumber( aroundtheworld_fastest_Second_BP,	2, s_Best_ClearTime_BP.nSecond, 		"num_t", false, _NeverPlayed );
			def.DrawNumber( aroundtheworld_fastest_Minute_BP,	2, s_Best_ClearTime_BP.nMinute, 		"num_t", false, _NeverPlayed );
			
			///////////////////
			//	ラベル
			//	プレイ回数
			playcount_label_EJ.text = s_nPlayCount_EJ.ToString();
			// The item, side-wall-hit and off-screen labels below have no BP versions; they always
			// show the EJ-keyed counts.
			playcount_label_BP.text = s_nPlayCount_BP.ToString();
			//	ベスト討伐数
			total_defeats_label.text = s_nTotal_Defeats.ToString();
			best_defeats_label.text = s_nBest_Defeats.ToString();
			//	０段飛ばしの割合
			zeroskip_average_label_EJ.text = s_nZeroSkip_Average_EJ.ToString();
			//	１段飛ばしの割合
			oneskip_average_label_EJ.text = s_nOneSkip_Average_EJ.ToString();
			//	２段飛ばしの割合
			twoskip_average_label_EJ.text = s_nTwoSkip_Average_EJ.ToString();
			//0段飛ばしの割合
			zeroskip_average_label_BP.text = s_nZeroSkip_Average_BP.ToString();
			//１段飛ばしの割合
			oneskip_average_label_BP.text = s_nOneSkip_Average_BP.ToString();
			//２段飛ばしの割合
			twoskip_average_label_BP.text = s_nTwoSkip_Average_BP.ToString();
		
			//	アイテム合計取得数
			itemget_total_label.text = s_nItemGet_Total_EJ.ToString();
			//	アイテム合計失敗数
			itemmissget_total_label.text = s_nItemMissGet_Total_EJ.ToString();
			//	合計横壁ヒット数
			hitman_total_label.text = s_nHitMan_Total.ToString();
			//	合計画面外回数
			offscreen_total_label.text = s_nOffScreen_Total.ToString();
		
			//	しくり回数EJ
			misscatchbar_total_label_EJ.text = s_nMissCatchBar_Total_EJ.ToString();
			//	しくり回数BP
			misscatchbar_total_label_BP.text = s_nMissCatchBar_Total_BP.ToString();
			//	グリッピング失敗数
			missgrippingbar_total_label.text = s_nMiss_GrippingPower.ToString();
		
			//	合計バーキャッチ数
			catchbar_total_label_EJ.text = s_nCatchBar_Total_EJ.ToString();
			catchbar_total_label_BP.text = s_nCatchBar_Total_BP.ToString();
			
			//	世界一周数
			roundtheworld_label_EJ.text = s_nRoundTheWorld_EJ.ToString();
			roundtheworld_label_BP.text = s_nRoundTheWorld_BP.ToString();
		}




		/********************
		//	個別の変数読込、格納
		********************/
		//	プレイ回数
		public static int Value_LoadAndIncrement( int p_nValue, eSaveList_EJ p_SaveList )
		{
			// The incoming p_nValue is ignored. The value is read from PlayerPrefs (0 when the key
			// is absent), incremented, stored, flushed and returned. A first call therefore
			// returns 1.
			string _KeyWord = "";
			_KeyWord = Key_Get( p_SaveList );
			// Overwrites the parameter, so the caller's argument never affects the result.
			p_nValue = PlayerPrefs.GetInt( _KeyWord );
			p_nValue++;
			PlayerPrefs.SetInt( _KeyWord, p_nValue );
			PlayerPrefs.Save();
			return p_nValue;
		}
		
		public static int Value_LoadAndIncrement( int p_nValue,eSaveList_BP p_SaveList )
		{
			string _KeyWord = "";
			_KeyWord = Key_Get( p_SaveList );
			p_nValue = PlayerPrefs.GetInt( _KeyWord );
			p_nValue++;
			PlayerPrefs.SetInt( _KeyWord, p_nValue );
			PlayerPrefs.Save();
			return p_nValue;
		}
		
		/********************
		//	時間保存ロード
		********************/
		public static void Time_Load( ref MeasureTime p_Time, eSaveList_EJ p_Value, bool p_bHour = false )
		{
			// A null record leaves the reference untouched and reads nothing.
			if( p_Time == null )
			{
				return;
			}
			
			string _KeyWord = Key_Get( p_Value );
			// Every part is read from its own key, made from the base name plus a suffix. For
			// PlayTime_Total_EJ the minutes live under "PlayTime_Total_EJ_Minute". A missing key
			// reads as 0.
			p_Time.nMilliSecond = PlayerPrefs.GetInt( _KeyWord + "_MilliSecond" );
			p_Time.nSecond = PlayerPrefs.GetInt( _KeyWord + "_Second" );
			p_Time.nMinute = PlayerPrefs.GetInt( _KeyWord + "_Minute" );
			// Without p_bHour, nHour keeps whatever the object already held. Only the total play
			// time records are loaded with hours.
			if( p_bHour == true)
			{
				p_Time.nHour = PlayerPrefs.GetInt( _KeyWord + "_Hour" );
			}
		}
		public static void Time_Load( ref MeasureTime p_Time, eSaveList_BP p_Value, bool p_bHour = false )
		{
			if( p_Time == null )
			{
				return;
			}
			
			string _KeyWord = Key_Get( p_Value );
			p_Time.nMilliSecond = PlayerPrefs.GetInt( _KeyWord + "_MilliSecond" );
			p_Time.nSecond = PlayerPrefs.GetInt( _KeyWord + "_Second" );
			p_Time.nMinute = PlayerPrefs.GetInt( _KeyWord + "_Minute" );
			if( p_bHour == true)
			{
				p_Time.nHour = PlayerPrefs.GetInt( _KeyWord + "_Hour" );
			}
		}
		
		/********************
		//	時間保存
		********************/
		public static void Time_Save( MeasureTime p_Time, eSaveList_EJ p_Value, bool p_bHour = false )
		{
			// Writes the parts under the same suffixed keys that Time_Load reads, but does not
			// call PlayerPrefs.Save. Flushing is left to the caller, for example the Save at the
			// end of PlayTimeData_Update.
			if( p_Time == null )
			{
				return;
			}
			
			string _KeyWord = Key_Get( p_Value );
			PlayerPrefs.SetInt( _KeyWord + "_MilliSecond", p_Time.nMilliSecond );
			PlayerPrefs.SetInt( _KeyWord + "_Second", p_Time.nSecond );
			PlayerPrefs.SetInt( _KeyWord + "_Minute", p_Time.nMinute );
			if( p_bHour == true)
			{
				// Hours are written only when asked for. A record saved without them keeps the old
				// "_Hour" key value, if there is one.
				PlayerPrefs.SetInt( _KeyWord + "_Hour", p_Time.nHour );
			}
		}
		
		public static void Time_Save( MeasureTime p_Time, eSaveList_BP p_Value, bool p_bHour = false )
		{
			if( p_Time == null )
			{
				return;
			}
			
			string _KeyWord = Key_Get( p_Value );
			PlayerPrefs.SetInt( _KeyWord + "_MilliSecond", p_Time.nMilliSecond );
			PlayerPrefs.SetInt( _KeyWord + "_Second", p_Time.nSecond );
			PlayerPrefs.SetInt( _KeyWord + "_Minute", p_Time.nMinute );
			if( p_bHour == true)
			{
				PlayerPrefs.SetInt( _KeyWord + "_Hour", p_Time.nHour );
			}
		}
		
		//	自己最高順位
		public static void BestRanking_Load()
		{
			// Uses the BP Best_Ranking key, so EJ play does not share this rank.
			string _KeyWord = "";
			_KeyWord = Key_Get( eSaveList_BP.Best_Ranking );
			
			s_nBest_Ranking = PlayerPrefs.GetInt( _KeyWord );
			// A stored 0 means no rank has been saved yet. It is replaced with c_DefaultDistance
			// (100) and written back at once, so a first real rank lower than 100 counts as an
			// improvement in BestRanking_Update.
			if( s_nBest_Ranking == 0 )
			{
				s_nBest_Ranking = c_DefaultDistance;
				PlayerPrefs.SetInt( Key_Get( eSaveList_BP.Best_Ranking ) , s_nBest_Ranking ) ;
				PlayerPrefs.Save();
			}

		}		
		
		// 自己最高順位
		public static void BestRanking_Update( int p_nRank )
		{
			// Ranks are kept only outside EJ mode. This compares against the in-memory rank, so
			// BestRanking_Load must have run before.
			if( def.isEndlessJourney == true )
			{
					return;
			}
			
			// A lower number is a better rank. With a stored rank of 100, a result of 12 replaces
			// it and is saved; a later 15 does nothing.
			if( s_nBest_Ranking > p_nRank )
			{
					string _KeyWord = "";
					_KeyWord = Key_Get( eSaveList_BP.Best_Ranking );
					
					s_nBest_Ranking = p_nRank;
					
					PlayerPrefs.SetInt( _KeyWord, s_nBest_Ranking );
					PlayerPrefs.Save();
			}			
		}
		
		
		//	討伐数
		public static void TotalDefeats_Load()
		{
			// Reads the stored total, or 0 when the key is absent.
			string _KeyWord = "";
			_KeyWord = Key_Get( eSaveList_BP.Total_Defeats );
			s_nTotal_Defeats = PlayerPrefs.GetInt( _KeyWord );
		}		
		public static void TotalDefeats_Update()
		{
				// EJ play is not counted. Every other call adds exactly one defeat.
				if( def.isEndlessJourney == true )
				{
						return;
				}
			
				string _KeyWord = "";
				_KeyWord = Key_Get( eSaveList_BP.Total_Defeats );
			
				// Adds to the in-memory total rather than re-reading the stored value, so
				// TotalDefeats_Load must have run first or the stored count is overwritten from
				// whatever the field holds.
				s_nTotal_Defeats ++;
			
				PlayerPrefs.SetInt( _KeyWord, s_nTotal_Defeats );
				PlayerPrefs.Save();
		}				
		
		//	ベスト討伐数
		public static void BestDefeats_Load()
		{
			string _KeyWord = "";
			_KeyWord = Key_Get( eSaveList_BP.Best_Defeats );
			s_nBest_Defeats = PlayerPrefs.GetInt( _KeyWord );
		}		
		//	ベスト討伐数
		public static void BestDefeats_Update( int p_nDefeats )
		{
				// Only BP-side results are kept, so this returns at once in EJ mode.
				if( def.isEndlessJourney == true )
				{
						return;
				}

				string _KeyWord = "";
				_KeyWord = Key_Get( eSaveList_BP.Best_Defeats );
				// Re-reads the stored best before comparing, so the check does not depend on an
				// earlier BestDefeats_Load.
				s_nBest_Defeats = PlayerPrefs.GetInt( _KeyWord );
			
				if( s_nBest_Defeats < p_nDefeats )
				{
					s_nBest_Defeats = p_nDefeats;
					
					PlayerPrefs.SetInt( _KeyWord, s_nBest_Defeats );
				}
			
				// Flushes even when nothing changed.
				PlayerPrefs.Save();
		}		
		
		
		/********************
		//	プレイ回数
		********************/
		public static void PlayCount_Load()
		{
			// The 9999 cap applies only to the in-memory copies. The stored count itself is
			// neither changed nor capped here.
			int _nKansuh = 9999; // 課金対策上限値。
			
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.PlayCount );
			s_nPlayCount_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			// For example, a stored 12000 is shown and used as 9999, while 12000 stays in
			// PlayerPrefs.
			if( s_nPlayCount_EJ > _nKansuh )
			{
					s_nPlayCount_EJ = _nKansuh;
			}
			string _KeyWord_BP = "";
			_KeyWord_BP = Key_Get( eSaveList_BP.PlayCount );
			s_nPlayCount_BP = PlayerPrefs.GetInt( _KeyWord_BP );
			if( s_nPlayCount_BP > _nKansuh )
			{
					s_nPlayCount_BP = _nKansuh;
			}
		}
		
		public static void PlayCount_Update()
		{
			// Counts one play for the active mode. The count is re-read from PlayerPrefs and
			// incremented, so the result does not depend on PlayCount_Load having run.
			string _KeyWord = string.Empty;
			if( def.isEndlessJourney == true )
			{
					_KeyWord = Key_Get( eSaveList_EJ.PlayCount );
					s_nPlayCount_EJ = PlayerPrefs.GetInt( _KeyWord );
					s_nPlayCount_EJ ++;
					PlayerPrefs.SetInt( _KeyWord, s_nPlayCount_EJ );
			}
			else if( def.isBurarinpic == true )
			{
					_KeyWord = Key_Get( eSaveList_BP.PlayCount );
					s_nPlayCount_BP = PlayerPrefs.GetInt( _KeyWord );
					s_nPlayCount_BP ++;
					PlayerPrefs.SetInt( _KeyWord, s_nPlayCount_BP );
			}
			// Flushes even when neither mode flag is set and nothing was written.
			PlayerPrefs.Save();
		}
		
		
		
		//世界一周回数
		public static void RoundTheWorld_Load()
		{
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.RoundTheWorld );
			// Loads both modes' lap counts, 0 when the key is absent.
			s_nRoundTheWorld_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			
			string _KeyWord_BP = "";
			_KeyWord_BP = Key_Get( eSaveList_BP.RoundTheWorld );
			s_nRoundTheWorld_BP = PlayerPrefs.GetInt( _KeyWord_BP );
		}
		
		public static void RoundTheWorld_Update()
		{
			// Laps are capped at 9999, and the capped value is what gets stored.
			int _nKansuh = 9999; // 課金対策上限値。
			
			
			string _KeyWord = string.Empty;
			if( def.isEndlessJourney == true )
			{
					_KeyWord = Key_Get( eSaveList_EJ.RoundTheWorld );
					s_nRoundTheWorld_EJ = PlayerPrefs.GetInt( _KeyWord );
					s_nRoundTheWorld_EJ ++;
					// From a stored 9999, the increment gives 10000, which is cut back to 9999, so
					// the count stops there.
					if( s_nRoundTheWorld_EJ > _nKansuh )
					{
							s_nRoundTheWorld_EJ = _nKansuh;
					}
					PlayerPrefs.SetInt( _KeyWord, s_nRoundTheWorld_EJ );
			}
			else if( def.isBurarinpic == true )
			{
					_KeyWord = Key_Get( eSaveList_BP.RoundTheWorld );
					s_nRoundTheWorld_BP = PlayerPrefs.GetInt( _KeyWord );
					s_nRoundTheWorld_BP ++;
					if( s_nRoundTheWorld_BP > _nKansuh )
					{
							s_nRoundTheWorld_BP = _nKansuh;
					}
					PlayerPrefs.SetInt( _KeyWord, s_nRoundTheWorld_BP );
			}
			PlayerPrefs.Save();
		}
		
		
		//　累計バーキャッチ数
		public static void Total_GrabbedBar_Load()
		{			
			string _KeyWord = "";
			_KeyWord = Key_Get( eSaveList_EJ.CatchBar_Total );
			// The EJ count uses the CatchBar_Total key and the BP count uses Total_GrabbedBars, so
			// the two modes keep separate totals.
			s_nCatchBar_Total_EJ = PlayerPrefs.GetInt( _KeyWord );
			
			_KeyWord = Key_Get( eSaveList_BP.Total_GrabbedBars );
			s_nCatchBar_Total_BP = PlayerPrefs.GetInt( _KeyWord );
		}
		public static void Total_GrabbedBar_Update( int p_nCatchBar )
		{
			// Adds a whole play's catches at once and caps the stored total at 999999.
			int _nKansuh = 999999; // 課金対策上限値。100万個
			
			string _KeyWord = string.Empty;
			if( def.isEndlessJourney == true )
			{
					_KeyWord = Key_Get( eSaveList_EJ.CatchBar_Total );
					s_nCatchBar_Total_EJ = PlayerPrefs.GetInt( _KeyWord );
					s_nCatchBar_Total_EJ += p_nCatchBar;
					// For example, a stored 999990 plus 20 catches gives 1000010, which is stored
					// as 999999.
					if( s_nCatchBar_Total_EJ > _nKansuh )
					{
							s_nCatchBar_Total_EJ = _nKansuh;
					}
					PlayerPrefs.SetInt( _KeyWord, s_nCatchBar_Total_EJ );
			}
			else if( def.isBurarinpic == true )
			{
					_KeyWord = Key_Get( eSaveList_BP.Total_GrabbedBars );
					s_nCatchBar_Total_BP = PlayerPrefs.GetInt( _KeyWord );
					s_nCatchBar_Total_BP += p_nCatchBar;
					if( s_nCatchBar_Total_BP > _nKansuh )
					{
							s_nCatchBar_Total_BP = _nKansuh;
					}
					PlayerPrefs.SetInt( _KeyWord, s_nCatchBar_Total_BP );
			}
			PlayerPrefs.Save();
		}
		
		//	到達階層

		public static void ArrivalZone_Load()
		{
			string _KeyWord = "";
			_KeyWord = Key_Get( eSaveList_EJ.ArrivalZone );
			// Reads both modes' highest zone, 0 when absent.
			s_nArrivalZone_EJ = PlayerPrefs.GetInt( _KeyWord );
				
			_KeyWord = Key_Get( eSaveList_BP.ArrivalZone );
			s_nArrivalZone_BP = PlayerPrefs.GetInt( _KeyWord );
		}
		
		public static void ArrivalZone_Update( int p_nZoneNum, int p_GameMode )
		{
			string _KeyWord = string.Empty;
				
			// The mode comes from the argument, not from the def flags: 0 selects EJ keys and 1
			// selects BP keys. Any other value writes nothing but still flushes.
			if( p_GameMode == 0 )
			{
					_KeyWord = Key_Get( eSaveList_EJ.ArrivalZone );
					s_nArrivalZone_EJ = PlayerPrefs.GetInt( _KeyWord );
					// Keeps the maximum: with 4 stored, a new zone of 3 is ignored and a new zone
					// of 6 is saved.
					if( s_nArrivalZone_EJ < p_nZoneNum )
					{ 
							s_nArrivalZone_EJ = p_nZoneNum;
							PlayerPrefs.SetInt( _KeyWord, s_nArrivalZone_EJ );
					}
			}
			else if( p_GameMode == 1 )
			{
					_KeyWord = Key_Get( eSaveList_BP.ArrivalZone );
					s_nArrivalZone_BP = PlayerPrefs.GetInt( _KeyWord );
					if( s_nArrivalZone_BP < p_nZoneNum )
					{ 
							s_nArrivalZone_BP = p_nZoneNum;
							PlayerPrefs.SetInt( _KeyWord, s_nArrivalZone_BP );
					}
			}
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// 平均間飛ばし回数ロード関数
		/// </summary>
		public static void SkipAverage_Load()
		{
			int value;
			
			//EJ
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.ZeroSkip_Average ));
			s_nZeroSkip_Average_EJ = value;
			
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.OneSkip_Average ));
			s_nOneSkip_Average_EJ = value;
			
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.TwoSkip_Average ));
			s_nTwoSkip_Average_EJ = value;

			//BP
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Average_1BarMoving ));
			// The BP averages are read from the Average_1BarMoving to Average_3BarMoving keys,
			// which SkipAverage_Cal writes in the same order (value[0], value[1], value[2]).
			s_nZeroSkip_Average_BP = value;
			
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Average_2BarMoving ));
			s_nOneSkip_Average_BP = value;
			
			value = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Average_3BarMoving ));
			s_nTwoSkip_Average_BP = value;
			
		}
		
		/// <summary>
		/// 最長プレイ時間を更新する処理
		/// </summary>
		/// <param name="p_MeasureTime">P_measure time.</param>
		public static void LongPlayTime_Check( MeasureTime p_MeasureTime )
		{
			// Both records are reloaded first so that the one for the inactive mode still holds
			// its stored value after the call.
			Time_Load( ref s_LongPlayTime_Best_EJ, eSaveList_EJ.LongPlayTime );
			Time_Load( ref s_LongPlayTime_Best_BP, eSaveList_BP.LongPlayTime );
			
			// The active mode's record becomes whatever MeasureTime.LongTime_Get returns for the
			// stored best and this play's time, and is saved without hours. No PlayerPrefs.Save
			// happens here; PlayTimeData_Update flushes afterwards.
			if( def.isEndlessJourney == true )
			{
					s_LongPlayTime_Best_EJ = MeasureTime.LongTime_Get( s_LongPlayTime_Best_EJ, p_MeasureTime );
					Time_Save( s_LongPlayTime_Best_EJ, eSaveList_EJ.LongPlayTime );
			}
			else if( def.isBurarinpic == true )
			{
				s_LongPlayTime_Best_BP = MeasureTime.LongTime_Get( s_LongPlayTime_Best_BP, p_MeasureTime );
				Time_Save( s_LongPlayTime_Best_BP, eSaveList_BP.LongPlayTime );
			}
		}	
		
		//世界一周最速記録確認関数
		public static void AroundTheWorld_Fastest_Check( MeasureTime p_MeasureTime )
		{
			// Both fastest-clear records are refreshed from PlayerPrefs before any early return,
			// so Start can draw them even when this play does not count.
			Time_Load( ref s_Best_ClearTime_EJ, eSaveList_EJ.AroundTheWorld_Fastest );
			Time_Load( ref s_Best_ClearTime_BP, eSaveList_BP.AroundTheWorld_Fastest );

			//今回のプレイ時間がなければ処理を抜ける
			if( p_MeasureTime.TotalTimeToSecond() == 0 )
			{
					return;
			}
			
			//今回のプレイでクリアしたかどうか確認
			MeasureTime	_BestTime = MeasureTime.Instance();
			// If neither mode flag is set, _BestTime stays the fresh instance from the line above
			// and nothing is saved later.
			if( def.isEndlessJourney == true )
			{
					// Takes the static instance by reference, so the baseline written below also
					// changes s_Best_ClearTime_EJ/BP. The shorter time is saved and read back into a
					// new record, which keeps a copy of the timer's value, never the timer itself.
					_BestTime = s_Best_ClearTime_EJ;
			}
			else if( def.isBurarinpic == true )
			{
					_BestTime = s_Best_ClearTime_BP;
			}
			
			// A play that did not clear in the current game mode, as judged by def.ClearCheck,
			// leaves the stored record as it is.
			if( def.ClearCheck( (def.eGameMode)def.c_nGameMode ) == false )
			{
					return;
			}
			
			//世界一週最速記録が存在するかを確認
			if( _BestTime.TotalTimeToSecond() == 0 )
			{
				// A stored record of zero means no clear yet. It is seeded with 59 min 59 s 99 so
				// that ShortTime_Get has a baseline to compare this play against. Hours are not
				// set here.
				_BestTime.nMinute = 59;
				_BestTime.nSecond = 59;
				_BestTime.nMilliSecond = 99;
			}			

			if( def.isEndlessJourney == true )
			{
					// The static gets a fresh object before the reload, so the Time_Load on the
					// following lines fills a new record instead of the one _BestTime refers to.
					s_Best_ClearTime_EJ = MeasureTime.Instance();
					Time_Save( MeasureTime.ShortTime_Get( _BestTime, p_MeasureTime ), eSaveList_EJ.AroundTheWorld_Fastest );
					Time_Load( ref s_Best_ClearTime_EJ, eSaveList_EJ.AroundTheWorld_Fastest );
			}
			else if( def.isBurarinpic == true )
			{
					s_Best_ClearTime_BP = MeasureTime.Instance();
					Time_Save( MeasureTime.ShortTime_Get( _BestTime, p_MeasureTime ), eSaveList_BP.AroundTheWorld_Fastest );
					Time_Load( ref s_Best_ClearTime_BP, eSaveList_BP.AroundTheWorld_Fastest );
			}
		}
		
		/// <summary>
		/// アイテムGet回数ロード関数
		/// </summary>
		public static void ItemGet_Total_Load()
		{
			// Counts are capped at 999999 in memory only; the stored value is left unchanged.
			int   _itemMaxCount = 999999;//アイテム最大値設定
			
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.ItemGet_Total );
			s_nItemGet_Total_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			if( _itemMaxCount < s_nItemGet_Total_EJ )
			{
					s_nItemGet_Total_EJ = _itemMaxCount;
			}
			
			//BPではカウントしていないが不整合対策
			s_nItemGet_Total_BP = PlayerPrefs.GetInt( _KeyWord_EJ );
			// The BP field is loaded from the EJ key, so both fields always hold the same value.
			if( _itemMaxCount < s_nItemGet_Total_BP )
			{
					s_nItemGet_Total_BP = _itemMaxCount;
			}
		}
		
		/// <summary>
		/// アイテムGet回数加算関数
		/// </summary>
		public static void ItemGet_Total_Update()
		{
			//バラ鬱ぴくではカウントしない
			if( def.isEndlessJourney == false )
			{
			    // Returns unless EJ mode is set, so item pickups are never counted in BP mode or
			    // with no mode flag.
			    return;
			}

			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.ItemGet_Total );
			s_nItemGet_Total_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			// No cap here. The 999999 cap exists only in ItemGet_Total_Load.
			s_nItemGet_Total_EJ ++;
			
			PlayerPrefs.SetInt( _KeyWord_EJ, s_nItemGet_Total_EJ );
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// アイテムしくり回数ロード関数
		/// </summary>
		public static void ItemMissGet_Total_Load()
		{
			int   _itemMaxCount = 999999;//アイテム最大値設定
			
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.ItemMissGet_Total );
			s_nItemMissGet_Total_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			if( _itemMaxCount < s_nItemMissGet_Total_EJ )
			{
					s_nItemMissGet_Total_EJ = _itemMaxCount;
			}
			//BPではカウントしていないが不整合対策
			s_nItemMissGet_Total_BP = PlayerPrefs.GetInt( _KeyWord_EJ );
			if( _itemMaxCount < s_nItemMissGet_Total_BP )
			{
					s_nItemMissGet_Total_BP = _itemMaxCount;
			}
		}
		
		/// <summary>
		/// アイテムしくり回数加算関数
		/// </summary>
		public static void ItemMissGet_Total_Update()
		{
			// This counter is capped at 9999 when stored, while ItemMissGet_Total_Load caps what
			// it reads at 999999. Unlike ItemGet_Total_Update, there is no mode check, so misses
			// are counted in every mode.
			int   _itemMaxCount = 9999;//アイテム最大値設定
			
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.ItemMissGet_Total );
			s_nItemMissGet_Total_EJ = PlayerPrefs.GetInt( _KeyWord_EJ );
			// The value is re-read from PlayerPrefs before the increment, so the cap also applies
			// to a stored value already above 9999: 12000 becomes 9999.
			s_nItemMissGet_Total_EJ ++;
		    if( s_nItemMissGet_Total_EJ > _itemMaxCount )
			{
			    s_nItemMissGet_Total_EJ = _itemMaxCount;
			}
			PlayerPrefs.SetInt( _KeyWord_EJ, s_nItemMissGet_Total_EJ );
			PlayerPrefs.Save();
		}		
		
		/// <summary>
		/// 累計横壁ヒット数ロード関数
		/// </summary>
		public static void Total_HitMan_Load()
		{
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.HitMan_Total );
			// Only an EJ key exists for this count; s_nHitMan_Total is shared by the whole window.
			s_nHitMan_Total = PlayerPrefs.GetInt( _KeyWord_EJ );
		}
		
		/// <summary>
		/// 累計横壁ヒット数加算関数
		/// </summary>
		public static void HitMan_Total_Update()
		{
			// Skipped only in BP mode, so a call with neither mode flag set is still counted under
			// the EJ key. Values are capped at 9999.
			int   _nMax = 9999; //上限値
			
			//遊女割のみカウント
			if( def.isBurarinpic == true )
			{
			    return;
			}

			// Re-reads the stored count before incrementing, so the result does not depend on
			// Total_HitMan_Load having run.
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.HitMan_Total );
			s_nHitMan_Total = PlayerPrefs.GetInt( _KeyWord_EJ );
			s_nHitMan_Total ++;
		    if( s_nHitMan_Total > _nMax )
			{
			    s_nHitMan_Total = _nMax;
			}
			
			PlayerPrefs.SetInt( _KeyWord_EJ, s_nHitMan_Total );
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// 画面外回数ロード関数
		/// </summary>
		public static void OffScreen_Total_Load()
		{
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.OffScreen_Total );
			s_nOffScreen_Total = PlayerPrefs.GetInt( _KeyWord_EJ );
		}
		
		/// <summary>
		/// 画面外回数加算関数
		/// </summary>
		public static void OffScreen_Total_Update()
		{
			// Same pattern as HitMan_Total_Update: skipped in BP mode, stored under the EJ key and
			// capped at 9999.
			int   _nMax = 9999; //上限値
			
			//遊女割のみカウント
			if( def.isBurarinpic == true )
			{
			    return;
			}
			
			string _KeyWord_EJ = "";
			_KeyWord_EJ = Key_Get( eSaveList_EJ.OffScreen_Total );
			s_nOffScreen_Total = PlayerPrefs.GetInt( _KeyWord_EJ );
			s_nOffScreen_Total ++;
		    if( s_nOffScreen_Total > _nMax )
			{
			    s_nOffScreen_Total = _nMax;
			}
			
			PlayerPrefs.SetInt( _KeyWord_EJ, s_nOffScreen_Total );
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// 失敗時の掴む力自動調整回数ロード関数
		/// </summary>
		public static void Miss_GrippingBar_Load()
		{
			// Uses a BP key only; the EJ side has no gripping counter.
			string _KeyWord_BP = "";
			_KeyWord_BP = Key_Get( eSaveList_BP.Miss_GrippingPower );
			s_nMiss_GrippingPower = PlayerPrefs.GetInt( _KeyWord_BP );
		}
		
		/// <summary>
		/// 失敗時の掴む力自動調整回数加算関数
		/// </summary>
		public static void Miss_GrippingBar_Update()
		{
			//遊女割ではカウントしない
			if( def.isEndlessJourney == true )
			{
			    return;
			}
			
			string _KeyWord_BP = "";
			_KeyWord_BP = Key_Get( eSaveList_BP.Miss_GrippingPower );
			// Increments the in-memory value without re-reading it. Miss_GrippingBar_Load (run by
			// Record_Update) must come first, or the stored count is replaced from whatever the
			// field holds.
			s_nMiss_GrippingPower ++;
			PlayerPrefs.SetInt( _KeyWord_BP, s_nMiss_GrippingPower );
			PlayerPrefs.Save();			
		}
		
		/// <summary>
		/// しくり回数ロード関数
		/// </summary>
		public static void MissCatchBar_Total_Load()
		{
			// EJ misses use MissCatchBar_Total and BP misses use Miss_Gap, and these two feed the
			// misscatchbar labels for each page.
			string _KeyWord = string.Empty;
			_KeyWord = Key_Get( eSaveList_EJ.MissCatchBar_Total );
			s_nMissCatchBar_Total_EJ = PlayerPrefs.GetInt( _KeyWord );

			_KeyWord = Key_Get( eSaveList_BP.Miss_Gap );
			s_nMissCatchBar_Total_BP = PlayerPrefs.GetInt( _KeyWord );
		}
		
		/// <summary>
		/// しくり回数加算関数
		/// </summary>
		public static void MissCatchBar_Total_Update()
		{
			string _KeyWord = string.Empty;
			// Re-reads the stored count for the active mode, adds one and stores it with no cap.
			// With neither mode flag set, it only flushes.
			if( def.isEndlessJourney == true )
			{
					_KeyWord = Key_Get( eSaveList_EJ.MissCatchBar_Total );
					s_nMissCatchBar_Total_EJ = PlayerPrefs.GetInt( _KeyWord );
					s_nMissCatchBar_Total_EJ ++;
					PlayerPrefs.SetInt( _KeyWord, s_nMissCatchBar_Total_EJ );
			}
			else if( def.isBurarinpic == true )
			{
					_KeyWord = Key_Get( eSaveList_BP.Miss_Gap );
					s_nMissCatchBar_Total_BP = PlayerPrefs.GetInt( _KeyWord );
					s_nMissCatchBar_Total_BP ++;
					PlayerPrefs.SetInt( _KeyWord, s_nMissCatchBar_Total_BP );
			}
			PlayerPrefs.Save();	
		}
		
		/// <summary>
		/// 累計の段飛ばしの回数ロード関数
		/// </summary>
		public static void TotalSkip_Load()
		{
			// Refreshes all six skip totals from PlayerPrefs. TotalSkip_Update adds to these
			// fields, so they must be current before it runs.
			s_nZeroSkip_Total_EJ = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.ZeroSkip_Total ));
			s_nOneSkip_Total_EJ = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.OneSkip_Total ));
			s_nTwoSkip_Total_EJ = PlayerPrefs.GetInt(Key_Get( eSaveList_EJ.TwoSkip_Total ));
			
			s_nZeroSkip_Total_BP = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Total_ZeroSkip ));
			s_nOneSkip_Total_BP = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Total_OneSkip ));
			s_nTwoSkip_Total_BP = PlayerPrefs.GetInt(Key_Get( eSaveList_BP.Total_TwoSkip ));
		}
		
		/// <summary>
		/// 累計の段飛ばしの回数の加工関数
		/// </summary>
		public static void TotalSkip_Update( int p_nZeroSkip, int p_nOneSkip, int p_nTwoSkip )
		{
			// Adds this play's counts to the in-memory totals of the active mode and writes them,
			// without flushing. SkipData_Update calls this between TotalSkip_Load and
			// SkipAverage_Cal, and the latter flushes.
			if( def.isEndlessJourney == true )
			{
					s_nZeroSkip_Total_EJ += p_nZeroSkip;
					s_nOneSkip_Total_EJ += p_nOneSkip;
					s_nTwoSkip_Total_EJ += p_nTwoSkip;
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.ZeroSkip_Total ), s_nZeroSkip_Total_EJ);
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.OneSkip_Total ), s_nOneSkip_Total_EJ);
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.TwoSkip_Total ), s_nTwoSkip_Total_EJ);
			}
			else if( def.isBurarinpic == true )
			{
					s_nZeroSkip_Total_BP += p_nZeroSkip;
					s_nOneSkip_Total_BP += p_nOneSkip;
					s_nTwoSkip_Total_BP += p_nTwoSkip;
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Total_ZeroSkip ), s_nZeroSkip_Total_BP);
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Total_OneSkip ), s_nOneSkip_Total_BP);
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Total_TwoSkip ), s_nTwoSkip_Total_BP);
			}
		}
		
		/// <summary>
		/// 平均の段飛ばし率算出を行い保存する関数
		/// </summary>
		public static void SkipAverage_Cal()
		{
			//保存時に使うバーの状態
			int total = 0;
			//保存用IntArray
			int[] value = new int[3];
			//各種類の％
			float parcent,parcent_BP;
			
			// Each percentage is the skip total divided by the mode's catch total, times 100 and
			// rounded. It depends on s_nCatchBar_Total_* being current, which
			// Total_GrabbedBar_Load or Total_GrabbedBar_Update provides.
			if( def.isEndlessJourney == true )
			{
				//Averageの算出
				parcent = (float)s_nZeroSkip_Total_EJ / (float)s_nCatchBar_Total_EJ * 100f;
				// For example, with 30, 50 and 20 of 100 catches, the results are 30, 50 and 20,
				// which add up to 100 and need no correction.
				s_nZeroSkip_Average_EJ = Mathf.RoundToInt(parcent);
				parcent = (float)s_nOneSkip_Total_EJ / (float)s_nCatchBar_Total_EJ * 100f;
				s_nOneSkip_Average_EJ = Mathf.RoundToInt(parcent);
				parcent = (float)s_nTwoSkip_Total_EJ / (float)s_nCatchBar_Total_EJ * 100f;
				s_nTwoSkip_Average_EJ = Mathf.RoundToInt(parcent);
				//配列のトータル
				total = s_nZeroSkip_Average_EJ + s_nOneSkip_Average_EJ + s_nTwoSkip_Average_EJ;
				// Copies the three percentages so that the correction below can change one of them
				// before they are written back.
				value = new int[] { s_nZeroSkip_Average_EJ, s_nOneSkip_Average_EJ, s_nTwoSkip_Average_EJ };
			}
			else if( def.isBurarinpic == true )
			{

				//Averageの算出
				parcent_BP = (float)s_nZeroSkip_Total_BP / (float)s_nCatchBar_Total_BP * 100f;
				s_nZeroSkip_Average_BP = Mathf.RoundToInt(parcent_BP);
				parcent_BP = (float)s_nOneSkip_Total_BP / (float)s_nCatchBar_Total_BP * 100f;
				s_nOneSkip_Average_BP = Mathf.RoundToInt(parcent_BP);
				parcent_BP = (float)s_nTwoSkip_Total_BP / (float)s_nCatchBar_Total_BP * 100f;
				s_nTwoSkip_Average_BP = Mathf.RoundToInt(parcent_BP);
				//配列のトータル
				total = s_nZeroSkip_Average_BP + s_nOneSkip_Average_BP + s_nTwoSkip_Average_BP;
				value = new int[] { s_nZeroSkip_Average_BP, s_nOneSkip_Average_BP, s_nTwoSkip_Average_BP };
			}
			//配列の最大値を取得
			int max = Mathf.Max(value);
			
			//誤差修正
			for( int i = 0; i < 3; i++ )
			{
				//低い場合
				if( total < c_DefaultDistance && total != 0 )
				{
					// c_DefaultDistance (100) serves here as the full 100 percent. If rounding
					// leaves the total low, the first entry equal to the maximum gains one point.
					// With 1, 1 and 1 skips over 3 catches, each value rounds to 33, the total is
					// 99, and the result is 34, 33, 33.
					if( value[i] == max )
					{
						value[i]++;
						break;
					}
				}
				else if( total > c_DefaultDistance && total != 0 )
				{
					// If rounding leaves the total high, the first maximal entry loses one point.
					// For 34, 34, 33 (101), index 0 drops to 33, giving 33, 34, 33. Only one step
					// is taken, and a total of 0 is left alone.
					if( value[i] == max )
					{
						value[i]--;
						break;
					}
				}
			}
			
			// Stores the corrected percentages and copies them back into the static fields, so the
			// window and the saved values agree.
			if( def.isEndlessJourney == true )
			{
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.ZeroSkip_Average ), value[0]);
					s_nZeroSkip_Average_EJ = value[0];
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.OneSkip_Average ), value[1]);
					s_nOneSkip_Average_EJ = value[1];
					PlayerPrefs.SetInt(Key_Get( eSaveList_EJ.TwoSkip_Average ), value[2]);
					s_nTwoSkip_Average_EJ = value[2];
			}
			else if( def.isBurarinpic == true )
			{
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Average_1BarMoving ), value[0]);
					s_nZeroSkip_Average_BP = value[0];
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Average_2BarMoving ), value[1]);
					s_nOneSkip_Average_BP = value[1];
					PlayerPrefs.SetInt(Key_Get( eSaveList_BP.Average_3BarMoving ), value[2]);
					s_nTwoSkip_Average_BP = value[2];
			}
			
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// スキップデータ更新処理
		/// </summary>
		public static void SkipData_Update( int p_nZeroSkip, int p_nOneSkip, int p_nTwoSkip )
		{
			// Order is required: the stored totals are loaded first, this play is added to them,
			// and then the percentages are recomputed from the new totals and flushed.
			TotalSkip_Load();
			TotalSkip_Update( p_nZeroSkip, p_nOneSkip, p_nTwoSkip );
			SkipAverage_Cal();
		}
		
		/// <summary>
		/// 最長と平均距離の記録を更新する関数
		/// </summary>
		public static void DistanceData_Update( int p_nDistance )
		{
			// Raises the active mode's best when this distance matches or beats it, then
			// recomputes both averages, and flushes once for both steps.
			LongDistance_Update( p_nDistance );
			Average_Distance_Check();
			PlayerPrefs.Save();
		}

		/// <summary>
		/// プレイデータを読む関数
		/// </summary>
		public static void Average_Distance_Load()
		{
			// Reads the stored averages as they are. Record_Update recomputes them through
			// Average_Distance_Check instead of calling this.
			string _KeyWord = string.Empty;
			_KeyWord = Key_Get( eSaveList_EJ.Distance_Average );
			s_nDistance_Average_EJ = PlayerPrefs.GetInt( _KeyWord );
			
			_KeyWord = Key_Get( eSaveList_BP.Average_Distance );
			s_nDistance_Average_BP = PlayerPrefs.GetInt( _KeyWord );
		}
		
		/// <summary>
		/// 平均移動距離の確認を行って表示に対応する関数
		/// </summary>
		public static void Average_Distance_Check()
		{
			string _KeyWord = string.Empty;
			// Each mode is skipped when its play count or total distance is zero. That avoids a
			// division by zero and leaves that mode's average at its previous value.
			if(( s_nPlayCount_EJ != 0 )&&( s_nDistance_Total_EJ != 0 ))
			{
					_KeyWord = Key_Get( eSaveList_EJ.Distance_Average );
					// Integer division happens before RoundToInt, so the result is truncated: 1000
					// miles over 3 plays gives 333. The value is stored without flushing; the
					// caller flushes.
					s_nDistance_Average_EJ = Mathf.RoundToInt( s_nDistance_Total_EJ / s_nPlayCount_EJ );
					PlayerPrefs.SetInt( _KeyWord, s_nDistance_Average_EJ );
			}
			if(( s_nPlayCount_BP != 0 )&&( s_nDistance_Total_BP != 0 ))
			{
					_KeyWord = Key_Get( eSaveList_BP.Average_Distance );
					s_nDistance_Average_BP = Mathf.RoundToInt( s_nDistance_Total_BP / s_nPlayCount_BP );
					PlayerPrefs.SetInt( _KeyWord, s_nDistance_Average_BP );
			}
		}
		
		/// <summary>
		/// 累計のタップ移動距離をロード
		/// </summary>
		public static void TotalDistance_Load()
		{
			// Both totals are capped at 99999 miles in memory only. The stored values are not
			// changed.
			int _nKansuh = 99999; // 課金対策上限値。99999マイルまで。
			
			string _KeyWord = string.Empty;
			_KeyWord = Key_Get( eSaveList_EJ.Distance_Total );
			s_nDistance_Total_EJ = PlayerPrefs.GetInt( _KeyWord );
			// For example, a stored 150000 is used as 99999.
			if( s_nDistance_Total_EJ > _nKansuh )
			{
					s_nDistance_Total_EJ = _nKansuh;
			}
			
			_KeyWord = Key_Get( eSaveList_BP.Total_Distance );
			s_nDistance_Total_BP = PlayerPrefs.GetInt( _KeyWord );
			if( s_nDistance_Total_BP > _nKansuh )
			{
					s_nDistance_Total_BP = _nKansuh;
			}
			
		}
		
		/// <summary>
		/// 累計のタップ移動距離を加算する
		/// </summary>
		public static void TotalDistance_Update( int p_nAddMile )
		{
			// Adds to the in-memory total and writes it without a cap or a flush.
			// TotalDistance_Load must have run first, or the stored value is rebuilt from whatever
			// the field held.
			if( def.isEndlessJourney == true )
			{
					s_nDistance_Total_EJ += p_nAddMile;
					PlayerPrefs.SetInt( Key_Get( eSaveList_EJ.Distance_Total ), s_nDistance_Total_EJ );
			}
			else if( def.isBurarinpic == true )
			{
					s_nDistance_Total_BP += p_nAddMile;
					PlayerPrefs.SetInt( Key_Get( eSaveList_BP.Total_Distance ), s_nDistance_Total_BP );
			}
		}
		
		public static void PlayTimeData_Update( MeasureTime p_MeasureTime )
		{
			// The best-time check runs first and also reloads both best-time records from
			// PlayerPrefs.
			LongPlayTime_Check( p_MeasureTime );
		
			// Totals are loaded with hours, since they can run past 59 minutes.
			Time_Load( ref s_PlayTime_Total_EJ, eSaveList_EJ.PlayTime_Total, true );
			Time_Load( ref s_PlayTime_Total_BP, eSaveList_BP.Total_PlayTime, true );
		
			// For example, a stored total of 7170 seconds plus a play of 45 seconds gives 7215
			// seconds, which SecondToTime turns back into a time record before it is saved with
			// hours.
			MeasureTime		_TotalTime = MeasureTime.Instance();
			if( def.isEndlessJourney == true )
			{
					// _TotalTime refers to the static record itself. Only its seconds are read
					// before SecondToTime replaces _TotalTime with a new object.
					_TotalTime = s_PlayTime_Total_EJ;
			}
			else if( def.isBurarinpic == true )
			{
					_TotalTime = s_PlayTime_Total_BP;
			}
		
			//プレイ時間は秒単位に変換
			float	_fTimeSecond = _TotalTime.TotalTimeToSecond();
		
			//変換した秒を足して
			_fTimeSecond += p_MeasureTime.TotalTimeToSecond();
		
			//秒を時間単位に変換
			_TotalTime = MeasureTime.SecondToTime( _fTimeSecond );
		
			//保存
			if( def.isEndlessJourney == true )
			{
					// The new object is saved and then becomes the static record. With neither
					// mode flag set, the sum is computed but nothing is stored.
					Time_Save( _TotalTime, eSaveList_EJ.PlayTime_Total, true );
					s_PlayTime_Total_EJ = _TotalTime;
			}
			else if( def.isBurarinpic == true )
			{
					Time_Save( _TotalTime, eSaveList_BP.Total_PlayTime, true );
					s_PlayTime_Total_BP = _TotalTime;
			}
		
			//ロード
			int	_nPlayCount = 0;
			if( def.isEndlessJourney == true )
			{
					_nPlayCount = s_nPlayCount_EJ;
			}
			else if( def.isBurarinpic == true )
			{
					_nPlayCount = s_nPlayCount_BP;
			}
		
			// Recomputes both modes' averages from the totals that were just updated and from the
			// in-memory play counts.
			Average_PlayTime_Check();
		
			PlayerPrefs.Save();
		}
		
		
		
		public static void Average_PlayTime_Check()
		{
			int		_nPlayCount		=	0;		// プレイ回数
			float	_fTimeSecond	=	0.0f;	// プレイ時間（秒単位）
			float	_fAverageSecond	=	0.0f;	// 平均プレイ時間
		
			// Both modes are recomputed on every call, whichever mode is active. A mode with zero
			// plays keeps its previous average record.
			_nPlayCount = s_nPlayCount_EJ;
			_fTimeSecond = s_PlayTime_Total_EJ.TotalTimeToSecond();
			if( _nPlayCount != 0 )
			{
					// For example, 600 seconds over 4 plays gives 150 seconds, which SecondToTime
					// converts. The average is saved without hours.
					_fAverageSecond = _fTimeSecond / _nPlayCount;
					s_PlayTime_Average_EJ = MeasureTime.SecondToTime( _fAverageSecond );
					Time_Save( s_PlayTime_Average_EJ, eSaveList_EJ.PlayTime_Average );
			}
			
			_nPlayCount = s_nPlayCount_BP;
			_fTimeSecond = s_PlayTime_Total_BP.TotalTimeToSecond();
			if( _nPlayCount != 0 )
			{
					_fAverageSecond = _fTimeSecond / _nPlayCount;
					s_PlayTime_Average_BP = MeasureTime.SecondToTime( _fAverageSecond );
					Time_Save( s_PlayTime_Average_BP, eSaveList_BP.Average_PlayTime );
			}
			
			PlayerPrefs.Save();
		}

		/// <summary>
		/// モード判定をしながら、長距離記録を呼び出して返す関数
		/// </summary>
		public static int LongDistance_Get()
		{
			// The first flag that is set wins: EJ, then BP, then ranking.
			if( def.isEndlessJourney == true )
			{
				return s_nLongDistance_Best_EJ;
			}
			else if( def.isBurarinpic == true )
			{
				return s_nLongDistance_Best_BP;
			}
			else if( def.isRanking == true )
			{
				return s_nLongDistance_Best_Ranking;
			}
			// -1 stands for "no mode flag set". Any distance of -1 or more passes the comparison
			// in LongDistance_Update.
			return -1;
		}
		
		public static void LongDistance_Load()
		{
			string _KeyWord = string.Empty;
			_KeyWord = Key_Get( eSaveList_EJ.LongDistance );
			// Any best below c_DefaultDistance, including a missing key read as 0, is raised to
			// 100 and written back, so the first real record must reach at least 100.
			s_nLongDistance_Best_EJ = PlayerPrefs.GetInt( _KeyWord );
			if( s_nLongDistance_Best_EJ < c_DefaultDistance )
			{
				s_nLongDistance_Best_EJ = c_DefaultDistance;
				PlayerPrefs.SetInt( Key_Get( eSaveList_EJ.LongDistance ), s_nLongDistance_Best_EJ );
			}
		
			_KeyWord = Key_Get( eSaveList_BP.Best_Distance );
			s_nLongDistance_Best_BP = PlayerPrefs.GetInt( _KeyWord );
			if( s_nLongDistance_Best_BP < c_DefaultDistance )
			{
				s_nLongDistance_Best_BP = c_DefaultDistance;
				PlayerPrefs.SetInt( Key_Get( eSaveList_BP.Best_Distance ), s_nLongDistance_Best_BP );
			}
		
			_KeyWord = Key_Get( eSaveList_Ranking.Best_Distance );
			s_nLongDistance_Best_Ranking = PlayerPrefs.GetInt( _KeyWord );
			if( s_nLongDistance_Best_Ranking < c_DefaultDistance )
			{
				s_nLongDistance_Best_Ranking = c_DefaultDistance;
				PlayerPrefs.SetInt( Key_Get( eSaveList_Ranking.Best_Distance ), s_nLongDistance_Best_Ranking );
			}
		
		}
		public static bool LongDistance_Update( int p_nDistance )
		{
			int		_nRankValue = 0;
			_nRankValue = LongDistance_Get();
			// A tie also counts as a new record: with a best of 250, a distance of 250 is stored
			// and true is returned, while 249 returns false.
			if( _nRankValue <= p_nDistance ) // 単体のチャレンジではイコールも更新
			{
					_nRankValue = p_nDistance;
					// The mode is checked in the same order as LongDistance_Get, so the value
					// compared and the value written belong to the same mode.
					if( def.isEndlessJourney == true )
					{
							s_nLongDistance_Best_EJ = _nRankValue;
							PlayerPrefs.SetInt( Key_Get( eSaveList_EJ.LongDistance ), s_nLongDistance_Best_EJ );
					}
					else if( def.isBurarinpic == true )
					{
							s_nLongDistance_Best_BP = _nRankValue;
							PlayerPrefs.SetInt( Key_Get( eSaveList_BP.Best_Distance ), s_nLongDistance_Best_BP );
					}
					else if( def.isRanking == true )
					{
							s_nLongDistance_Best_Ranking = _nRankValue;
							PlayerPrefs.SetInt( Key_Get( eSaveList_Ranking.Best_Distance ), s_nLongDistance_Best_Ranking );
					}
					// Flushes only when a record was set; the false path writes nothing.
					PlayerPrefs.Save();
					return true;
			}
			return false;
		}
		
		/**
		 * デバッグログを出します。
		 */
		public static void Debug_Record()
		{
			// Logs only when def.c_bDebug is true, and only the EJ statistics.
			if( def.c_bDebug == false )
			{
				return;
			}
				
			Debug.Log( "累計バーキャッチ数\t" + s_nCatchBar_Total_EJ + "個" );
			Debug.Log( "０段飛ばしの割合\t\t" + s_nZeroSkip_Average_EJ + "％" );
			Debug.Log( "１段飛ばしの割合\t\t" + s_nOneSkip_Average_EJ + "％" );
			Debug.Log( "２段飛ばしの割合\t\t" + s_nTwoSkip_Average_EJ + "％" );
			Debug.Log( "累計移動距離\t\t\t" + s_nDistance_Total_EJ + "マイル" );
			Debug.Log( "最長移動距離\t\t\t" + s_nLongDistance_Best_EJ + "マイル" );
			Debug.Log( "平均移動距離\t\t\t" + s_nDistance_Average_EJ + "マイル" );
			Debug.Log( string.Format( "累計プレイ時間\t\t\t{0}時間{1}分{2}秒", s_PlayTime_Total_EJ.nHour, s_PlayTime_Total_EJ.nMinute, s_PlayTime_Total_EJ.nSecond ) );
			Debug.Log( string.Format( "最長プレイ時間\t\t\t{0}時間{1}分{2}秒", s_LongPlayTime_Best_EJ.nHour, s_LongPlayTime_Best_EJ.nMinute, s_LongPlayTime_Best_EJ.nSecond ) );
			Debug.Log( string.Format( "平均プレイ時間\t\t\t{0}時間{1}分{2}秒", s_PlayTime_Average_EJ.nHour, s_PlayTime_Average_EJ.nMinute, s_PlayTime_Average_EJ.nSecond ) );
		}
		
		//シーン上のボタン入力処理
		public void onButtonDidPush (GameObject p_Sender)
		{
				// 検査モード検知
				if (this.m_bTouch == false) { return; }
		
				// A sender without GeneralData gives -1, which matches no case, so the press is
				// ignored.
				GeneralData generalData = p_Sender.GetComponent<GeneralData>();
				int nType = -1;
				if (generalData != null){
					nType = generalData.intValue;
				}
				// Any value other than 0 also falls through the switch without action.
				eButton eButtonType = (eButton)nType;
				switch (eButtonType)
				{
				case eButton.Page :
						SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
						PageDidPush();
						break;
				}
		}
		
		public void PageDidPush()
		{
				// XOR with true flips the flag: the EJ page (false) becomes the BP page (true) and
				// back again.
				m_bPage ^= true;
					
				// バラ鬱ぴく
				if( m_bPage == true )
				{
						// Mirrors the BP branch of Start, so a page reached by toggling looks the
						// same as one opened directly in that mode.
						scrollView_BP.SetActive(true);
						scrollView_EJ.SetActive(false);
						btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_l";
						sgn_icon.spriteName = "braicon";
						window_sprite.spriteName = "window_orig_e";
				} // オーソド
				else
				{
						scrollView_EJ.SetActive(true);
						scrollView_BP.SetActive(false);
						btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_r";
						sgn_icon.spriteName = "endressicon";
						window_sprite.spriteName = "window_orig";
				}
		}
		
		void Update()
		{
				// Re-applies the button sprite from m_bPage on every frame, searching for the
				// "Background" child each time. Any sprite set elsewhere is overwritten on the
				// next frame.
				if( m_bPage == true )
				{
						btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_l";
				}
				else
				{
						btn_page.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "btn_next_r";
				}
			
		}
}
