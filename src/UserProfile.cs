/*
 * Holds five user profile fields (name, hometown, birthday month and day, darling, rival) in
 * static strings backed by PlayerPrefs, and drives a window that edits them with the touch-screen
 * keyboard. Create instantiates the window prefab and calls Profile_Update, which loads each
 * stored value through its _Update setter and then fills in language-dependent defaults. Start
 * later copies the statics into the labels. A button press reaches onButtonDidPush, which starts
 * one edit coroutine; that coroutine mirrors the keyboard text into its label, clamps its length,
 * validates or defaults the result and saves it through the same _Update setter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserProfile : MonoBehaviour
{
	/// <summary>
	/// onButtonDidPush matches these values against the intValue of the pressed button's
	/// GeneralData, so the integers 0 to 4 set on the buttons must keep this order.
	/// </summary>
	public enum eButton
	{
		UserName = 0,
		HomeTown,
		BirthDay,
		Darling,
		Rival
	};
	//*********************************************
	//static
	public static string s_UserName;
	/// <summary>
	/// These statics are the in-memory copy shared by every instance and by Profile_Update. The
	/// _Update setters keep them in step with the PlayerPrefs keys of the same name, while defaults
	/// are assigned only in memory.
	/// </summary>
	public static string s_HomeTown;
	public static string s_BirthDay_Month;
	public static string s_BirthDay_Day; 
	public static string s_Darling;
	public static string s_Rival;

	/// <summary>
	/// NAME_INPUT_MAX caps the text fields in the edit coroutines at 6 characters, and
	/// BIRTHDAY_INPUT_MAX caps each birthday part at 2 characters.
	/// </summary>
	public const int	INPUT_MAX					= 6;	
	public const int	NAME_INPUT_MAX				= 6;	
	public const int	BIRTHDAY_INPUT_MAX			= 2;

	/// <summary>
	/// Profile_Update compares against these defaults as well as assigning them, so a stored name
	/// equal to either language's default is treated as unset and follows the current language.
	/// </summary>
	const string	DEFAULT_NAME_JP				= "ジョン・ドゥ";

	const string	DEFAULT_NAME_EN				= "J.D.";

	//*********************************************
	public bool		m_bTouch = false;

	/// <summary>
	/// Labels are assigned in the prefab, except the two static birthday labels, which Start looks
	/// up under the active birthday_j or birthday_e child.
	/// </summary>
	[SerializeField]
	public UILabel username_label;
	[SerializeField]
	public UILabel hometown_label;
	[SerializeField]
	public static UILabel birthday_month_label;
	[SerializeField]
	public static UILabel birthday_day_label;
	[SerializeField]
	public UILabel darling_label;
	[SerializeField]
	public UILabel rival_label;

	/// <summary>
	/// Cast to TouchScreenKeyboardType for the name keyboard; it stays 0, the default text
	/// keyboard.
	/// </summary>
	int m_nKeyboardType = 0;

	//*********************************************
	public static UserProfile Create( GameObject p_Parent )
	{
		GameObject prefab = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "wnd_userprofile",ResourceManager.eGroup.EXTERNAL , Vector3.zero);
		UserProfile script = prefab.GetComponent<UserProfile>();

		// Unity defers the new instance's Start until later, so this runs first and the labels
		// filled in Start see the freshly loaded values.
		Profile_Update();

		return script;
	}
	//*********************************************
	//プロフィール更新
	public static void Profile_Update()
	{
		// 名前
		string user_name = PlayerPrefs.GetString("UserName");
		// UserName_Update ignores the empty string that PlayerPrefs.GetString returns for a
		// missing key, so a first run leaves s_UserName as it was; a stored value is written back
		// and saved again.
		UserName_Update(user_name);

		// とりあえずデフォルト設定がなかったので冗長だけどその場しのぎ
		if( string.IsNullOrEmpty(s_UserName) || s_UserName == DEFAULT_NAME_JP || s_UserName == DEFAULT_NAME_EN )
		{
			// An empty name or either default becomes the current language's default: a stored
			// "J.D." turns into the Japanese default when the language is Japanese, while a custom
			// name is left alone. The default is set only in memory, not saved.
			if( def.isJapanese )
			{
				s_UserName = DEFAULT_NAME_JP;
			}
			else if( def.isEnglish )
			{
				s_UserName = DEFAULT_NAME_EN;
			}
		}
	
		//-------------------------------------
		// 出身地
		string hometown = PlayerPrefs.GetString("HomeTown");
		HomeTown_Update(hometown);

		if( string.IsNullOrEmpty(s_HomeTown) || s_HomeTown == "日本" || s_HomeTown == "Unknown" )
		{
			
			if( def.isJapanese )
			{
				s_HomeTown = "日本";
			}
			else if( def.isEnglish )
			{
				s_HomeTown = "Unknown";
			}
		}

		//-------------------------------------
		// 誕生日
		string bd_mon = PlayerPrefs.GetString("BirthDay_Month");
		string bd_day = PlayerPrefs.GetString("BirthDay_Day");
		// BirthDay_Update applies nothing unless both parts are stored, so a lone month is
		// ignored, and the fallbacks below give 1 and 1 when the statics are still empty.
		BirthDay_Update(bd_mon,bd_day);
		
		if( string.IsNullOrEmpty(s_BirthDay_Month) )
		{
			s_BirthDay_Month = "1";
		}
		
		if( string.IsNullOrEmpty(s_BirthDay_Day) )
		{
			s_BirthDay_Day = "1";
		}

		//-------------------------------------
		// ダーリン
		string darling = PlayerPrefs.GetString("Darling");
		Darling_Update(darling);

		if( string.IsNullOrEmpty(s_Darling) || s_Darling == "お母さん" || s_Darling == "Mother" )
		{
			if( def.isJapanese )
			{
				s_Darling = "お母さん";
			}
			else if( def.isEnglish )
			{
				s_Darling = "Mother";
			}
		}
		
		//-------------------------------------
		// ライバル
		string rival = PlayerPrefs.GetString("Rival");
		Rival_Update(rival);

		if( string.IsNullOrEmpty(s_Rival) || s_Rival == "アイツ" || s_Rival == "Father" )
		{
			if( def.isJapanese )
			{
				s_Rival = "アイツ";
			}
			else if( def.isEnglish )
			{
				s_Rival = "Father";
			}
		}
	}

	// 名前
	public static void UserName_Update(string p_UserName)
	{
		if(string.IsNullOrEmpty(p_UserName))
		{
			return;
		}
		
		// Every accepted value is written to PlayerPrefs and saved at once; empty or null input
		// returns before touching the static or storage.
		s_UserName = p_UserName;
		PlayerPrefs.SetString("UserName",s_UserName);
		PlayerPrefs.Save();
	}
	
	// 出身地
	public static void HomeTown_Update(string p_HomeTown)
	{
		if(string.IsNullOrEmpty(p_HomeTown))
		{
			return;
		}
		
		s_HomeTown = p_HomeTown;
		PlayerPrefs.SetString("HomeTown",s_HomeTown);
		PlayerPrefs.Save();
	}
	
	// 誕生日
	public static void BirthDay_Update(string p_Month , string p_Day)
	{
		if(string.IsNullOrEmpty(p_Month) || string.IsNullOrEmpty(p_Day))
		{
			return;
		}
		
		s_BirthDay_Month = p_Month;
		s_BirthDay_Day = p_Day;

		PlayerPrefs.SetString("BirthDay_Month",s_BirthDay_Month);
		PlayerPrefs.SetString("BirthDay_Day",s_BirthDay_Day);

		PlayerPrefs.Save();
	}
	
	// ダーリン
	public static void Darling_Update(string p_Darling)
	{
		if(string.IsNullOrEmpty(p_Darling))
		{
			return;
		}
		
		s_Darling = p_Darling;

		PlayerPrefs.SetString("Darling",s_Darling);
		PlayerPrefs.Save();
	}
	
	// ライバル
	public static void Rival_Update(string p_Rival)
	{
		if(string.IsNullOrEmpty(p_Rival))
		{
			return;
		}
		
		s_Rival = p_Rival;

		PlayerPrefs.SetString("Rival",s_Rival);
		PlayerPrefs.Save();
	}
	//*********************************************
	// Use this for initialization
	void Start ()
	{
		username_label.text = s_UserName;
		hometown_label.text = s_HomeTown;
		darling_label.text = s_Darling;
		rival_label.text = s_Rival;

		// Only the birthday layout for the current language stays active, and its month_Label and
		// day_Label become the static labels that BirthDayDidPush edits.
		if(def.isJapanese)
		{
			Transform birthdayObj = this.transform.FindChild("birthday_j");
			birthday_month_label = birthdayObj.FindChild("month_Label").GetComponent<UILabel>();
			birthday_day_label = birthdayObj.FindChild("day_Label").GetComponent<UILabel>();
			birthdayObj.gameObject.SetActive(true);
			this.transform.FindChild("birthday_e").gameObject.SetActive(false);
		} else if(def.isEnglish) {
			Transform birthdayObj = this.transform.FindChild("birthday_e");
			birthday_month_label = birthdayObj.FindChild("month_Label").GetComponent<UILabel>();
			birthday_day_label = birthdayObj.FindChild("day_Label").GetComponent<UILabel>();
			birthdayObj.gameObject.SetActive(true);
			this.transform.FindChild("birthday_j").gameObject.SetActive(false);
		}

		birthday_month_label.text = s_BirthDay_Month;
		birthday_day_label.text = s_BirthDay_Day;
	}

	public IEnumerator UserNameDidPush()
	{

		// m_bTouch stays false for the whole edit, including the closing 0.5 second wait, and is
		// set true again on both the cancel path and the save path.
		m_bTouch = false;

		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(username_label.text,(TouchScreenKeyboardType)m_nKeyboardType);

		// While the keyboard is open, the label mirrors the typed text as long as it has at most 6
		// characters; longer text is cut back on the keyboard itself, and the label catches up on
		// the next frame.
		while (!keyboard.done) 
		{
			if(keyboard.text.Length <= NAME_INPUT_MAX)
			{
				username_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, NAME_INPUT_MAX);

			}
			yield return 0;
		}

		if(!keyboard.wasCanceled && !string.IsNullOrEmpty(keyboard.text))
		{
			// The final text is clamped again, e.g. "ABCDEFGH" gives "ABCDEF".
			username_label.text = keyboard.text.Substring(0,Mathf.Min(keyboard.text.Length, NAME_INPUT_MAX));
		}else{
			// Empty or cancelled input keeps the old name and returns early, skipping the save and
			// the title label update.
			username_label.text = s_UserName;
			m_bTouch = true;
			yield break;

		}

		UserName_Update(username_label.text);
		// This needs a scene object named scn_title with a scn_title component, whose userName
		// label is made to show the saved name.
		UILabel a_Label = GameObject.Find("scn_title").GetComponent<scn_title>().userName;
		a_Label.text = username_label.text;

		yield return new WaitForSeconds(0.5f);

		m_bTouch = true;
	}
	
	public IEnumerator HomeTownDidPush()
	{
		m_bTouch = false;

		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(hometown_label.text,TouchScreenKeyboardType.Default);
		
		while (!keyboard.done) 
		{
			if(keyboard.text.Length <= NAME_INPUT_MAX)
			{
				hometown_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, NAME_INPUT_MAX);
			}
			yield return 0;
		}
		
		// Unlike the name editor, wasCanceled is not checked, so text left in a cancelled keyboard
		// is still taken.
		if(!string.IsNullOrEmpty(keyboard.text))
		{
			hometown_label.text = keyboard.text.Substring(0,Mathf.Min(keyboard.text.Length, NAME_INPUT_MAX));
		}else{
			// Empty input resets the hometown to the default, which the label shows and
			// HomeTown_Update saves.
			if( def.isJapanese )
			{
				s_HomeTown = "日本";
			}
			else if( def.isEnglish )
			{
				s_HomeTown = "Unknown";
			}
			hometown_label.text = s_HomeTown;
		}
		
		HomeTown_Update(hometown_label.text);
		
		yield return new WaitForSeconds(0.5f);
		
		m_bTouch = true;
	}

	public IEnumerator BirthDayDidPush()
	{
		m_bTouch = false;
		
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(birthday_month_label.text,TouchScreenKeyboardType.PhonePad);

		while (!keyboard.done) 
		{
			birthday_month_label.color = Color.yellow;

			if(keyboard.text.Length <= BIRTHDAY_INPUT_MAX)
			{
				birthday_month_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, BIRTHDAY_INPUT_MAX);
			}
			yield return 0;
		}
		birthday_month_label.color = Color.white;

		
		try {
			// Text that parses to 1 to 12 is kept as typed, so "07" stays "07". "13" or "-1" falls
			// back to "1", and empty or non-numeric text raises FormatException, which also yields
			// "1".
			if(int.Parse(keyboard.text) >= 1  && int.Parse(keyboard.text) <= 12) {
				s_BirthDay_Month = keyboard.text;
				birthday_month_label.text = keyboard.text;
			}else{
				s_BirthDay_Month = "1";
				birthday_month_label.text =  "1";
			}

		} catch ( System.FormatException) {
			s_BirthDay_Month = "1";
			birthday_month_label.text =  "1";
		}

		// There is a short pause before the day keyboard opens; the day keyboard uses the default
		// type rather than the phone pad.
		yield return new WaitForSeconds(0.5f);
		
		keyboard = TouchScreenKeyboard.Open(birthday_day_label.text,TouchScreenKeyboardType.Default);

		while (!keyboard.done) 
		{
			birthday_day_label.color = Color.yellow;

			if(keyboard.text.Length <= BIRTHDAY_INPUT_MAX)
			{
				birthday_day_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, BIRTHDAY_INPUT_MAX);
			}	
			yield return 0;
		}

		birthday_day_label.color = Color.white;
		
		try {
			// Day text that parses to 1 to 31 stays on the label; otherwise the label and
			// s_BirthDay_Day become "1".
			if(int.Parse(keyboard.text) >= 1  && int.Parse(keyboard.text) <= 31 ) {
				s_BirthDay_Month = keyboard.text;
				birthday_day_label.text = keyboard.text;
			}else{
				s_BirthDay_Day = "1";
				birthday_day_label.text =  "1";
			}
		} catch ( System.FormatException) {
			s_BirthDay_Day = "1";
			birthday_day_label.text =  "1";
		}
		// Both labels are non-empty by this point, so BirthDay_Update stores the pair shown on
		// screen and sets both statics to it.
		BirthDay_Update(birthday_month_label.text,birthday_day_label.text);
		
		yield return new WaitForSeconds(0.5f);
		
		m_bTouch = true;
	}
	
	public IEnumerator DarlingDidPush()
	{
		m_bTouch = false;
		
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(darling_label.text,TouchScreenKeyboardType.Default);
		
		while (!keyboard.done) 
		{
			if(keyboard.text.Length <= NAME_INPUT_MAX)
			{
				darling_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, NAME_INPUT_MAX);
			}
			yield return 0;
		}

		if(!string.IsNullOrEmpty(keyboard.text))
		{
			darling_label.text = keyboard.text.Substring(0,Mathf.Min(keyboard.text.Length, NAME_INPUT_MAX));
		}else{
			// Same as the hometown case: the default is shown and saved.
			if( def.isJapanese )
			{
				s_Darling = "お母さん";
			}
			else if( def.isEnglish )
			{
				s_Darling = "Mother";
			}
			darling_label.text = s_Darling;

		}
		Darling_Update(darling_label.text);
		yield return new WaitForSeconds(0.5f);
		
		m_bTouch = true;
	}
	
	public IEnumerator RivalDidPush()
	{
		m_bTouch = false;
		
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(rival_label.text,TouchScreenKeyboardType.Default);
		
		while (!keyboard.done) 
		{
			if(keyboard.text.Length <= NAME_INPUT_MAX)
			{
				rival_label.text = keyboard.text;
			}else{
				keyboard.text = keyboard.text.Substring(0, NAME_INPUT_MAX);
			}
			yield return 0;
		}
		
		// As in the hometown and darling editors, cancel is not checked, and empty text falls back
		// to the current language's default before Rival_Update saves it.
		if(!string.IsNullOrEmpty(keyboard.text))
		{
			rival_label.text = keyboard.text.Substring(0,Mathf.Min(keyboard.text.Length, NAME_INPUT_MAX));
		}else{
			if( def.isJapanese )
			{
				s_Rival = "アイツ";
			}
			else if( def.isEnglish )
			{
				s_Rival = "Father";
			}
			rival_label.text = s_Rival;

		}
		Rival_Update(rival_label.text);
		
		yield return new WaitForSeconds(0.5f);
		
		m_bTouch = true;
	}

	public void onButtonDidPush(GameObject p_Sender)
	{
		// A sender without GeneralData yields -1, which matches no case, so only the confirmation
		// sound plays.
		GeneralData data = p_Sender.GetComponent<GeneralData>();
		int nValue = -1;
		if (data != null)
			nValue = data.intValue;
		SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
		switch( (eButton)nValue)
		{
		case eButton.UserName:
			StartCoroutine("UserNameDidPush");
			break;
		case eButton.HomeTown:
			StartCoroutine("HomeTownDidPush");
			break;
		case eButton.BirthDay:
			StartCoroutine("BirthDayDidPush");
			break;
		case eButton.Darling:
			StartCoroutine("DarlingDidPush");
			break;
		case eButton.Rival:
			StartCoroutine("RivalDidPush");
			break;
		}
	}
	// Update is called once per frame
	void Update ()
	{
	}

//*********************
}
