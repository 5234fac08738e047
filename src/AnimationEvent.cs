using UnityEngine;

/// <summary>
/// アニメーションイベントトリガー用スクリプト
/// </summary>
public class AnimationEvent : MonoBehaviour {

    // オブジェクトにアタッチされたスクリプト自体の場合
    [SerializeField]
    private bool m_bWait = false;
    [SerializeField]
    private bool m_bAnimEnd = false;

    /// <summary> アニメーションを待機する </summary>
    public bool bWait
    {
        get { return m_bWait; }
        set { m_bWait = value; }
    }

    /// <summary> アニメーション終了 </summary>
    public bool bAnimEnd
    {
        get { return m_bAnimEnd; }
        set { m_bAnimEnd = value; }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 音鳴らすだけ
    /// </summary>
    public void SePlay( SoundHelper.eNo p_No )
    {
        SoundHelper.instance.SePlay(p_No);
    }

    /// <summary>
    /// ずっと立ってる
    /// </summary>
    public void AnimationWait()
    {
        // Speed 0 freezes the Animator on its current frame until AnimationResume restores speed
        // 1. Both need an Animator on this object.
        m_bWait = true;
        // gameObject<-自分自身
        gameObject.GetComponent<Animator>().speed = 0;
    }

    /// <summary>
    /// 立ち直り
    /// </summary>
    public void AnimationResume()
    {
        m_bWait = false;
        gameObject.GetComponent<Animator>().speed = 1;
    }

    /// <summary>
    /// アニメの終了。
    /// </summary>
    public void AnimationEnd()
    {
        // Nothing here clears this flag; only the bAnimEnd setter resets it.
        m_bAnimEnd = true;
    }

    /// <summary>
    /// 消す
    /// </summary>
    public void OnDestroy()
    {
        Destroy(gameObject);
    }
}
