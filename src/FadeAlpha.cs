/*
 * Fades a fixed set of child sprites to zero alpha with iTween after a start delay, and raises
 * their sorting order by 32 in the same pass. Start records the child whose name contains
 * s02_girl, because that name begins several of the lookup paths, and then launches the fade
 * coroutine. Each frame, Update advances a timer and SetTime counts the cloned BG_s02 objects
 * under the object tagged gameRootRhythm. When exactly one or three are found, SetTime starts a
 * second coroutine once. After its own delay, that coroutine raises the same sorting orders by 32
 * again.
 */
using UnityEngine;
using System.Collections;


public class FadeAlpha : MonoBehaviour {
	public	float		m_fFadeInTime;			// フェードインに掛ける時間
	public	float		m_fFadeStartTime;		// フェードインを開始する時間
	public	float		m_fSetOrderInLayerTime;	// オブジェクトのレイヤーを「テキストの背景」にする時間
	public	float		m_fLifeTime;

	public	float		m_fTime;
	private bool 		m_bSet;
	private string		m_name;

	// Use this for initialization
	void Start () {
		Init();
		StartCoroutine("Fade");
	}
	
	// Update is called once per frame
	void Update () {
		m_fTime += Time.deltaTime;
		SetTime();
	}

	void SetTime() {
		// m_bSet stops the scan once the layer coroutine has started, so that coroutine starts at
		// most once.
		if(m_bSet == true) {
			return;
		}

		// Needs an object tagged gameRootRhythm, because the result is used without a null check.
		GameObject rootRhythm	= GameObject.FindGameObjectWithTag("gameRootRhythm");
		int childCount			= rootRhythm.transform.childCount;
		int count = 0;
		for( int i = 0; i < childCount; i++ ) {
			GameObject ob		= rootRhythm.transform.GetChild(i).gameObject;
			string n			= ob.name;

			if( n.Contains("BG_s02") && n.Contains("(Clone)") ) {
				count++;
			}

		}

		// With zero, two or four or more clones, nothing happens and the scan repeats on the next
		// frame.
		if( count == 1 || count == 3 ) {
			m_bSet = true;
			StartCoroutine("SetOrderInLayer");
		}

	}



	// ゲーム用に初期化
	private void Init() {
		m_bSet = false;
		m_fTime = 0;

		// 子の名前を調べよう
		int childCount = this.transform.childCount;
		for(int i = 0; i < childCount; i++) {
			string name = this.transform.GetChild(i).name;
			// If several children match, the last one in child order wins. If none match, m_name
			// stays null, and a null string concatenates as empty text.
			if(name.Contains("s02_girl")) {
				m_name = name;
			}
		}

	}

	private IEnumerator SetOrderInLayer() {
		// The delay counts from the frame SetTime triggers, not from Start.
		yield return new WaitForSeconds(m_fSetOrderInLayerTime);

		


		// 下に重ねる用の絵

		string[] a_Path = new string[]{
			m_name + "/Null/body",

			// 心
			m_name + "/Null/ef_heart/heart",
			m_name + "/Null/ef_heart2/heart",
			m_name + "/Null/ef_heart3/heart",

			// 土煙
			m_name + "/Null/ef_gru/grugru",

			"s02_player/player/Leon_1/body",
			"s02_player/player/Leon_2/body",
			"s02_player/player/Leon_2/onpu",
			"s02_player/player/black32",
			"s02_player/player/spot"
		};

		int nLoopMax = a_Path.Length;
		for(int i = 0; i < nLoopMax; i++ ) {
			// The Find and GetComponent results are used unchecked, so each listed path must exist
			// and carry a SpriteRenderer.
			SpriteRenderer sr = transform.Find(a_Path[i]).GetComponent<SpriteRenderer>();
            sr.sortingOrder = sr.sortingOrder + 32;
        }


		a_Path = new string[]{
			"BG",
			m_name + "/Null/body",
			"s02_player/player/Leon_1/body",
			"s02_player/player/Leon_1/body/arm_2",
			"s02_player/player/Leon_2/body"
		};

		nLoopMax = a_Path.Length;
		// These paths name parents. Only their direct children that have a SpriteRenderer are
		// changed, not the parents themselves or deeper descendants.
		for(int i = 0; i < nLoopMax; i++ ) {
			GameObject parent = transform.Find(a_Path[i]).gameObject;
			int nChildMax = parent.transform.childCount;

			for(int j = 0; j < nChildMax; j++ ) {
				GameObject target = parent.transform.GetChild(j).gameObject;

				if( target.GetComponent<SpriteRenderer>() != null ) {
					SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
					sr.sortingOrder = sr.sortingOrder + 32;
				}
			}
		}
	}


	private IEnumerator Fade() {
		// This delay counts from Start.
		yield return new WaitForSeconds(m_fFadeStartTime);


		string[] a_Path = new string[]{
			m_name + "/Null/body",

			// 心
			m_name + "/Null/ef_heart/heart",
			m_name + "/Null/ef_heart2/heart",
			m_name + "/Null/ef_heart3/heart",

			// 土煙
			m_name + "/Null/ef_gru/grugru",

			"s02_player/player/Leon_1/body",
			"s02_player/player/Leon_2/body",
			"s02_player/player/Leon_2/onpu",
			"s02_player/player/black32",
			"s02_player/player/spot"
		};

		int nLoopMax = a_Path.Length;
		for(int i = 0; i < nLoopMax; i++ ) {
			SpriteRenderer sr = transform.Find(a_Path[i]).GetComponent<SpriteRenderer>();
			// Fades the sprite's alpha linearly from its current value to zero over m_fFadeInTime
			// seconds.
			iTween.ColorTo(sr.gameObject, iTween.Hash("alpha", 0.0f, "islocal", true, "easetype", iTween.EaseType.linear, "time", m_fFadeInTime));

            // The sorting order rises here, and SetOrderInLayer may raise it by another 32 later.
            sr.sortingOrder = sr.sortingOrder + 32;
        }


		a_Path = new string[]{
			"BG",
			m_name + "/Null/body",
			"s02_player/player/Leon_1/body",
			"s02_player/player/Leon_1/body/arm_2",
			"s02_player/player/Leon_2/body"
		};

		nLoopMax = a_Path.Length;
		for(int i = 0; i < nLoopMax; i++ ) {
			GameObject parent = transform.Find(a_Path[i]).gameObject;
			int nChildMax = parent.transform.childCount;

			for(int j = 0; j < nChildMax; j++ ) {
				GameObject target = parent.transform.GetChild(j).gameObject;

				if( target.GetComponent<SpriteRenderer>() != null ) {
					// The same parent list as in SetOrderInLayer: only direct children with a
					// SpriteRenderer fade and move up in sorting order.
					iTween.ColorTo(target, iTween.Hash("alpha", 0.0f, "islocal", true, "easetype", iTween.EaseType.linear, "time", m_fFadeInTime));

					SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
					sr.sortingOrder = sr.sortingOrder + 32;
				}
			}
		}
	}
}
