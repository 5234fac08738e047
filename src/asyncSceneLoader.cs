/*
 * Loads a scene asynchronously through a short-lived GameObject. Create adds this component and
 * sets its fields; on the next Start it begins an additive or single load. Update then passes
 * progress to the callback each frame until the load finishes, and destroys the object. OnDestroy
 * sends a final 1.0 to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class AsyncSceneLoader : MonoBehaviour
{
	private onProgress m_dgOnProgress = null;		// コールバック
	private string m_SceneName = null;
	private AsyncOperation m_AO = null;
	private bool m_bAdditive = false;

	//..........................................
	void Start()
	{

		if( m_bAdditive ){
			m_AO = Application.LoadLevelAdditiveAsync( m_SceneName);
		}else{
			m_AO = Application.LoadLevelAsync( m_SceneName);
		}
	}

	//...............................................
	void Update()
	{
		if( m_AO == null ){
			return;
		}

		// Either sign of completion ends polling; the final 1.0 is sent from OnDestroy rather than
		// here.
		if( m_AO.isDone || m_AO.progress == 1.0f ){
			Destroy( gameObject );
		}else
		{
			if( m_dgOnProgress != null ){
				m_dgOnProgress(m_AO.progress);
			}
		}
	}

	void OnDestroy()
	{
		// Nothing was started or it was already finished, so no final progress is sent.
		if( m_AO == null ){
			return;
		}
		m_AO = null;
		if( m_dgOnProgress != null )
		{
			GameObject obj = GameObject.Find( m_SceneName );
			if( obj != null ){
				Debug.Log("Script = " + obj.name);
			}
			// Always reports 1.0 at the end, even if the last polled value was lower.
			m_dgOnProgress(1.0f);
		}
	}


	//...............................................
	public delegate void onProgress(float progress);

	//...............................................
	public static void Create(string sceneName,bool isAdditive, onProgress _onProgress)
	{
		// 並列実行時のロードスレッドの優先度を上げる
		Application.backgroundLoadingPriority = ThreadPriority.High;

		// プログレス監視オブジェクト作成
		GameObject obj = new GameObject("AsyncSceneLoader:"+sceneName);
		AsyncSceneLoader loader = obj.AddComponent<AsyncSceneLoader>();
		// Set right after AddComponent and before Start runs, so Start already sees the scene name
		// and the mode.
		loader.m_dgOnProgress = _onProgress;
		loader.m_SceneName = sceneName;
		loader.m_bAdditive = isAdditive;
	}
}
