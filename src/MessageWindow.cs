/*
 * Shows dialogue text in a window one character at a time, driven by a small markup inside the
 * message string. MessageSet passes the string to MessageInspect. That method splits it into pages
 * and lines, strips the control tokens, and records each token as a command tied to a character
 * index. The Process_Exec coroutine then reveals the text at m_fMessageSpeed characters per second
 * and runs each command when the reveal reaches its index. Open and Close animate the window, and
 * no text appears until onOpened enables the labels. Touches from onDummyButtonDidPush, steps from
 * onStepByProgram and event completions from onEventEnd release the coroutine's waits, and
 * onFinish runs after the last page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MessageWindow : MonoBehaviour
{
	///////////
	// define
	//
	public	delegate	void	OnEventEnd( string p_EventName );
	/// <summary>
	/// The handler gets the text between a pair of '&amp;' markers, split on ','. Returning true
	/// makes the text pause until the given end callback is invoked.
	/// </summary>
	public	delegate	bool	OnEventHandle( string[] p_EventNameAndParams, OnEventEnd p_EventEndHandler );
	public	delegate	void	OnFinish();


	///////////
	// enum
	//
	private	enum	eCmd {
		PageChange,
		WaitTouch,
		WaitTime,
		WaitSecond,
		StartEvent,
		ColorSet,
		ColorRestore,
		SE,
		FadeIn,
		FadeOut,
		FadeWait,
		WhiteIn,
		WhiteOut,
		Shake,
		GamePause,
		GameContinue,
		WindowVisible,
		ScreenTouchable,
	}


	///////////
	// struct
	//
	private	struct	stAttr
	{
		/// <summary>
		/// Number of visible characters that come before the token on its line. The command runs
		/// just before the character at this position is shown.
		/// </summary>
		public	int		index;
		public	eCmd	cmd;
		public	string	data;
	}

	/// <summary>
	/// One parsed line: visible text with tokens removed, plus its commands in the order they were
	/// scanned.
	/// </summary>
	private	struct	stLineInfo
	{
		public	ArrayList	attrArray;
		public	string		text;
	}


	/// <summary>
	/// Set by the first instance to wake. Any later instance destroys its own object in Awake.
	/// </summary>
	public	static	MessageWindow		instance;
	public	Fade						fadeFront;
	public	Fade						fadeBack;

	/// <summary>
	/// Active only while the screen is marked not touchable; see ScreenTouchableSet.
	/// </summary>
	private	GameObject					m_DummyButton;
	private	UIPanel						m_ParentPanel;
	private	GameObject					m_Object;
	private	UILabel						m_LabelWho;
	private	UILabel						m_LabelMessage;
	private	UISprite					m_SpWindow;
	private	UISprite					m_PageIcon;
	private	string						m_Who;
	private	string						m_Message;
	private	bool						m_bOpened;
	private	int							m_nIndex;
	private	string						m_SavedColor;
	private	string						m_CurrentColor;
	private	ArrayList					m_Pages;
	private	string						m_CurrentText;
	private	bool						m_bProccessing;
	private	bool						m_bTouched;
	private	bool						m_bStepByProgram;
	/// <summary>
	/// Characters revealed per second, counted separately for each line.
	/// </summary>
	private	float						m_fMessageSpeed = 30.0f;
	/// <summary>
	/// int.MaxValue means Start leaves the panel's own depth unchanged.
	/// </summary>
	private	int							m_nDepth = int.MaxValue;

	public	OnFinish					onFinish;
	public	OnEventHandle				onEventHandle;
	/// <summary>
	/// Set from the event handler's return value and cleared by onEventEnd. While it is true,
	/// Process_Exec does not continue.
	/// </summary>
	private	bool						m_bEventWaiting;


	///////////
	// const
	//
	private	static	string		eTAG = "MessageWindow";
	/// <summary>
	/// Written out later as the label color tag "[FFFF00]" for the "[&lt;" token.
	/// </summary>
	private const	string		c_ColorHighlight = "FFFF00";
	/// <summary>
	/// After every this many lines within a page, the parser inserts an extra PageChange, so one
	/// page shows at most this many lines.
	/// </summary>
	static	int	c_LinePerPage = 3;

	/// <summary>
	/// Splits the message into pages. ';' and newline split a page into lines.
	/// </summary>
	private const	char		c_Tkn_PageChange	= '|'; // PageChange
	private const	char		c_Tkn_LineFeed		= ';'; // LineFeed
	private const	char		c_Tkn_LineFeed2		= '\n'; // LineFeed

	private const	char		c_Tkn_WaitTouch		= '#'; // WaitTouch;
	private const	char		c_Tkn_WaitTime		= '.'; // WaitTime;
	private const	char		c_Tkn_WaitSecond	= '*'; // WaitSecond;

	private const	char		c_Tkn_StartEvent	= '&'; // Event;

	/// <summary>
	/// Starts "[&lt;" highlight, "[&gt;" restore, or "[color]" with an explicit color up to ']'.
	/// </summary>
	private const	char		c_Tkn_Color			= '[';
	private const	char		c_Tkn_SE			= '^'; // SE
	
	/// <summary>
	/// Followed by '&lt;', '&gt;', '.', '(' or ')'.
	/// </summary>
	private const	char		c_Tkn_Fade			= '@';
	
	/// <summary>
	/// Followed by 's', 'p' or 'c'.
	/// </summary>
	private const	char		c_Tkn_System		= '$';
	
	/// <summary>
	/// Followed by '+', '-', '&lt;' or '&gt;'.
	/// </summary>
	private const	char		c_Tkn_Window		= '{';

	private static	string [,]	c_Rep = new string[,]
	{
		{ "|", "PageChange" },
		{ ";", "LineFeed" },
		{ "\n", "LineFeed2" },
		{ "#", "WaitTouch" },
		{ ".", "WaitTime" },
		{ "*", "WaitSecond" },
		{ "&", "StartEvent" },
		{ "[<", "HighLight" },
		{ "[>", "ColorRestore" },
		{ "^", "SE" },
		{ "@<", "FadeIn" },
		{ "@>", "FadeOut" },
		{ "@.", "FadeWait" },
		{ "@(", "WhiteIn" },
		{ "@)", "WhiteOut" },
		{ "$", "System" },
		{ "{", "Window" },
	};
	
	
	///////////
	// public
	//
	public	void onEventEnd( string p_EventName )
	{
		// Passed to the event handler as its end callback. It releases the wait in the StartEvent
		// command whatever the event name is.
		m_bEventWaiting = false;
	}

	/**
	* 생성.
	*/
	public	static	MessageWindow	Create( string p_PrefName, int p_nDepth = 0 )
	{
		GameObject			l_obj;
		MessageWindow		l_win;

		// Looks for the component on the instantiated root first, then on its children, and adds
		// one to the root only if neither has it.
		l_obj	= ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + p_PrefName, ResourceManager.eGroup.GUI, Vector3.zero );
		l_win	= l_obj.GetComponent<MessageWindow>();
		if( l_win == null ) {
			l_win	= l_obj.GetComponentInChildren<MessageWindow>();
			if( l_win == null ) {
				l_win	= l_obj.AddComponent<MessageWindow>();
			}
		}

		// Only stored here; Start applies it later. Because the default is 0, Create always
		// overrides the prefab panel's depth.
		l_win.DepthSet( p_nDepth );
		return( l_win );
	}

	public	void	DepthSet( int p_nDepth )
	{
		m_nDepth = p_nDepth;
	}

	/**
	* 소멸.
	*/
	public	static	void	Dispose( MessageWindow p_Window )
	{
		// Destroys the whole game object, not just the component.
		if( p_Window != null ) {
			GameObject.Destroy( p_Window.gameObject );
			p_Window	= null;
		}
	}



	///////////
	// Unity
	//
	void Awake()
	{
		// A second window destroys itself, which keeps the static instance pointing at the first
		// one.
		if( instance != null ) {
			Destroy( gameObject );
			return;
		} else {
			instance = this;
		}
	}

	void Start()
	{
		m_bOpened	= false;
		m_Message	= string.Empty;
		m_Who	= string.Empty;

		// These child paths must exist in the prefab; if any is missing, reading .gameObject on
		// the null result throws.
		m_DummyButton		= this.transform.FindChild( "DummyButton" ).gameObject;
		m_ParentPanel		= this.GetComponent<UIPanel>();
		if( m_nDepth != int.MaxValue ) {
			m_ParentPanel.depth	= m_nDepth;
		}
		m_Object			= this.transform.FindChild( "Object" ).gameObject;
		m_LabelWho			= this.transform.FindChild( "Object/Who" ).gameObject.GetComponent<UILabel>();
		m_LabelMessage		= this.transform.FindChild( "Object/Message" ).gameObject.GetComponent<UILabel>();
		m_SpWindow			= this.transform.FindChild( "Object/Window" ).gameObject.GetComponent<UISprite>();
		m_PageIcon			= this.transform.FindChild( "Object/Page/Page" ).gameObject.GetComponent<UISprite>();
		m_LabelWho.text		= m_Message;
		m_LabelMessage.text	= m_Who;
		// Everything stays hidden until Open shows the window sprite and onOpened enables the
		// labels.
		m_LabelWho.enabled	= false;
		m_LabelMessage.enabled	= false;
		m_SpWindow.enabled		= false;
		m_PageIcon.enabled	= false;
		// Leaves the dummy button inactive until Open makes the screen not touchable.
		ScreenTouchableSet( true );
		m_bProccessing = false;
	}

	void Update()
	{
	}


	///////////
	// メッセージチェック
	//
	private	ArrayList	MessageInspect( string p_Message )
	{
		// Returns a list of pages, where each page is a list of stLineInfo. Tokens never reach the
		// visible text; each becomes an stAttr at the current visible length.
		char[]		l_Sep = new char[] { c_Tkn_LineFeed, c_Tkn_LineFeed2 };
		string[]	l_PageList;
		ArrayList	l_PageMessages = new ArrayList();
		l_PageList	= p_Message.Split( c_Tkn_PageChange );
		l_PageMessages = new ArrayList( l_PageList.Length );

		foreach (string i_Page in l_PageList)
		{
			// An empty line still produces an entry, so ";;" makes a blank line.
			string[]	l_Lines	= i_Page.Split( l_Sep );
			ArrayList	l_NewPage = new ArrayList();
			for (int i_nLine = 0; i_nLine < l_Lines.Length; i_nLine++) {
				string	i_Line = l_Lines[i_nLine];
				stLineInfo	l_Info;
				l_Info.attrArray = new ArrayList();
				StringBuilder	l_String = new StringBuilder();

				for (int i_nChar = 0; i_nChar < i_Line.Length; i_nChar++) {
					char	i_Char = i_Line[i_nChar];
					switch( i_Char ) {
					// -------------------------------------
					// WaitTouch
					case c_Tkn_WaitTouch:
					{
						stAttr	attr = new stAttr();
						// For "ab#c" the index is 2, so the wait happens after "ab" is shown and
						// before "c".
						attr.index	= l_String.Length;
						attr.cmd	= eCmd.WaitTouch;
						attr.data	= null;
						l_Info.attrArray.Add( attr );
						continue;
					}
					// -------------------------------------
					case c_Tkn_WaitSecond:
					{
						// '*', '&' and '^' enclose their data between a pair of the same marker.
						int	l_nPare = i_Line.IndexOf( i_Char, i_nChar + 1 );
						if( l_nPare == -1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_WaitSecond]" + i_Line );
						} else {
							// For "go*1.5*on" the data is "1.5". Setting i_nChar to the closing
							// marker makes the scan resume after it. When no closing marker
							// exists, only the opening marker is dropped.
							string	l_Data = i_Line.Substring( i_nChar + 1, l_nPare - ( i_nChar + 1 ) );
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.WaitSecond;
							attr.data	= l_Data;
							l_Info.attrArray.Add( attr );
							i_nChar	= l_nPare;
						}
						continue;
					}
					// -------------------------------------
					case c_Tkn_StartEvent:
					{
						int	l_nPare = i_Line.IndexOf( i_Char, i_nChar + 1 );
						if( l_nPare == -1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_WaitEvent]" + i_Line );
						} else {
							string	l_Data = i_Line.Substring( i_nChar + 1, l_nPare - ( i_nChar + 1 ) );
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.StartEvent;
							attr.data	= l_Data;
							l_Info.attrArray.Add( attr );
							i_nChar	= l_nPare;
						}
						continue;
					}
					// -------------------------------------
					case c_Tkn_Color:
					{
						// A '[' at the end of the line is dropped, with an error logged.
						if( i_nChar >= i_Line.Length - 1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_Color] " + i_Line );
							continue;
						}

						char	l_Next = i_Line[ i_nChar + 1 ];
						if( l_Next == '>' ) {
							// カラー解除
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.ColorRestore;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;

						} else if( l_Next == '<' ) {
							// カラー強調
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.ColorSet;
							attr.data	= c_ColorHighlight;
							l_Info.attrArray.Add( attr );
							i_nChar++;

						} else {
							// "[FF0000]" stores "FF0000", which Process_Exec turns back into an
							// NGUI color tag. Without a ']', only the '[' is dropped.
							int	l_nPare = i_Line.IndexOf( ']', i_nChar + 1 );
							if( l_nPare != -1 ) {
								string	l_Data = i_Line.Substring( i_nChar + 1, l_nPare - ( i_nChar + 1 ) );
								stAttr	attr = new stAttr();
								attr.index	= l_String.Length;
								attr.cmd	= eCmd.ColorSet;
								attr.data	= l_Data;
								l_Info.attrArray.Add( attr );
								i_nChar	= l_nPare;
							} else {
								TADebug.LogError( eTAG, "token Error [c_Tkn_Color]" + i_Line );
							}
						}
						continue;
					}
					// -------------------------------------
					case c_Tkn_SE:
					{
						int	l_nPare = i_Line.IndexOf( i_Char, i_nChar + 1 );
						if( l_nPare == -1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_SE]" + i_Line );
						} else {
							string	l_Data = i_Line.Substring( i_nChar + 1, l_nPare - ( i_nChar + 1 ) );
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.SE;
							attr.data	= l_Data;
							l_Info.attrArray.Add( attr );
							i_nChar	= l_nPare;
						}
						continue;
					}
					// -------------------------------------
					case c_Tkn_System:
					{
						// If the next character is not 's', 'p' or 'c', only the '$' is dropped
						// and that next character is read normally.
						if( i_nChar >= i_Line.Length - 1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_System] " + i_Line );
							continue;
						}

						char	l_Next = i_Line[ i_nChar + 1 ];
						if( l_Next == 's' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.Shake;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == 'p' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.GamePause;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == 'c' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.GameContinue;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						}
						continue;
					}
					
					// -------------------------------------
					// WaitTime
					case c_Tkn_WaitTime:
					{
						stAttr	attr = new stAttr();
						attr.index	= l_String.Length;
						attr.cmd	= eCmd.WaitTime;
						attr.data	= null;
						l_Info.attrArray.Add( attr );
						continue;
					}
					
					// -------------------------------------
					case c_Tkn_Fade:
					{
						// Works the same way: an unrecognized follower leaves the following
						// character to be read as text or as another token.
						if( i_nChar >= i_Line.Length - 1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_Fade] " + i_Line );
							continue;
						}

						char	l_Next = i_Line[ i_nChar + 1 ];
						if( l_Next == '<' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.FadeIn;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '>' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.FadeOut;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '.' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.FadeWait;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '(' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.WhiteIn;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == ')' ) {
							stAttr	attr = new stAttr();
							attr.index	= l_String.Length;
							attr.cmd	= eCmd.WhiteOut;
							attr.data	= null;
							l_Info.attrArray.Add( attr );
							i_nChar++;
						}
						continue;
					}
					
					// -------------------------------------
					case c_Tkn_Window:
					{
						if( i_nChar >= i_Line.Length - 1 ) {
							TADebug.LogError( eTAG, "token Error [c_Tkn_Window] " + i_Line );
							continue;
						}

						// The attribute is built before the check but added only for the four
						// recognized followers.
						char	l_Next = i_Line[ i_nChar + 1 ];
						stAttr	attr = new stAttr();
						attr.index	= l_String.Length;
						if( l_Next == '+' ) {
							attr.cmd	= eCmd.WindowVisible;
							attr.data	= "true";
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '-' ) {
							attr.cmd	= eCmd.WindowVisible;
							attr.data	= "false";
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '<' ) {
							attr.cmd	= eCmd.ScreenTouchable;
							attr.data	= "true";
							l_Info.attrArray.Add( attr );
							i_nChar++;
						} else if( l_Next == '>' ) {
							attr.cmd	= eCmd.ScreenTouchable;
							attr.data	= "false";
							l_Info.attrArray.Add( attr );
							i_nChar++;
						}
						continue;
					}
					}
					// Any character that matches no token case is kept as visible text.
					l_String.Append( i_Char );
				}

				// A page of 5 lines gets PageChange after its 3rd and 5th lines (i_nLine 2 and 4).
				// Its index equals the line length, so it runs after the last character.
				if(( i_nLine == l_Lines.Length - 1 ) || (((i_nLine + 1) % c_LinePerPage ) == 0 )){
					stAttr	attr = new stAttr();
					attr.index	= l_String.Length;
					attr.cmd	= eCmd.PageChange;
					attr.data	= null;
					l_Info.attrArray.Add( attr );
				}

				l_Info.text	= l_String.ToString();
				l_NewPage.Add( l_Info );
			}
			l_PageMessages.Add( l_NewPage );
		}

		return( l_PageMessages );
	}

	public	void	MessageSpeedSet( float p_NumPerSecond )
	{
		m_fMessageSpeed = p_NumPerSecond;
	}

	public	void	MessageSet( string p_Who, string[] p_Message )
	{
		StringBuilder	l_Message = new StringBuilder();
		// Joins with "\n", which the parser treats as a line break, so each array element becomes
		// its own line.
		for (int i = 0; i < p_Message.Length; i++) {
			if( i != 0 ) {
				l_Message.Append( "\n" );
			}
			l_Message.Append( p_Message[ i ] );
		}

		MessageSet( p_Who, l_Message.ToString() );
	}

	public	void	MessageSet( string p_Who, string p_Message )
	{
		// Stops any earlier run so two coroutines never write to the same labels. Stopping by name
		// matches the by-name start below.
		StopCoroutine( "Process_Exec" );

		m_Who = p_Who;
		m_Message = string.Empty;
		// Clears the shown text at once but keeps the new speaker's name.
		if( m_bOpened ) {
			MessageApply( m_Who, m_Message );
		}

		m_Pages = MessageInspect( p_Message );
		m_nIndex	= 0;
		m_SavedColor	= "White";
		m_CurrentText	= string.Empty;
		m_bProccessing	= true;
		m_bTouched		= false;

		StartCoroutine( "Process_Exec" );
	}

	IEnumerator		Process_Exec()
	{
		int	a_nPageNum = m_Pages.Count;
		{	// pages
			bool	a_bPageChanged = false;
			// Walks pages, then lines, then characters. Each line's timer starts at zero, so
			// reveal speed does not carry over between lines.
			foreach( ArrayList page in m_Pages ) {
				// lines
				int	a_nLineNum = page.Count;
				{
					bool	a_bPageSkipping = false;
					{
						StringBuilder	text = new StringBuilder();
						// Drops any touch made before this page starts revealing.
						m_bTouched = false;
						for( int k = 0; k < page.Count; k++ ) {
							float	a_fLineTime = 0f;
							stLineInfo	line = (stLineInfo) page[k];
							{
								// 1文字ずつ
								int		a_nAttrNum = line.attrArray.Count;
								int		a_nAttrIndex = 0;
								// Runs up to and including the text length, so commands at the end
								// of the line (such as PageChange) still fire. i advances only
								// inside the inner loop.
								for( int i = 0; i <= line.text.Length; ) {
									a_fLineTime += Time.deltaTime;
									// Number of characters now due, minus those already shown. At
									// speed 30 with 0.2 s elapsed, 0.2 × 30 gives about 6 (the
									// cast truncates), so with i = 4, two more characters are
									// revealed.
									int		n	= (int) ( a_fLineTime / ( 1f / m_fMessageSpeed ) );
									n = n - i;
									for( int j = 0; ( j < n ) && ( i <= line.text.Length ); j++ ) {
										// ウィンドウが表示されるまで待つ
										while( m_LabelMessage.enabled == false ) {
											a_bPageSkipping = false;
											// ちょっと抜ける
											yield return( 0 );
										}

										// Runs every command at index i, in parse order, before
										// character i is appended. Stops at the first command with
										// a later index.
										while( a_nAttrIndex < a_nAttrNum ) {
											stAttr	attr = (stAttr) line.attrArray[ a_nAttrIndex ];
											if( attr.index != i ) {
												break;
											}
											switch( attr.cmd ) {
											case eCmd.ColorSet:
												// NGUI color tags go into the text itself, and the
												// label renders them.
												text.Append( "[" );
												text.Append( attr.data );
												text.Append( "]" );
												break;
											case eCmd.ColorRestore:
												text.Append( "[-]" );
												break;
											case eCmd.FadeIn:
												fadeBack.FadeIn( Color.black, 1.0f );
												break;
											case eCmd.FadeOut:
												fadeBack.FadeOut( Color.black, 1.0f, true );
												break;
											case eCmd.FadeWait:
												a_bPageSkipping = false;
												MessageApply( m_Who, text );
												// Shows the text so far, then holds until the back
												// fade reports it has finished.
												while( fadeBack.isFading == true ) {
													yield return( 0 );
												}
												break;
											case eCmd.WhiteIn:
												break;
											case eCmd.WhiteOut:
												break;
											case eCmd.SE:
												break;
											case eCmd.WaitTime:
												// 待つ
												if( a_bPageSkipping ) {
												} else {
													MessageApply( m_Who, text );
													yield return( new WaitForSeconds( 0.1f ) );
												}
												break;
											case eCmd.WaitSecond:
												if( a_bPageSkipping ) {
												} else {
													MessageApply( m_Who, text );
													// Data that is not a number makes float.Parse throw,
													// which ends the coroutine.
													float	l_fTime	= float.Parse( attr.data );
													if( l_fTime > 0f ) {
														yield return( new WaitForSeconds( l_fTime ) );
													} else {
														// 時間0の場合はプログラム側で制御させる。
														m_bStepByProgram	= false;
														while( m_bStepByProgram == false ) {
															yield return( 0 );
														}
														m_bStepByProgram	= false;
													}
												}
												break;
											// Clears m_bTouched first, so the touch that started
											// skipping does not also pass this wait. The page icon
											// shows only while waiting.
											case eCmd.WaitTouch:
												m_bTouched = false;
												m_PageIcon.enabled = true;
												MessageApply( m_Who, text );
												while( m_bTouched == false ) {
													yield return( 0 );
												}
												m_bTouched = false;
												a_bPageSkipping = false;
												m_PageIcon.enabled = false;
												break;
											// Same wait as WaitTouch, but also marks the page as
											// changed so the accumulated text is dropped
											// afterwards.
											case eCmd.PageChange:
												m_bTouched = false;
												m_PageIcon.enabled = true;
												MessageApply( m_Who, text );
												while( m_bTouched == false ) {
													yield return( 0 );
												}
												m_bTouched = false;
												a_bPageSkipping = false;
												m_PageIcon.enabled = false;
												a_bPageChanged = true;
												break;
											case eCmd.StartEvent:
												if( onEventHandle != null ) {
													string[]	l_ParamArray = attr.data.Split( ',' );
													// The return value is stored after the handler
													// returns. So if the handler calls onEventEnd itself
													// and then returns true, the flag is still true.
													m_bEventWaiting = onEventHandle( l_ParamArray, onEventEnd );
												}
												if( m_bEventWaiting ) {
													MessageApply( m_Who, text );
													a_bPageSkipping = false;
													while( m_bEventWaiting ) {
														yield return( 0 );
													}
												}
												break;
											case eCmd.Shake:
												break;
											case eCmd.GamePause:
												break;
											case eCmd.GameContinue:
												break;
											case eCmd.WindowVisible:
												// The parser only ever stores "true" or "false"
												// here.
												if( attr.data.Equals( "true" ) ) {
													VisibilitySet( true );
												} else {
													VisibilitySet( false );
												}
												break;
											case eCmd.ScreenTouchable:
												if( attr.data.Equals( "true" ) ) {
													ScreenTouchableSet( true );
												} else {
													ScreenTouchableSet( false );
												}
												break;
											default:
												TADebug.LogError( eTAG, "Unknown Tag " + attr.cmd );
												break;
											} // switch( attr.cmd )
											a_nAttrIndex++;
										}

										if( i < line.text.Length ) {
											text.Append( line.text[ i ] );
										}
										i++;
									}

									// After a page change, the old text is discarded without
									// updating the label. The next page's first characters then
									// replace it.
									if( a_bPageChanged ) {
										a_bPageSkipping = false;
										a_bPageChanged = false;
										text	= new StringBuilder();
									} else {
										// Pushes the progress to the label once per batch of
										// characters.
										MessageApply( m_Who, text );
										if( a_bPageSkipping == false ) {
											yield return( 0 );
											// A touch during the reveal turns on skipping. The
											// loop then stops yielding, and the same frame's
											// deltaTime keeps adding up, so the rest appears at
											// once until a waiting command clears the flag.
											if( m_bTouched ) {
												m_bTouched = false;
												a_bPageSkipping = true;
											}
										}
									}
								}
							}

							// Separates lines of one page. Skipped when the text is empty, so a
							// new page does not begin with a blank line.
							if(( k < page.Count - 1 ) && ( text.Length > 0 )) {
								// not last
								text.Append( "\n" );
							}
						}
					}
				}
			}
		}

		// Reached only when every page has run. A new MessageSet or deactivating the object stops
		// the coroutine before this point.
		if( onFinish != null ) {
			onFinish();
		}
	}

	public	void	MessageApply( string p_Who, StringBuilder p_String )
	{
		MessageApply( p_Who, p_String.ToString() );
	}

	public	void	MessageApply( string p_Who, string p_Message )
	{
		m_LabelWho.text		= p_Who;
		m_LabelMessage.text	= p_Message;
	}

	public	void	VisibilitySet( bool p_bIsVisible )
	{
		if( m_ParentPanel != null ) {
			// Hides by alpha only. The object stays active, so the reveal keeps running while it
			// is invisible.
			m_ParentPanel.alpha = (( p_bIsVisible == false ) ? 0 : 1);
		}
	}

	public	void	ScreenTouchableSet( bool p_bIsTouchable )
	{
		if( m_DummyButton != null ) {
			// Inverted: the dummy button is active exactly when the screen is not touchable.
			m_DummyButton.SetActive( (p_bIsTouchable == false ) );
		}
	}

	public	void	Open()
	{
		if( m_bOpened == false ) {
			// Activates the dummy button, so touches from now on can advance the text.
			ScreenTouchableSet( false );
			m_SpWindow.enabled		= true;
			m_LabelWho.enabled		= false;
			m_LabelMessage.enabled	= false;
			m_bOpened	= true;
			// Grows the window's Y scale from 0.01 to 1 over 0.3 s. onOpened is named as the
			// callback for when the tween finishes.
			TweenScale	tween = UITweener.Begin<TweenScale>( gameObject, 0.3f );
			tween.from		= new Vector3( 1f, 0.01f, 1f );
			tween.to		= new Vector3( 1f, 1f, 1f );
			tween.method	= UITweener.Method.EaseIn;
			tween.style		= UITweener.Style.Once;
			tween.Play( true );
			tween.eventReceiver	= gameObject;
			tween.callWhenFinished	= "onOpened";
		}
	}

	public	void	Close()
	{
		if( m_bOpened == true ) {
			m_bOpened = false;
			m_LabelWho.enabled		= false;
			m_LabelMessage.enabled	= false;
			TweenScale	tween = UITweener.Begin<TweenScale>( gameObject, 0.3f );
			tween.from = new Vector3( 1f, 1f, 1f );
			tween.to = new Vector3( 1f, 0.01f, 1f );
			tween.method = UITweener.Method.EaseOut;
			tween.style  = UITweener.Style.Once;
			tween.Play( true );
			tween.eventReceiver		= gameObject;
			tween.callWhenFinished	= "onClosed";
		}
	}

	public	void	onOpened()
	{
		TADebug.Log( eTAG, "onOpened" );
		TweenScale	tween = gameObject.GetComponent<TweenScale>();
		if( tween != null ) {
			// Removes the finished tween component from the object.
			Destroy( tween );
		}

		// Enabling the message label is what releases Process_Exec's wait at the start of the
		// reveal.
		m_LabelWho.enabled		= true;
		m_LabelMessage.enabled	= true;
	}

	public	void	onClosed()
	{
		TADebug.Log( eTAG, "onClosed" );
		TweenScale	tween = gameObject.GetComponent<TweenScale>();
		if( tween != null ) {
			Destroy( tween );
		}

		// Deactivating the object also stops its coroutines. The window sprite and dummy button
		// are reset so the next Open starts from a hidden state.
		gameObject.SetActive( false );
		m_SpWindow.enabled		= false;
		if( m_DummyButton != null ) {
			m_DummyButton.SetActive( false );
		}
	}

	public	void	PositionSet( Vector3 p_Pos )
	{
		base.gameObject.transform.localPosition = p_Pos;
	}

	public	void	onDummyButtonDidPush()
	{
		TADebug.Log( eTAG, "onDummyButtonDidPush" );
		// The only place in this class that sets m_bTouched to true. Process_Exec reads and clears
		// it.
		m_bTouched = true;
	}

	public	void	onStepByProgram()
	{
		// Releases a WaitSecond command whose time was zero or negative.
		m_bStepByProgram = true;
	}
}
