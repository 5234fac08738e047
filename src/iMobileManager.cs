using UnityEngine;

public class iMobileManager : MonoBehaviour 
{
    public delegate void spotDidShowDelegate();
    public delegate void spotDidClickDelegate();
    public delegate void spotDidCloseDelegate();
    public delegate void spotDidFailDelegate();

	/** テストか */
	[SerializeField]
    private bool m_bTest;
	// プロパティ
	public string partnerId;
	public string mediaId;
	public string spotId;

    // 1回ゲーム起動で1回表示。
    static bool c_bViewed = false;

    /** スポットが表示できる状態になり画面に表示された */
	public spotDidShowDelegate spotDidShowCallback;
    /** スポットがクリックされた */
	public spotDidClickDelegate spotDidClickCallback;
    /** スポットが閉じた */
	public spotDidCloseDelegate spotDidCloseCallback;
    /** スポットの読込みが失敗して表示されなかった */
	public spotDidFailDelegate spotDidFailCallback;

    /// <summary> 初期化 </summary>
    public void Init()
    {
        // c_bViewed is static. Once any instance shows a spot, or fails with a fail callback set,
        // Init skips SDK setup until the next launch.
        if (c_bViewed == false)
        {
            // テストモードで実行するか
            IMobileSdkAdsUnityPlugin.setTestMode(m_bTest);

            // メソッドの呼び出し先
            IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);

            // 全画面スポットを使用する設定を行う
            IMobileSdkAdsUnityPlugin.registerFullScreen(partnerId, mediaId, spotId);

            // 広告枠の取得開始
            IMobileSdkAdsUnityPlugin.start(spotId);
        }
    }

	/// <summary>
	/// 表示
	/// スポットを表示する
    /// スポットが表示できる状態にならなかった場合は何もしない
	/// </summary>
    public void Show(spotDidCloseDelegate p_Del)
    {
        // The flag is set right after the show call, before any close event. Any later call runs
        // p_Del at once, and a spot that fails to show runs it on failure, so the caller always
        // continues.
        if (c_bViewed == false)
        {
            spotDidCloseCallback += p_Del;

            // 広告枠を表示する
            IMobileSdkAdsUnityPlugin.show(spotId);

            c_bViewed = true;
        }
        else
        {
            p_Del();
        }

    }


	///----------------
	/// メソッド
	///----------------

	/**
	 * スポットが表示できる状態になり画面に表示された 
	 */
	private void imobileSdkAdsSpotDidShow(string value)
	{
		if (spotDidShowCallback != null)
		{
			spotDidShowCallback();
		}
	}

	/**
	 * スポットがクリックされた
	 * @param  イベント発生元の広告枠ID(アイアドの管理画面にある広告枠ID)
	 */
	private void imobileSdkAdsSpotDidClick(string value)
	{
		if (spotDidClickCallback != null)
		{
			spotDidClickCallback();
		}
	}

	/**
	 * スポットが閉じた
	 * @param value イベント発生元の広告枠ID(アイアドの管理画面にある広告枠ID)
	 */
	private void imobileSdkAdsSpotDidClose(string value)
	{
		if (spotDidCloseCallback != null)
		{
			spotDidCloseCallback();
		}
	}

	/**
	 * スポットの読込みが失敗して表示されなかった
	 * @param spotIdAndFailReason failの後にスポットID:失敗の説明が続く
	 */
	private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason)
	{
		if (spotDidFailCallback != null)
		{
            // A failure counts as viewed only when a fail callback is set.
            c_bViewed = true;
            spotDidFailCallback();
        }
        // A spot that failed after Show never closes, so the caller waiting on it goes on here.
        if (spotDidCloseCallback != null)
        {
            spotDidCloseCallback();
            spotDidCloseCallback = null;
        }
	}
}
