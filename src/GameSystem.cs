/*
 * Runs as a persistent singleton that switches scenes and forwards frame and physics updates to
 * the current SceneBase. Main loads run as a coroutine through AsyncSceneLoader and wait until
 * m_bLoading clears, then look up the new SceneBase. Additive loads wait in a queue that Update
 * starts one at a time. Both paths share static flags for main, additive and overall loading. A
 * stack of scene numbers supports pushing, popping and returning to an earlier scene. The static
 * entry points depend on state built in Awake, so an instance must exist first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//---------------------------------------------------------------
public class GameSystem : def {

	public defSystem.Scene	initScene = defSystem.Scene.TITLE;

	private static GameSystem	s_Instance	= null;
	public static GameSystem	instance	{ get { return s_Instance; } }

	/// <summary>
	/// True while any main or additive load is outstanding; SceneLoad_Exec waits for it to clear.
	/// </summary>
	static bool				m_bLoading = false;
	static bool				m_bMainSceneLoading = false;
	static bool				m_bAdditiveSceneLoading = false;
	static float			m_fProgress = 0.0f;
	static string[]			c_Progress = new string[]{ ".", "..", "...", "....", "....." };

	/// <summary>
	/// Holds boxed scene numbers; ScenePush stores the scene being left.
	/// </summary>
	static Stack			m_SceneStack = null;
	public delegate void	OnSceneLoadComplete();
	public delegate void	OnSceneAdditiveComplete(int p_nRemainSceneLoad);
	static OnSceneLoadComplete m_OnSceneLoadComplete = null;

	struct stSceneLoadQue {
		public defSystem.Scene				m_SceneNo;
		public OnSceneAdditiveComplete		m_OnSceneAdditiveComplete;
	}

	static List<stSceneLoadQue> m_SceneAdditiveQue;

	static defSystem.Scene	m_CurrentSceneNo = defSystem.Scene.NULL;
	public static defSystem.Scene	currentSceneNo {
		get { return m_CurrentSceneNo; }
		set { m_CurrentSceneNo = value;}
	}

	static SceneBase	m_CurrentScene;


	//---------------------------------------------------------
	public static void Create() {
		Create(defSystem.Scene.NULL);
	}


	//---------------------------------------------------------
	public static void Create(defSystem.Scene p_InitScene) {

		// Reuses the known instance first, then one found on an object named GameSystem. It only
		// builds a new object when neither exists, and only that case applies p_InitScene.
		if (s_Instance != null) return;

		if (GameObject.Find("GameSystem") != null) {
			s_Instance = GameObject.Find ("GameSystem").GetComponent <GameSystem> ();
		}

		if (s_Instance == null) {
			GameObject go = new GameObject ("GameSystem");
			s_Instance = go.AddComponent<GameSystem> ();
			s_Instance.initScene = p_InitScene;
		}
	}

	//---------------------------------------------------------
	void Awake() {

		// Duplicates arriving with a loaded scene destroy themselves, so the first instance and
		// its static state survive.
		if (s_Instance != null && s_Instance != this) {
			Destroy (gameObject);
			return;
		}
	
		s_Instance = this;
		DontDestroyOnLoad (gameObject);

		m_SceneStack = new Stack(8);
		m_SceneAdditiveQue = new List<stSceneLoadQue>();
		m_bLoading = false;
		m_bMainSceneLoading = false;
		m_bAdditiveSceneLoading = false;
		m_fProgress = 0.0f;

		// This lookup covers a scene that is already loaded when the system starts.
		CurrentSceneGet();
	}


	//---------------------------------------------------------
	void CurrentSceneGet() {
		Debug.Log("CurrentSceneGet...");
		// Prefers any SceneBase in the loaded scenes, then falls back to a child named Scene under
		// this object.
		m_CurrentScene = FindObjectOfType<SceneBase>();
		if (m_CurrentScene == null) {
			Transform sceneTr = transform.Find("Scene");
			if (sceneTr != null) {
				m_CurrentScene = sceneTr.gameObject.GetComponent<SceneBase>();
			}
		}
		Debug.Log("m_CurrentScene="+m_CurrentScene);
		if (m_CurrentScene == null) {
			Debug.LogError("Can't find Scene");
		}
	}


	//---------------------------------------------------------
	void Start () {
	}

	
	//---------------------------------------------------------
	void Update () {

		// While a load is running, no new additive load starts and the scene gets no update.
		if (m_bMainSceneLoading || m_bAdditiveSceneLoading) return;

		lock (m_SceneAdditiveQue) {
			if (m_SceneAdditiveQue.Count > 0) {
				m_fProgress = 0.0f;
				m_bAdditiveSceneLoading = true;
				
				// The head entry stays in the queue until its load reports completion, so only one
				// additive load runs at a time.
				stSceneLoadQue que = m_SceneAdditiveQue[0];
				AsyncSceneLoader.Create(defSystem.c_SceneFileName[(int)que.m_SceneNo], true, delegate (float progress) {
					m_fProgress = progress;
					if (progress >= 1.0f) {
						Debug.Log("onCompleted");
						lock (m_SceneAdditiveQue) {
							m_SceneAdditiveQue.RemoveAt(0);
						}
						if (que.m_OnSceneAdditiveComplete != null) {
							// The count passed on is the number still waiting. For example, with
							// three queued, the first callback receives 2.
							que.m_OnSceneAdditiveComplete( m_SceneAdditiveQue.Count );
						}
						m_bAdditiveSceneLoading = false;

						// A main load still running clears the flag itself when it ends.
						if (m_SceneAdditiveQue.Count == 0 && !m_bMainSceneLoading) {
							m_bLoading = false;
							Debug.Log("onCompleted All");
						}

					}
				});
			}
		}

		// Also skips the scene update in the frame an additive load starts.
		if (m_bAdditiveSceneLoading) return;

		if (m_CurrentScene != null) {
			m_CurrentScene.OnUpdate();
		}
	}

	void FixedUpdate() {
		// Physics steps still reach the scene during loads, unlike Update.
		if (m_CurrentScene != null) {
			m_CurrentScene.OnFixedUpdate();
		}
	}


	//---------------------------------------------------------
	void OnGUI() {
	}


	//---------------------------------------------------------
	public static void SceneLoad(defSystem.Scene sceneNo) {
		SceneLoad(sceneNo, null);
	}


	//---------------------------------------------------------
	public static void SceneLoad(defSystem.Scene sceneNo, OnSceneLoadComplete onComplete) {
		s_Instance.SceneLoad_Start( sceneNo, onComplete );
	}

	public void SceneLoad_Start(defSystem.Scene sceneNo, OnSceneLoadComplete onComplete) {
		// The coroutine runs on the persistent instance, so it keeps going across the scene
		// change.
		StartCoroutine(s_Instance.SceneLoad_Exec(sceneNo, onComplete) );
	}


	//---------------------------------------------------------
	public IEnumerator SceneLoad_Exec(defSystem.Scene sceneNo, OnSceneLoadComplete onComplete) {

		// The scene number changes at once, before the load finishes.
		m_CurrentSceneNo = sceneNo;

		m_bMainSceneLoading = true;
		m_OnSceneLoadComplete = onComplete;

		// Unloading before and after the switch frees assets that the outgoing scene no longer
		// uses.
		Resources.UnloadUnusedAssets();
		AsyncSceneLoader.Create(defSystem.c_SceneFileName[(int)sceneNo], false, delegate (float progress) {
			m_fProgress = progress;
			if (progress >= 1.0f) {

				Resources.UnloadUnusedAssets();

				if (m_OnSceneLoadComplete != null) {
					m_OnSceneLoadComplete();
				}

				// Overall loading ends here only when no additive loads are queued; otherwise the
				// last additive completion clears it.
				if (m_SceneAdditiveQue.Count == 0) {
					m_bLoading = false;
				}
				m_bMainSceneLoading = false;

				Debug.Log("SceneLoad onCompleted ("+defSystem.c_SceneFileName[(int)sceneNo]+")");
			}
		});


		// The coroutine waits until this load and any queued additive loads have all finished.
		m_bLoading = true;
		while (m_bLoading) {
			yield return 0;
		}

		// Waits one more frame before looking up the new scene's SceneBase.
		yield return 0;

		CurrentSceneGet();
	}


	//---------------------------------------------------------
	public static void ScenePush(defSystem.Scene sceneNo, OnSceneLoadComplete onComplete) {
		// Pushes the scene being left, so ScenePop can return to it.
		m_SceneStack.Push(m_CurrentSceneNo);
		SceneLoad(sceneNo, onComplete);
	}


	//---------------------------------------------------------
	public static bool ScenePop(OnSceneLoadComplete onComplete) {
		// Returns false and loads nothing when the stack is empty.
		if (m_SceneStack.Count == 0) return false;

		defSystem.Scene sceneNo = (defSystem.Scene)m_SceneStack.Pop();
		SceneLoad(sceneNo, onComplete); 

		return true;
	}


	//---------------------------------------------------------
	public static void SceneMove(defSystem.Scene sceneNo, OnSceneLoadComplete onComplete) {

		// Pops entries down to and including sceneNo, discarding scenes pushed after it. For
		// example, with A then B pushed and a move to A, both B and A are popped.
		if (m_SceneStack.Count > 0) {
			defSystem.Scene scene;
			do {
				scene = (defSystem.Scene)m_SceneStack.Pop();
			} while(scene != sceneNo);
		}

		SceneLoad(sceneNo, onComplete);
	}


	//---------------------------------------------------------
	public static void SceneLoadAdditive(defSystem.Scene sceneNo, OnSceneAdditiveComplete onComplete) {

		lock (m_SceneAdditiveQue) {
			stSceneLoadQue que;
            que.m_SceneNo = sceneNo;
			que.m_OnSceneAdditiveComplete = onComplete;
			m_SceneAdditiveQue.Add( que );
			// Raising m_bLoading here keeps a running SceneLoad_Exec waiting until this additive
			// load also finishes.
			m_bLoading = true;
        }
	}
}
