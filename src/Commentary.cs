/*
 * Runs a single on-screen commentary ticker that types out lines chosen from a JSON text file.
 * Create builds the instance once and leaves it stopped until Resume. Commentary_Show picks and
 * personalises a line through CommentaryText_Get, then sets s_bCommentary. Update notices that
 * flag and starts the Move coroutine, which reveals the text one character at a time and holds it
 * for four seconds. Update_Check, called from inside Move, ends the coroutine early when Stop is
 * called or when a new line has been chosen. The boolean fields are the shared state that
 * coordinates these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Commentary : MonoBehaviour
{
    public enum eCondition_EJ
    {
        None = 0,
        Distance_NewRecord,                // 距離の最高記録更新
        ZeroSkip_FiveTimesInARow,          // ZeroSkip五連勝
        OneSkip_FiveTimesInARow,           // OneSkip五連勝
        TwoSkip_FiveTimesInARow,           // TwoSkip五連勝
        PlayStart,                         // プレイ開始
        Pass_Hawai,                        // HAWAIエリア 通過
        Pass_USA,                          // USAエリア 通過
        Pass_BRA,                          // BRAエリア 通過
        Pass_AFC,                          // AFCエリア 通過
        Pass_ESP,                          // ESPエリア 通過
        Pass_ITA,                          // ITAエリア 通過
        Pass_UKG,                          // UKGエリア 通過
        Pass_RUS,                          // RUSエリア 通過
        Pass_IND,                          // INDエリア 通過
        Pass_NPA,                          // NPAエリア 通過
        Pass_CHA,                          // CHAエリア 通過
        ItemGet,                           // アイテム回収
        HitMan,                            // 男に引っかかる
        MissCatchBar,                      // グラインドバーでミス
        OffScroll,                         // 画面外に待機
        OneRoundTheWorld,                  // 1周達成
        RoundTheWorlds,                    // 周回を達成
    }

    public enum eCondition_BP
    {
        None = 0,
        OverTake_30Men,                    // 前の男たちを30人追い越す
        Distance_NewRecord,                // 距離の最高記録更新
        Dead_First,                        // アオガエルに引っかかって死亡
        GameOver,                          // GAME OVER時
        ReStart,                           // 「今回はここまで！」後のゲーム再開
        ItemGet,                           // アイテム回収
        ItemMissGet,                       // アイテム取り逃し
        AttackEnemy,                       // 男を倒す
        PlayStart,                         // プレイ開始
        Pass_CHA,                          // CHAエリア 通過
        Pass_NPA,                          // NPAエリア 通過
        Pass_IND,                          // INDエリア 通過
        Pass_RUS,                          // RUSエリア 通過
        Pass_UKG,                          // UKGエリア 通過
        Pass_ITA,                          // ITAエリア 通過
        Pass_ESP,                          // ESPエリア 通過
        Pass_AFC,                          // AFCエリア 通過(未プレイ)
        Pass_BRA,                          // BRAエリア 通過(未プレイ)
        Pass_USA,                          // USAエリア 通過
        Pass_Hawai,                        // HAWAIエリア 通過
    }
    public enum ePriority
    {
        Low,
        Normal,
        High,
        Maximum
    }
    /// <summary>
    /// Seconds between revealing each character in Move. At 0.045, a 20-character line takes 0.9
    /// seconds to type.
    /// </summary>
    public float s_fInterval = 0.045f;
    /// <summary>
    /// Maps each zone to the condition number of its "pass" line for each game mode; it is filled
    /// in the constructor and read by Passzone_Get.
    /// </summary>
    private Dictionary<def.eGameMode, Dictionary<def.eZone, int>> s_Comment_Zone;

    /// <summary>
    /// The last condition and text index chosen, both -1 after Init. They are used to avoid
    /// repeating a line, and Move checks the condition when it finishes.
    /// </summary>
    public int s_nCondition;
    public int s_nTextType;
    /// <summary>
    /// Priority of the current line. A new line is refused only when a line is active and this
    /// value is higher, so equal priority replaces.
    /// </summary>
    public int s_nPriority;
    private string s_ShowText;
    /// <summary>
    /// s_bCommentary means a line is waiting or being shown, s_bMoving means Move is running, and
    /// s_bUpdate tells a running Move to quit so it can restart with new text.
    /// </summary>
    public bool s_bCommentary;
    public  bool s_bStop;
    public bool s_bMoving;
    public bool s_bUpdate;

    public GameObject parent;

    private static Commentary c_Instance;

    /// <summary>
    /// Returns the existing instance if there is one. Otherwise it instantiates the prefab under
    /// p_Parent and initialises it, which leaves it stopped.
    /// </summary>
    static public Commentary Create( GameObject p_Parent )
    {
        if( c_Instance != null )
        {
            return c_Instance;
        }

        GameObject rc = ResourceManager.PrefabLoadAndInstantiate( "Prefabs/Commentary", ResourceManager.eGroup.EXTERNAL, Vector3.zero );

		GameUtils.AttachChild( p_Parent, rc );
		
        c_Instance = rc.GetComponent<Commentary>();
        c_Instance.Init();
        c_Instance.parent = p_Parent;

        return c_Instance;
    }

    /// <summary>
    /// The values are eCondition numbers. In both modes zone A maps to Pass_Hawai (20 in
    /// eCondition_BP, 6 in eCondition_EJ) and zone K maps to Pass_CHA (10 and 16), matching the
    /// opposite area orders of the two enums.
    /// </summary>
    public Commentary()
    {
        s_Comment_Zone = new Dictionary<def.eGameMode, Dictionary<def.eZone, int>>()
        {
            {
                def.eGameMode.Burarinpic,
                new Dictionary<def.eZone, int>()
                {
                    { def.eZone.A, 20 },
                    { def.eZone.B, 19 },
                    { def.eZone.C, 18 },
                    { def.eZone.D, 17 },
                    { def.eZone.E, 16 },
                    { def.eZone.F, 15 },
                    { def.eZone.G, 14 },
                    { def.eZone.H, 13 },
                    { def.eZone.I, 12 },
                    { def.eZone.J, 11 },
                    { def.eZone.K, 10 },
                }
            }
            ,
            {
                def.eGameMode.EndlessJourney,
                new Dictionary<def.eZone, int>()
                {
                    { def.eZone.A, 6 },
                    { def.eZone.B, 7 },
                    { def.eZone.C, 8 },
                    { def.eZone.D, 9 },
                    { def.eZone.E, 10 },
                    { def.eZone.F, 11 },
                    { def.eZone.G, 12 },
                    { def.eZone.H, 13 },
                    { def.eZone.I, 14 },
                    { def.eZone.J, 15 },
                    { def.eZone.K, 16 },
                }
            },
        };
    }

    /// <summary>
    /// The UILabel is looked up with GetComponent on every access; Move and Commentary_Show use it
    /// for text and font size.
    /// </summary>
    public UILabel Commentary_Label
    {
        get
        {
            return gameObject.GetComponent<UILabel>();
        }
        set
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            label = value;
        }
    }

    void Start()
    {
        
    }
    
    /// <summary>
    /// Returns the pass-line condition for a zone. Ranking uses the Endless Journey table, and a
    /// zone missing from the table raises KeyNotFoundException.
    /// </summary>
    public int Passzone_Get( int p_nZoneNum )
    {
        if( def.isBurarinpic )
        {
            p_nZoneNum = mapManager.BPZoneNum_Get( p_nZoneNum );
        }

        var a_Mode = def.isEndlessJourney || def.isRanking ? def.eGameMode.EndlessJourney : def.eGameMode.Burarinpic;

        return s_Comment_Zone[a_Mode][(def.eZone)p_nZoneNum];
    }

    static public Commentary instance
    {
        get
        {
            return c_Instance;
        }
        set
        {
            c_Instance = value;
        }
    }
    /// <summary>
    /// Starts stopped with no previous line, so nothing plays until Resume is called.
    /// </summary>
    public void Init()
    {
        s_nCondition = -1;
        s_nTextType  = -1;
        s_nPriority = 0;
        s_bCommentary = false;
        s_bMoving = false;
        s_bUpdate = false;
        s_bStop = true;
    }

    void Update()
    {
        if( s_bStop )
        {
            return;
        }
        // While idle, each frame has a 1 in 100 chance of showing a "None" filler line at priority
        // 0, which any later line can replace.
        if( !s_bCommentary )
        {
            int iRandNum = UnityEngine.Random.Range( 0, 100 );
            if( iRandNum == 0 )
            {
                if( def.isEndlessJourney || def.isRanking )
                {
                    Commentary_Show( (int)eCondition_EJ.None, 0 );
                }
                else if( def.isBurarinpic )
                {
                    Commentary_Show( (int)eCondition_BP.None, 0 );
                }
            }
        }

        // s_bMoving is set before the coroutine starts, so only one Move runs at a time.
        if( s_bCommentary && !s_bMoving )
        {
            s_bMoving = true;
            StartCoroutine( "Move" );
        }
    }

    /// <summary>
    /// Reveals one more character of s_ShowText each interval, then holds the full text for four
    /// seconds. If Update_Check fires at any point, Move ends at once. When it fired because new
    /// text was chosen, s_bCommentary is still true, so the next Update starts a fresh Move on the
    /// new text.
    /// </summary>
    public IEnumerator Move()
    {
        int iCount = 1;

        while( iCount <= s_ShowText.Length )
        {
            string a_Str = s_ShowText.Substring( 0, iCount );
            Commentary_Label.text = a_Str;
            yield return new WaitForSeconds( s_fInterval );

            iCount++;

            if( Update_Check() )
            {
                yield break;
            }
        }

        float fTime = 0.0f;
        while( fTime < 4.0f )
        {
            fTime += Time.deltaTime;

            if( Update_Check() )
            {
                yield break;
            }

            yield return 0;
        }
        yield return 0;

        // After these failure lines, commentary stays silent until Resume. They are Endless Journey
        // conditions, so Burarinpic's lines of the same numbers do not stop it.
        if( ( def.isEndlessJourney || def.isRanking )
         && ( s_nCondition == (int)eCondition_EJ.HitMan
         || s_nCondition == (int)eCondition_EJ.MissCatchBar
         || s_nCondition == (int)eCondition_EJ.OffScroll ) )
        {
            s_bStop = true;
        }
        
        // Clearing both flags lets Update start the idle filler lines again.
        s_bCommentary = false;
        s_bMoving = false;
    }

    /// <summary>
    /// コメンタリーテキスト取得
    /// </summary>
    public string CommentaryText_Get( int p_nCondition, string p_ItemName )
    {
        // The JSON file is loaded and parsed on every call. It is indexed by mode string, then by
        // condition number, then by lowercase language, giving a list of alternative lines.
        TextAsset jsonFile = Resources.Load( "Texts/commentaryData" ) as TextAsset;
        JSONObject commentaryData = new JSONObject( jsonFile.ToString() );
        string strGameMode = def.GameMode_GetString();
        string strLanguage = def.Language_GetString().ToLower();

        // 同条件で同じテキストにならないように
        int iCount = commentaryData[strGameMode][p_nCondition][strLanguage].Count;
        int iTextIndex = UnityEngine.Random.Range( 0, iCount );
        // Repeats the choice when it matches the previous line of the same condition. For example,
        // with 3 alternatives and index 1 drawn twice in a row, the pick is made from {0, 2}.
        if( s_nCondition == p_nCondition && s_nTextType == iTextIndex && iCount > 1 )
        {
            var list = new List<int>();
            for( int i = 0; i < iCount; i++ )
            {
                if( i == iTextIndex )
                {
                    continue;
                }
                list.Add( i );
            }
            iTextIndex = list[UnityEngine.Random.Range( 0, list.Count )];
        }
        string strComment = commentaryData[strGameMode][p_nCondition][strLanguage][iTextIndex].str;
        s_nCondition = p_nCondition;
        s_nTextType = iTextIndex;

        if( strComment.Contains( "<name>" ) )
        {
            strComment = strComment.Replace( "<name>", UserProfile.s_UserName );
        }
        if( strComment.Contains( "<beloved>" ) )
        {
            strComment = strComment.Replace( "<beloved>", UserProfile.s_Darling );
        }
        if( strComment.Contains( "<birthday>" ) )
        {
            // Outside Japanese the birthday reads month/day, so month 4 and day 12 give "4/12".
            string format = (!def.isJapanese ? "{0}/{1}" : "{0}月{1}日");
            string strBirthday = string.Format( format, UserProfile.s_BirthDay_Month, UserProfile.s_BirthDay_Day );
            strComment = strComment.Replace( "<birthday>", strBirthday );
        }
        if( strComment.Contains( "<hometown>" ) )
        {
            strComment = strComment.Replace( "<hometown>", UserProfile.s_HomeTown );
        }
        if( strComment.Contains( "<rival>" ) )
        {
            strComment = strComment.Replace( "<rival>", UserProfile.s_Rival );
        }
        if( strComment.Contains( "<item>" ) )
        {
            strComment = strComment.Replace( "<item>", p_ItemName );
        }

        // If Move is already typing a line, this flag makes it stop and restart on the new text.
        if( s_bMoving )
        {
            s_bUpdate = true;
        }

        return strComment;
    }

    /// <summary>
    /// コメンタリーテキスト表示
    /// </summary>
    public void Commentary_Show( int p_nCondition, int p_nPriority = 1, string p_ItemName = "" )
    {
        // An active line with a higher priority blocks the new one, and its text is left
        // unchanged.
        if( s_bCommentary && s_nPriority > p_nPriority )
        {
            return;
        }

        s_ShowText = CommentaryText_Get( p_nCondition, p_ItemName );

        // 文字数で文字サイズ調整
        int nSize = Mathf.FloorToInt( Commentary_Label.localSize.x / (s_ShowText.Length / (def.c_Language != def.eLanguage.English ? 1f : 1.5f)) );
        if( nSize > 28 )
        {
            nSize = 28;
        }
        Commentary_Label.fontSize = nSize;

        s_nPriority = p_nPriority;

        // Any iTween component on this object is destroyed before the new line starts.
        if( (GetComponent<iTween>()) )
        {
            Destroy( GetComponent<iTween>() );
        }

        s_bCommentary = true;
    }

    /// <summary>
    /// コメンタリー再開
    /// LTで死んでStopした後、プレイキャラが森林ゾーンへの飛躍を開始したらResume()を呼ぶようにする。
    /// </summary>
    public void Resume()
    {
        s_bStop = false;
    }

    /// <summary>
    /// オートパイロットゾーンなどはコメンタリーを流さないようにするため用。
    /// 汎用的ではないので、要注意
    /// </summary>
    public void Stop()
    {
        s_bStop = true;
    }

    public void Clear()
    {
        // Only the label text is emptied; the flags stay as they are, so a running Move keeps
        // writing.
        Commentary_Label.text = string.Empty;
    }

    /// <summary>
    /// Stopしてたら、切り上げる or Moveのすぐ抜けるようにする。
    /// </summary>
    public bool Update_Check()
    {
        if( s_bStop )
        {
            // The line is cut short, so after Resume the next line can start.
            s_bCommentary = false;
            s_bMoving = false;
            return true;
        }

        // New text was chosen while Move was running. Clearing s_bMoving lets Update restart Move,
        // and s_bCommentary stays true.
        if( s_bUpdate )
        {
            s_bMoving = false;
            s_bUpdate = false;

            return true;
        }

        return false;
    }
}
