/*
 * Runs a paged ranking screen. On start it shows only a preliminary label when ranking is off;
 * otherwise it fills the player's own entry from PlayerPrefs and shows the first page. Each screen
 * in ScreenList is built the first time it is shown, and its mode picks the window sprite and
 * which own-record panel is visible. SendAndUpload sends the score, then fetches the ranking,
 * stores the returned own rank and passes the result to the first screen; either failure opens an
 * error window under uiRoot. m_bTouch is cleared while a page change or name edit runs, so button
 * presses are ignored until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ranking : MonoBehaviour
{
	private const int TOPRANKING_NUM = (100);
	private const int MYRANKING_NUM = (20);
	public enum eType{
		MyRanking_EJ,
		TopRanking_EJ,
		
		MyRanking_BP,
		TopRanking_BP,
	}
	public enum eButton{
		Page,
		NameEdit,
	}
	public const string OK = "OK";
	public const string NG = "NG";
	public UISprite window_sprite;
	
	[SerializeField] int m_nPageNo;
	[SerializeField] int m_nPageMax;
	public RankingData MyData_EJ;
	public RankingData MyData_BP;
	public UILabel preliminary_label;
	public List<ScreenData> ScreenList;
	public GameObject uiRoot;
	
	public bool m_bTouch;
	
	IEnumerator Start()
	{
		preliminary_label.gameObject.SetActive(!def.c_bRanking);
		if (!def.c_bRanking)
			yield break;
		
		yield return StartCoroutine(Init());
	}
	
	/// <summary>
	/// The rank key is set to "-" only when it is missing, so a rank saved by an earlier upload
	/// survives. Name and distance are overwritten on every call from the current profile and best
	/// record.
	/// </summary>
	public IEnumerator Init()
	{
		m_bTouch = false;
		
		// With a maximum of 1, PageDidPush computes (0 + 1) % 1 = 0, so the page stays at 0.
		m_nPageMax = 1;
		
		if(!PlayerPrefs.HasKey(ScreenList[0].keyData + "_MyRank")){
			PlayerPrefs.SetString(ScreenList[0].keyData    + "_MyRank", "-");
		}
		
		PlayerPrefs.SetString(ScreenList[0].keyData    + "_MyName", UserProfile.s_UserName);
		PlayerPrefs.SetString(ScreenList[0].keyData    + "_MyMile", RecordData.s_nLongDistance_Best_Ranking.ToString());
		
		var rank = PlayerPrefs.GetString(ScreenList[0].keyData    + "_MyRank");
		var name = PlayerPrefs.GetString(ScreenList[0].keyData    + "_MyName");
		var mile = PlayerPrefs.GetString(ScreenList[0].keyData    + "_MyMile");
		MyData_EJ.Init(0,rank,name,mile);
		
		m_nPageNo = 0;
		window_sprite.spriteName = "window_orig";
		MyData_EJ.Draw();
		MyData_EJ.gameObject.SetActive(true);
		MyData_BP.gameObject.SetActive(false);
		
		yield return StartCoroutine(PageChange());
		
		m_bTouch = true;
		
		yield return 0;
	}
	
	public IEnumerator UpLoad(System.Action<bool, JSONObject> p_CompletedCallback = null)
	{
		yield return StartCoroutine(SendScore.instance.UpLoad(p_CompletedCallback));
	}
	
	public IEnumerator SendAndUpload()
	{
		// 自分の記録送信
		bool bSuccess = false;
		// Send reports its result through the callback, and the flag is read after the nested
		// coroutine has finished.
		yield return StartCoroutine(SendScore.instance.Send((bool p_Success) => { bSuccess = p_Success; }));
		if (!bSuccess)
		{
			Error();
			yield break;
		}
		
		// ランキング更新
		bool bWait = true;
		// The flag is reset so that the result of Send does not carry over into the upload check.
		bSuccess = false;
		// UpLoad reports through a callback, so bWait stays true until the callback runs, and the
		// loop below polls once per frame until then.
		yield return UpLoad((bool p_bSuccess, JSONObject p_Result) =>
		{
			bSuccess = p_bSuccess;
			
			if (bSuccess)
			{
				{
					// The server's "myrank" string replaces the stored rank. Name and distance are
					// refreshed and read back, so the own-record panel and the first screen
					// reflect the same upload.
					PlayerPrefs.SetString(ScreenList[0].keyData + "_MyRank", p_Result["myrank"].str);
					PlayerPrefs.SetString(ScreenList[0].keyData + "_MyName", UserProfile.s_UserName);
					PlayerPrefs.SetString(ScreenList[0].keyData + "_MyMile", RecordData.s_nLongDistance_Best_Ranking.ToString());
					
					var rank = PlayerPrefs.GetString(ScreenList[0].keyData + "_MyRank");
					var name = PlayerPrefs.GetString(ScreenList[0].keyData + "_MyName");
					var mile = PlayerPrefs.GetString(ScreenList[0].keyData + "_MyMile");
					MyData_EJ.Init(0, rank, name, mile);
					MyData_EJ.Draw();
					
					ScreenList[0].DataAdd(p_Result);
				}
			}
			
			bWait = false;
		});
		while (bWait) { yield return 0; }
		if (!bSuccess)
		{
			Error();
			yield break;
		}
	}
	
	/// <summary>
	/// Builds the error window the same way as the parameterless Error.
	/// </summary>
	public void Error(WWW p_WWW)
	{
		var prefab = defSystem.c_PrefabPath + "wnd_error";
		GameObject go = ResourceManager.PrefabLoadAndInstantiate(prefab, ResourceManager.eGroup.EXTERNAL, Vector3.zero);
		GameUtils.AttachChild(uiRoot, go.gameObject);
	}
	
	public void onButtonDidPush ( GameObject p_Sender )
	{
		if(!m_bTouch)
			return;
		// A sender without GeneralData yields -1, which matches no eButton case, so the press does
		// nothing.
		var data = p_Sender.GetComponent<GeneralData>();
		var type = -1;
		if ( data != null )
		{			
			type = data.intValue;
		}
		switch((eButton)type)
		{
		case eButton.Page:
			SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
			PageDidPush();
			break;
		case eButton.NameEdit:
			StartCoroutine( UserNameDidPush() );
			break;
		}
	}
	
	public void PageDidPush()
	{
		if (!def.c_bRanking) return;
		
		m_nPageNo++;
		// The modulo wraps past the last page back to 0; with 3 pages, 2 becomes (2 + 1) % 3 = 0.
		m_nPageNo %= m_nPageMax;
		
		StartCoroutine(PageChange());
	}
	
	public IEnumerator PageChange()
	{
		m_bTouch = false;
		
		var screen = ScreenList[m_nPageNo];
		// Modes other than these two leave the sprite and panels as they were.
		if (screen.mode == def.eGameMode.EndlessJourney)
		{
			window_sprite.spriteName = "window_orig";
			MyData_EJ.Draw();
			MyData_EJ.gameObject.SetActive(true);
			MyData_BP.gameObject.SetActive(false);
		}
		else if(screen.mode == def.eGameMode.Burarinpic)
		{
			window_sprite.spriteName = "window_orig_e";
			MyData_BP.Draw();
			MyData_EJ.gameObject.SetActive(false);
			MyData_BP.gameObject.SetActive(true);
		}
		
		yield return StartCoroutine(PageCreate());
		
		// A screen is shown only when its own nPageNo equals the index used to pick it above.
		foreach (var page in ScreenList)
		{
			if (page.nPageNo == m_nPageNo)
				page.gameObject.SetActive(true);
			else
				page.gameObject.SetActive(false);
		}
		
		m_bTouch = true;
		
		yield return 0;
	}
	
	public IEnumerator PageCreate()
	{
		var screen = ScreenList[m_nPageNo];
		// bCreate limits Create to one run per screen.
		if (!screen.bCreate)
		{
			yield return StartCoroutine(screen.Create());
		}
		
		yield return 0;
	}
	
	public void Error()
	{
		var prefab = defSystem.c_PrefabPath + "wnd_error";
		GameObject go = ResourceManager.PrefabLoadAndInstantiate(prefab, ResourceManager.eGroup.EXTERNAL, Vector3.zero);
		GameUtils.AttachChild(uiRoot, go.gameObject);
	}
	
	public IEnumerator UserNameDidPush()
	{
		m_bTouch = false;
		
		string name = PlayerPrefs.GetString("UserName");
		
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(name);
		// The keyboard is polled each frame. Text over NAME_INPUT_MAX is trimmed inside the
		// keyboard itself, so with a limit of 8 a ninth character is removed on the next frame.
		while (!keyboard.done)
		{
			if(keyboard.text.Length <= UserProfile.NAME_INPUT_MAX)
			{
				name = keyboard.text;
			}
			else
			{
				keyboard.text = keyboard.text.Substring(0,UserProfile.NAME_INPUT_MAX);
			}
			yield return 0;
		}
		// An empty result, or a cancelled keyboard, leaves the name unchanged and reopens input.
		if (!keyboard.wasCanceled && !string.IsNullOrEmpty(keyboard.text))
			name = keyboard.text.Substring(0, Mathf.Min(keyboard.text.Length, UserProfile.NAME_INPUT_MAX));
		else
		{
			m_bTouch = true;
			yield break;
		}
		
		// After the stored name is updated, the label of whichever scene root exists is changed;
		// if neither exists, only the ranking panel shows the new name.
		UserProfile.UserName_Update(name);
		
		if (GameObject.Find("scn_title"))
		{
			var namelabel = GameObject.Find("scn_title").GetComponent<scn_title>().userName;
			namelabel.text = name;
		}
		else if (GameObject.Find("scn_game"))
		{
			var namelabel = GameObject.Find("scn_game").GetComponent<scn_game>().username_label;
			namelabel.text = name;
		}
		
		MyData_EJ.m_NickName = name;
		MyData_EJ.name_label.text = name;
		MyData_EJ.Draw();
		
		// The short wait keeps touches disabled briefly after the edit.
		yield return new WaitForSeconds(0.5f);
		
		m_bTouch = true;
	}
}
