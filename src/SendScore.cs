/*
 * Talks to a ranking server over HTTP using Unity's WWW class from one persistent component. Send
 * and UpLoad each first run UserID_Get when def.c_bGetUserID is false, and stop if that fails.
 * They then build a query URL and pass it to WWWPost, which polls the request each frame until a
 * timeout and hands back the finished WWW or null. Send is throttled: it sets a static wait that
 * Update counts down, and canSendScore stays false until that wait reaches zero. UpLoad parses the
 * reply as JSON and reports whether its "response" field equals OK, along with the parsed object.
 */
using UnityEngine;
using System.Collections;
using System;

public class SendScore : MonoBehaviour
{
	//===================================================
	// constant / static
	//===================================================
	private const string GAME_ID = "untei_ra";//ranking game id
	/// <summary>
	/// Read again on every access, so the RANKING_SERVER_URL environment variable overrides the
	/// built-in base whenever it is set.
	/// </summary>
	private static string URL_BASE					{ get{ return Environment.GetEnvironmentVariable("RANKING_SERVER_URL") ?? "https://www.ranking-server.example/wePr2gut/"; } }	//基本パス
	private static string URL_GetUserID				{ get{ return URL_BASE + "getuserid.php"; } }		//ユーザーIDを取得
	private static string URL_SENDRANKING			{ get{ return URL_BASE + "sendranking.php?"; } }	// ランキング取得/送信処理

	public const string OK						= "OK";		//OK
	public const string NG						= "NG";		//NG

	/// <summary>
	/// Seconds that each Send blocks the next one; static, so the wait is shared by every instance.
	/// </summary>
	private	static float	s_fSendWaitMax				= 30.0f;	//最大送信間隔
	/// <summary>
	/// Holds the remaining wait in seconds rather than the time elapsed; zero or less means a send
	/// is allowed.
	/// </summary>
	private static float	s_fSendElapsedTime			= 0.0f;		//前回送信からの経過時間

	private static SendScore s_Instance;
//===================================================
// property
//===================================================
	//================================
	// 送信可能状態か
	//================================
	public static bool canSendScore
	{
		get{ return s_fSendElapsedTime <= 0.0f ? true : false; }
	}
	//================================
	// 作成
	//================================
	public static SendScore Create()
	{
		GameObject obj = new GameObject("sendscore");
		// Each call makes a new GameObject and replaces the stored instance.
		s_Instance = obj.AddComponent<SendScore>();
		s_Instance.Init();

		return s_Instance;
	}
	//================================
	// インスタンスを取得
	//================================
	public static SendScore instance
	{
		get{
			if(s_Instance == null)
				Create();
			return s_Instance;
		}
		set
		{
			s_Instance = value;
		}
	}
	public void Init()
	{
		// Keeps the object across scene loads, so coroutines started on it are not cut off by a
		// scene change.
		DontDestroyOnLoad(gameObject);
	}
	//================================
	// 毎フレーム処理
	//================================
	private void Update()
	{
		//送信できないなら待機時間を減らす
		if(!canSendScore)
		{
			// Counts down in game time. For example, after Send sets 30, the countdown takes about
			// 1800 frames at 60 fps.
			s_fSendElapsedTime -= Time.deltaTime;

			//待機時間超えたら経過時間は0にする
			if(canSendScore)
				s_fSendElapsedTime = 0.0f;
		}
	}
	//================================
	// 送信
	//================================
	public IEnumerator Send(System.Action<bool> p_ResultCallback)
	{
		//送信できない場合は行わない
		if(!canSendScore) yield break;
		// Set before any network work, so a failed or timed-out send still blocks the next send
		// for the full wait.
		s_fSendElapsedTime = s_fSendWaitMax;

		//ユーザーIDを取っていない
		if(!def.c_bGetUserID)
		{
			// Only the failure callback clears this flag; reaching the end of UserID_Get without a
			// call means the id was stored.
			bool a_bSuccess = true;

			// A failed id fetch ends the send, and is reported when a result callback was given.
			yield return StartCoroutine(UserID_Get(() =>{
				a_bSuccess = false;
			}));

			if(!a_bSuccess)
			{
				if(p_ResultCallback != null)
					p_ResultCallback.Invoke(false);
				yield break;
			}
		}

		//アクセス先のURL
		string a_URL = ConnectStr( URL_SENDRANKING,
						 "gid=" + GAME_ID + "&",						//idを送る
						 "uid=" + def.c_UserID + "&",					//プレイヤーIDを送る
						 "sc=" + RecordData.s_nLongDistance_Best_Ranking.ToString() + "&",		//点数を送る
						 "name=" + WWW.EscapeURL(UserProfile.s_UserName)		//名前を送る
						 );

		WWW a_WWW = null;
		// The lambda captures the local variable so the result survives the nested coroutine;
		// a_WWW stays null when the request timed out.
		yield return StartCoroutine(WWWPost(a_URL, (WWW p_WWW)=>{ a_WWW = p_WWW; }));

		//送信リスポンス
		if(p_ResultCallback != null)
		{
			// Success when the request ended in time and error is empty, or is the literal text "Null".
			bool a_bSuccess = (a_WWW != null && (a_WWW.error == "Null" || string.IsNullOrEmpty(a_WWW.error))) ? true : false;
			p_ResultCallback.Invoke(a_bSuccess);
		}
	}
	//================================
	// JSON用文字列
	//================================
	public static string unicodeB2S(string inStr)
	{
		// In C# this literal is the two characters backslash and u, the prefix of a JSON-style
		// escape.
		string AHEAD = "\\u";

		if (inStr.IndexOf(AHEAD) < 0)
		{
			return inStr;
		}

		// The text before the first escape, and after each escape's four hex digits, is plain.
		string[] pieces = inStr.Split(new string[] { AHEAD }, StringSplitOptions.None);
		string outStr = pieces[0];

		for(int i = 1; i < pieces.Length; i++)
		{
			// Empty pieces come from two escapes in a row or a trailing prefix, and add nothing.
			if (pieces[i].Length < 1)
			{
				continue;
			}

			int charCode = 0;
			try
			{
				// A piece shorter than four characters, or one that is not hex, throws, and the
				// catch drops that whole piece, including its tail text.
				charCode = int.Parse(pieces[i].Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
				string s = System.Convert.ToChar(charCode).ToString();
				outStr += s + pieces[i].Substring(4);
			}
			catch (System.Exception)
			{
			}
		}

		return outStr;
	}
	//--------------------------
	// 文字列を一つのテキストに
	//--------------------------
	public string ConnectStr(params string[] strs)
	{
		string text = string.Empty;
		// Joins the parts in argument order with no separator, so each caller supplies its own
		// "&".
		foreach(string str in strs) text += str;
		return text;
	}
	//================================
	// アップロード（ランキングデータ取得）
	//================================
	public IEnumerator UpLoad(System.Action<bool, JSONObject> p_CompletedCallback = null)
	{
		//ユーザーIDを取っていない
		if(!def.c_bGetUserID)
		{
			// The failure callback has already reported to the caller, so this flag only ends the
			// coroutine.
			bool a_bBreak = false;

			//ユーザーIDを取得する
			yield return StartCoroutine(UserID_Get(()=>{
				a_bBreak = true;
				if(p_CompletedCallback != null)
					p_CompletedCallback.Invoke(false, null);
			}));

			if(a_bBreak)
				yield break;
		}

		//アクセス先のURL
		string a_URL = URL_BASE + "getranking.php?";
		a_URL += "gid=" + GAME_ID + "&";				//idを送る
		a_URL += "uid=" + def.c_UserID + "&";			//プレイヤーIDを送る
		a_URL += "md=200";

		WWW a_WWW = null;
		yield return StartCoroutine(WWWPost(a_URL, (WWW p_WWW)=>{ a_WWW = p_WWW; }));

		// && binds tighter than ||, so the request fails when it timed out or when its error is
		// neither "Null" nor empty.
		if(a_WWW == null || a_WWW.error != "Null" && !string.IsNullOrEmpty(a_WWW.error))
		{
			if(p_CompletedCallback != null)
				p_CompletedCallback.Invoke(false, null);
			yield break;
		}
		JSONObject obj = new JSONObject(a_WWW.text, -2, false, false);

		//送信リスポンス
		string a_Res = obj["response"].str;
		// Any value other than exactly "OK" counts as failure, but the parsed object is still
		// passed to the callback.
		bool a_Success = a_Res == OK ? true : false;

		if(p_CompletedCallback != null)
			p_CompletedCallback.Invoke(a_Success, obj);
	}
	//================================
	// ユーザーID取得
	//================================
	public IEnumerator UserID_Get(Action p_FailedCallback)
	{
		//アクセス先のURL
		string a_URL = URL_GetUserID;

		WWW a_WWW = null;
		yield return StartCoroutine(WWWPost(a_URL, (WWW p_WWW)=>{ a_WWW = p_WWW; }));

		if(a_WWW == null || a_WWW.error != "Null" && !string.IsNullOrEmpty(a_WWW.error))
		{
			p_FailedCallback.Invoke();
			yield break;
		}

		//取得したデータから変数を取得
		JSONObject obj = new JSONObject(a_WWW.text, -2, false, false);

		//送信リスポンス
		string a_Response = obj["response"].str;

		//成功
		if(a_Response == OK)
		{

			// Stored globally, so later Send and UpLoad calls skip the id fetch.
			def.c_UserID = obj["uid"].str;
			def.c_bGetUserID = true;
		}
		//失敗
		else
		{
			// A reply that parses but is not OK is reported the same way as a network failure.
			p_FailedCallback.Invoke();
			yield break;
		}
	}
	//================================
	// WWWによるPostを行う
	//================================
	public IEnumerator WWWPost(string p_URL, Action<WWW> p_Callback, float p_fTimeOut = 10.0f)
	{
		// Only a URL is given, so no form body is attached to the request.
		WWW a_WWW = new WWW(p_URL);

		float a_fTime = 0.0f;

		//タイムアウトで通信終了
		while(a_fTime < p_fTimeOut && (a_WWW.error == "Null" ||  string.IsNullOrEmpty(a_WWW.error)) && a_WWW.progress < 1.0f)
		{
			// Uses scaled frame time, so Time.timeScale stretches or shrinks the timeout.
			a_fTime += Time.deltaTime;
			yield return 0;
		}

		// A request that has not ended in time is stopped and handed on as null.
		if(!a_WWW.isDone)
		{
			// Stops the unfinished request, and the callback receives null in its place.
			a_WWW.Dispose();
			a_WWW = null;
		}

		// Waits one more frame before handing over the result.
		yield return 0;
		p_Callback(a_WWW);
	}
}
