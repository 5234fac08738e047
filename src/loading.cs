/*
 * Runs a loading screen. Update adds frame time to m_fLoadingTime and raises m_bLoadingEnd once it
 * reaches fLoadingTimeMax. A tap can end loading early once ReadiNess_GameStart or
 * ReadiNess_Continue has set the ready flag. Start clears both flags and picks the help sprite for
 * the current game mode.
 */
using UnityEngine;

public class loading : MonoBehaviour
{
	private	bool	m_bLoadingEnd;
	private	bool	m_bIsReady;	//	GameStart可能のフラグ

	private	float	m_fLoadingTimeMax;
	public	float	m_fLoadingTime;

	public bool	bLoadingEnd
	{
		get{	return m_bLoadingEnd;}
		set{	m_bLoadingEnd = value; }
	}

	public bool bIsReady {
		get{ return m_bIsReady;}
		set{ m_bIsReady = value;}
	}
	public float fLoadingTimeMax
	{
		get{	return m_fLoadingTimeMax;		}
		set{	m_fLoadingTimeMax = value;		}
	}
	public GameObject	help;
	public UISprite sprite_01;
	public UISprite sprite_02;

	public Animator animator;

	// Use this for initialization
	void Start ()
	{		
		m_fLoadingTime	= 0.0f;
		m_bIsReady = false;
		m_bLoadingEnd = false;

		if(def.isEndlessJourney)
		{
			help.GetComponent<UISprite>().spriteName = "window_help1";
		}else if(def.isBurarinpic){
			help.GetComponent<UISprite>().spriteName = "window_help4";
		}else if(def.isRanking){
			help.GetComponent<UISprite>().spriteName = "window_help6";
		}
	}
	// Update is called once per frame
	void Update ()
	{
		m_fLoadingTime += Time.deltaTime;

		// Start does not reset fLoadingTimeMax, so if it is still 0, the first Update ends loading
		// at once.
		if( m_fLoadingTime >= m_fLoadingTimeMax )
		{
			m_bLoadingEnd = true;
		}
	}
	public void ReadiNess_GameStart()
	{
		sprite_01.spriteName = "sgn_taptostart1";
		sprite_02.spriteName = "sgn_taptostart2";

		animator.SetTrigger("taptostart");
		
		m_bIsReady = true;
		
	}
	public void ReadiNess_Continue()
	{
		help.SetActive(false);
		// In ranking mode neither branch runs; only the help window is hidden and the ready flag
		// set.
		if(def.isEndlessJourney)
		{
			sprite_01.spriteName = "sgn_ready1";
			sprite_02.spriteName = "sgn_ready2";
			
			sprite_01.transform.localPosition = Vector3.zero;
			sprite_02.transform.localPosition = Vector3.zero;
			
			animator.SetTrigger("loading");
		}else if(def.isBurarinpic){

			sprite_01.spriteName = "sgn_2ndtry";
			
			sprite_01.transform.localPosition = Vector3.zero;

			Destroy(sprite_02.gameObject);
		}

		m_bIsReady	= true;
	}
	public void LoadingDidPush( GameObject p_Sender )
	{
		// Taps before a ReadiNess_ call are ignored. After one, only a sender whose GeneralData
		// stringValue is "loading" ends loading.
		if( m_bIsReady == false )
		{
			return;
		}
		GeneralData general = p_Sender.GetComponent<GeneralData>();
		string result = string.Empty;
		if( general != null )
		{
			result = general.stringValue;
		}
		if( result == "loading" )
		{
			m_bLoadingEnd = true;
		}
	}
}
