using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Track 0 is reserved for BGM; tracks 1 and up are shared by sound effects.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static int c_TrackNum = 4;
	public static int c_DefaultPriority = 128;
	public static float c_DefaultPitch = 1;
	public static float c_DefaultVolume = 1;

	static SoundManager s_Instance;
	Dictionary<int,AudioClip> m_Clips; 
	AudioSource[] m_Tracks;
	/// <summary>
	/// A single volume is used for every track; nothing changes it after start.
	/// </summary>
	float m_Volume = c_DefaultVolume;
	// BgmStop のフェード。BgmPlay で止める
	Coroutine m_BgmFade;

	static public SoundManager instance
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

	public Dictionary<int,AudioClip> clips
	{
		get{
			return m_Clips;
		}
		set{
			m_Clips = value;
		}
	}

	/// <summary>
	/// Create
	/// </summary>
	static public SoundManager Create()
	{
		if(s_Instance != null)return s_Instance;
		
		GameObject g = new GameObject("SoundManager");
		s_Instance = g.AddComponent<SoundManager>();

		return s_Instance;
	}

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// A duplicate instance destroys itself, so only one survives across scenes.
		if (s_Instance != null && s_Instance != this) 
		{
			GameObject.Destroy (this.gameObject);
			return;
		}
		// アプリケーションの寿命を管理するタイプのマネージャなので DontDestroy を付加しておく
		DontDestroyOnLoad (this.gameObject);
		s_Instance = this;

		// The tracks are made here, so a sound can play or stop in the same frame as Create.
		m_Tracks = new AudioSource[c_TrackNum];
		for(int i = 0;i < c_TrackNum;i++)
		{
			m_Tracks[i] = gameObject.AddComponent<AudioSource>();	
		}
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// void SeTrackGet
	/// </summary>
	public AudioSource SeTrackGet(int p_nTrackNo,int p_nPriorityOffset,bool p_bMultiplex,AudioClip p_Clip )
	{
		// In Unity a lower priority value means a more important sound. The offset shifts the
		// default of 128.
		int myPriority = c_DefaultPriority + p_nPriorityOffset;

		// Without multiplexing, a track already holding this clip is reused, cutting off its
		// current playback.
		if(p_bMultiplex == false)
		{
			//多重再生禁止だったら、同じクリップが見つかったらそれを使用する。
			for(int i = 1;i < m_Tracks.Length;i++){
				if(m_Tracks[i].clip == p_Clip)
				{
					m_Tracks[i].priority = myPriority;
					return m_Tracks[i];
				}
			}
		}


		//もし空きトラックがあったら、それに登録し、再生
		for(int i = 1;i < m_Tracks.Length;i++){
			if(m_Tracks[i].isPlaying == false)
			{
				m_Tracks[i].priority = myPriority;
				return m_Tracks[i];
			}
		}

		//上記でヒットしなかったら、優先度の低いものを探して、それで再生。
		for(int i = 1;i < m_Tracks.Length;i++){
			// Takes over a track only when that track is less important than the new sound.
			if(m_Tracks[i].priority > myPriority)
			{
				m_Tracks[i].Stop();
				m_Tracks[i].priority = myPriority;
				return m_Tracks[i];
			}
		}

		//もし、同じだったら、たまってたやつを止めて再生開始
		for(int i = 1;i < m_Tracks.Length;i++){
			// With equal priority, the first matching track is stopped and reused.
			if(m_Tracks[i].priority == myPriority)
			{
				m_Tracks[i].Stop();
				m_Tracks[i].priority = myPriority;
				return m_Tracks[i];
			}
		}

		//それでも無かったら、処理を抜ける
		return null;
	}

	/// <summary>
	/// void BgmTrackGet
	/// </summary>
	public AudioSource BgmTrackGet()
	{
		return m_Tracks[0];
	}

	/// <summary>
	/// 全て停止
	/// </summary>
	public void StopAll()
	{
		BgmStop();
		SeStop();
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void SePlay(int p_No,int p_nTrackNo)
	{
		SePlay(p_No,p_nTrackNo,c_DefaultPriority,c_DefaultPitch,false);
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void SePlay(int p_No,int p_nTrackNo,int p_Priority,float p_Pitch)
	{
		SePlay(p_No,p_nTrackNo,p_Priority,p_Pitch,false);
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void SePlay(int p_No,int p_nTrackNo,int p_Priority,float p_Pitch,bool p_bMultiplex,bool p_bLoop = false)
	{
		// An unknown p_No throws KeyNotFoundException.
		AudioSource track = SeTrackGet(p_nTrackNo,p_Priority,p_bMultiplex,m_Clips[p_No]);

		//どのトラックも使用中で優先度が高いときは鳴らさない
		if(track == null)
		{
			return;
		}

		track.clip = m_Clips[p_No];

		if(track.clip == null)
		{
			Debug.LogError("SePlay Error. AudioCLip is null");
			return;
		}
		track.volume = m_Volume;
		track.loop = p_bLoop;
		track.pitch = p_Pitch;
		track.Play();
	}

	/// <summary>
	/// SE停止
	/// </summary>
	public void SeStop()
	{
		//トラック0はBGM用なので、それ以外
		for(int i = 1;i < m_Tracks.Length;i++)
		{
			if(m_Tracks[i] != null)
			{
				m_Tracks[i].Stop();
			}
		}
	}
	
	/// <summary>
	/// BGM再生
	/// </summary>
	public void BgmPlay(int p_No)
	{
		BgmPlay(p_No,true);
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	public void BgmPlay(int p_No,bool p_Loop)
	{
		AudioSource track = BgmTrackGet();

		// A fade-out still running from BgmStop is cancelled, so it cannot lower or stop this music.
		if(m_BgmFade != null)
		{
			StopCoroutine(m_BgmFade);
		}

		// The same clip is not restarted, so asking for the BGM that is already playing keeps it
		// going without a seam.
		if(track.clip != m_Clips[p_No])
		{
			track.clip = m_Clips[p_No];
			if(track.clip == null)
			{
				Debug.LogError("SePlay Error. AudioCLip is null");
				return;
			}
		}
		track.volume = m_Volume;
		track.priority = c_DefaultPriority;
		track.loop = p_Loop;
		if(track.isPlaying == false)
		{
			track.Play();
		}
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	/// <param name="p_FadeTime">フェードタイム</param>
	public void BgmStop(float  p_FadeTime = 0)
	{
		AudioSource track = BgmTrackGet();
		
		if(track != null)
		{
			if(p_FadeTime == 0)
			{
				track.Stop();
			}else{
				// The fade runs toward 0 on track 0 and stops the track when it finishes, unless
				// BgmPlay cancels it first.
				m_BgmFade = StartCoroutine(Fade_Exec(0,p_FadeTime,0,true));
			}
		}
	}

	/// <summary>
	/// ボリュームフェードイン、またはフェードアウト呼び出し
	/// </summary>
	public IEnumerator Fade_Exec(int p_nTrackNo,float p_FadeTime,float p_Volume,bool stopAtFinish)
	{
		AudioSource track = m_Tracks[p_nTrackNo];
		float vol0 = track.volume;
		
		float t = 0;
		// Volume moves linearly by fixed timesteps. From 1 to 0 over 1 s with a 0.02 s step, it
		// drops 0.02 per step. A fade time of 0 skips the loop.
		while(t < p_FadeTime){
			yield return new WaitForFixedUpdate();
			t += Time.fixedDeltaTime;
			//終了チェック
			if(t >= p_FadeTime)
			{
				t = p_FadeTime;
			}
			float vol = vol0 + (p_Volume-vol0)*(t/p_FadeTime);
			
			//終了チェック
			if(t >= p_FadeTime)
			{
				t = p_FadeTime;
			}
			
			track.volume = vol;
		}
		
		if( stopAtFinish)
		{
			track.Stop();
		}
	}
	
}
