/*
 * Runs a singleton on-screen debug console drawn with IMGUI. Log and LogError append tagged lines
 * to one static string. Panels are registered as labelled draw delegates, and each gets a window
 * ID from a counter. OnGUI shows an OPEN/CLOSE button, and when open it draws a toolbar of the
 * registered labels, toggles the chosen panel's visibility and calls every visible panel's
 * delegate. Awake registers the built-in LOG and SWITCH panels, and the SWITCH panel turns logging
 * and Unity console echo on and off.
 */
using UnityEngine;
using System.Collections.Generic;


public class TADebug : MonoBehaviour
{
	//参考解像度の縦
	static float c_Height = 640;
	
	//参考解像度の横（16 : 9)
	static float c_Width = 1136;

	//切り替えボタンのラベル
	static string[]	selectLabel;
	
	//選択してる項目index
	static int selectedToolbar = 0;
	
	//ログの出力先
	static string s_Log;

	//ログを取るか
	static bool s_bLogging;

	//表示しているか
	static bool s_bVisible;

	//Std出力するか
	static bool s_bStdOutput;

	//GUIスキン
	public GUISkin skin;

	//ログウィンドウの表示位置
	Rect m_LogRect = new Rect(0,0,640,480);

	//ボタンウィンドウの表示位置
	Rect m_ButtonRect = new Rect(0,0,400,100);

	//ログの表示位置
	Vector2 m_LogScrollPos = new Vector2(0, 0);

	public delegate void guiDrawDelegate(int p_nWinID);

	//切り替えボタン押した時に表示する内容。
	static Dictionary<guiDrawDelegate,stDrawInfo > s_ToolbarInfo = new Dictionary<guiDrawDelegate,stDrawInfo >();
	
	/// <summary>
	/// IDs are pre-incremented, so the first ID handed out is 101.
	/// </summary>
	static int s_GUIId = 100;

	//シングルトンインスタンス
	static TADebug s_Instance;

	/// <summary>
	/// GUI描画のID
	/// </summary>
	/// <param name="p_Label"> 切り替えボタンの表記名</param>
	/// <param name="p_Del">切り替えで描画する内容。 </param>
	public static int GUIDrawDelegateAppend(string p_Label,guiDrawDelegate p_Del)
	{
		// Dictionary.Add throws on a delegate that is already registered, and delegates for the
		// same method and target count as equal.
		int WinID = GUIIDGet();
		stDrawInfo info = new stDrawInfo(WinID,p_Label,p_Del);
		s_ToolbarInfo.Add(p_Del,info);
		int idx = 0;
		// Labels are rebuilt in the dictionary's enumeration order, which OnGUI relies on to map a
		// toolbar index back to its entry.
		selectLabel = new string[s_ToolbarInfo.Count];
		foreach(stDrawInfo entry in s_ToolbarInfo.Values)
		{
			selectLabel[idx++] = entry.m_Label;
		}
		return WinID;
	}

	/// <summary>
	/// GUI描画デリゲートの削除
	/// </summary>
	/// <param name="p_Del">削除するデリゲート</param>
	public static void GUIDrawDelegateRemove(guiDrawDelegate p_Del)
	{
		// Removing an unknown delegate changes nothing, but the label array is still rebuilt.
		s_ToolbarInfo.Remove(p_Del);
		int idx = 0;
		selectLabel = new string[s_ToolbarInfo.Count];
		foreach(stDrawInfo entry in s_ToolbarInfo.Values)
		{
			selectLabel[idx++] = entry.m_Label;
		}
	}
	
	/// <summary>
	/// GUIで使用するWindowID
	/// </summary>
	public static int GUIIDGet()
	{
		return ++s_GUIId;
	}
	
	//OnGUIで表示する描画関数や、現在表示されているか
	class stDrawInfo
	{
		public stDrawInfo(int p_nWindowID,string p_Label,guiDrawDelegate p_Del)
		{
			m_bVisible = false;
			m_Label = p_Label;
			m_Delegate = p_Del;
			m_WindowID = p_nWindowID;
		}

		//呼び出すTool関数
		public guiDrawDelegate m_Delegate;
		//今見えているor行っているかどうか
		public bool m_bVisible;

		//切り替えボタンのラベル
		public string m_Label;

		//WindowのID
		public int m_WindowID;
	}
	
	
	/// <summary>
	/// インスタンス取得
	/// </summary>
	public static TADebug instance
	{
		get
		{
			if (s_Instance == null)
			{
				Create();
			}
			return s_Instance;
		}
	}
	
	/// <summary>
	/// Create
	/// </summary>
	public static TADebug Create()
	{
		if(s_Instance != null)return s_Instance;
		
		GameObject g = new GameObject("TADebug");
		s_Instance = g.AddComponent<TADebug>();
		
		return s_Instance;
	}
	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// A second instance destroys its own GameObject, so only the first instance registers the
		// built-in panels.
		if (s_Instance != null && s_Instance != this) 
		{
			GameObject.Destroy (this.gameObject);
			return;
		}
		// アプリケーションの寿命を管理するタイプのマネージャなので DontDestroy を付加しておく
		DontDestroyOnLoad (this.gameObject);
		s_Instance = this;
		GUIDrawDelegateAppend( "LOG", onGuiDrawLogWindow );
		GUIDrawDelegateAppend( "SWITCH", OnGuiDrawButtonWindow );

		if(skin == null)
		{
			// This is used only when no skin was assigned in the Inspector.
			skin = (GUISkin)Resources.Load(defSystem.c_PrefabPath + "GUISkinDebug", typeof(GUISkin));
		}
	}
	
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		LogClear();
		s_bVisible = false;
		// Logging stays off until Start runs, because the static flag defaults to false, so Log
		// calls made before then are dropped.
		s_bLogging = true;
		s_bStdOutput = false;
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}
	
	
	/// <summary>
	/// LogClear
	/// </summary>
	public static void LogClear()
	{
		s_Log = string.Empty;
	}
	
	/// <summary>
	/// Log
	/// </summary>
	public static void Log(string tag,string msg)
	{
		if(s_bLogging)
	    {
			s_Log += "[D]:"+tag+":" + msg + "\n";
			if(s_bStdOutput)
			{
				Debug.Log(msg);
			}
		}
	}
	
	/// <summary>
	/// LogError
	/// </summary>
	public static void LogError(string tag,string msg)
	{
		// Unlike Log, errors are always recorded and always sent to the Unity console, whatever
		// the flags are.
		s_Log += "[E]:"+tag+":" + msg + "\n";
		Debug.LogError(msg);
	}
	
	/// <summary>
	/// LogOpen
	/// </summary>
	public static void LogOpen()
	{
		s_bVisible = true;
	}
	
	/// <summary>
	/// LogClose
	/// </summary>
	public static void LogClose()
	{
		s_bVisible = false;
	}
	
	void OnGUI()
    {
		GUI.skin = skin;

		// The GUI is scaled so the 640-unit reference height fills the screen, and c_Width becomes
		// the matching width. At 1920x1080, sy = 1.6875 and c_Width is about 1137.8.
		float sy = Screen.height/c_Height;
		Vector3 scale = new Vector3(sy,sy,1);
		c_Width = c_Height * ((float)Screen.width/(float)Screen.height);
		GUI.matrix = Matrix4x4.Scale( scale );
		Rect ButtonRect = new Rect(0, 0, 100, 50);

		if (s_bVisible == false)
		{

			if (GUI.Button(ButtonRect, "OPEN"))
			{
				s_bVisible = true;
			}
			return;
		}
		else
		{
			if (GUI.Button(ButtonRect, "CLOSE"))
			{
				s_bVisible = false;
				return;
			}
			else
			{
				//切り替えボタン描画
				selectedToolbar = GUI.Toolbar(new Rect(50, 20, c_Width-100,60), selectedToolbar, selectLabel);
				if(GUI.changed)
				{
					var it = s_ToolbarInfo.GetEnumerator();
					// Advancing selectedToolbar + 1 times lands on the entry whose label sits at
					// that toolbar index. Choosing a panel flips its visibility rather than
					// switching exclusively to it.
					for(int i = 0;i <= selectedToolbar;i++)
					{
						it.MoveNext();
					}
					stDrawInfo info = it.Current.Value;
					info.m_bVisible = !info.m_bVisible;
				}

				//登録されてる関数コール
				foreach(stDrawInfo info in s_ToolbarInfo.Values)
				{
					if(info.m_bVisible == true)
					{
						// Each panel draws its own window with the ID it was given at
						// registration.
						info.m_Delegate(info.m_WindowID);
					}
				}
			}
		}
    }
	
	/// <summary>
	/// OnGuiDrawButtonWindow
	/// </summary>
	public void OnGuiDrawButtonWindow(int p_WindowID)
	{
		m_ButtonRect = GUI.Window(p_WindowID, m_ButtonRect, onButtonWindow, "SWITCH");
	}

	/// <summary>
	/// onButtonWindow
	/// </summary>
	public void onButtonWindow(int p_WindowID)
	{
		GUILayout.BeginHorizontal("box");
		
		// The button text shows the state that a click will switch to.
		if(GUILayout.Button(s_bLogging == false ?  "LOG ON": "LOG OFF")){
			s_bLogging = !s_bLogging;
		}
		if(GUILayout.Button(s_bStdOutput == false ?  "STD ON": "STD OFF")){
			s_bStdOutput = !s_bStdOutput;
		}
		
		GUILayout.EndHorizontal();
		
		// The window can be dragged from anywhere inside it.
		GUI.DragWindow(new Rect(0, 0, m_ButtonRect.width, m_ButtonRect.height));
	}
	
	
	/// <summary>
	/// onGuiDrawLogWindow
	/// </summary>
	void onGuiDrawLogWindow(int p_WindowID)
	{
		m_LogRect = GUI.Window(p_WindowID, m_LogRect, OnLogWindow, "LOG");
	}
	
	/// <summary>
	/// OnLogWindow
	/// </summary>
	public void OnLogWindow(int p_WindowID)
	{
		GUILayout.BeginVertical ("box");
		if (GUILayout.Button ("CLEAR")) {
			s_Log = string.Empty;
		}
		m_LogScrollPos = GUILayout.BeginScrollView (m_LogScrollPos);
		GUILayout.Label (s_Log);
		GUILayout.EndScrollView ();

		GUILayout.EndVertical ();
		GUI.DragWindow(new Rect(0, 0, m_LogRect.width, m_LogRect.height));
	}
}
