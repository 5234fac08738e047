/*
 * Builds and fills the end-of-run result window. Create instantiates the window prefab, stores the
 * distance, turns the three skip counts into rounded percentages of the bar count, nudges the
 * largest by one point toward a total of 100, and stores item or defeat counts depending on the
 * mode flag in def. Start later copies the stored fields into the labels, so Create must set them
 * before the first frame. Button presses arrive through onButtonDidPush, which maps a GeneralData
 * value to retry or ranking.
 */
using UnityEngine;

public class Result : MonoBehaviour
{
	// オブジェクトの検索等に使用
	public static string s_Tag = "result";

    public GameObject milenum;

    [SerializeField]
    UILabel zeroskip_label;    // ０スキップ達成率

    [SerializeField]
    UILabel oneskip_label;    // １スキップ達成率

    [SerializeField]
    UILabel twoskip_label;    // ２スキップ達成率

    [SerializeField]
    UILabel itemget_label;    // アイテム取得数

    [SerializeField]
    UILabel itemmissget_label;    // アイテム逃し数

    [SerializeField]
    UILabel defeats_label;    // ４期達成数

    [SerializeField]
    UILabel evaluate_label;    // 全体評価（レベルor秒数）
	
    int m_nMileNum;

    int m_nZeroSkip_Average;
    int m_nOneSkip_Average;
    int m_nTwoSkip_Average;

    int m_nItemGet;
    int m_nItemMissGet;

    int m_nDefeats;

    string m_EvaluateText;

    public GameObject btn_retry;

    // ボタン
    public enum eButton
    {
        Retry,     // リトライ
        Ranking,   // ランキング
    }

    // 生成
    static public Result Create(GameObject p_Parent, int p_nMileNum, int p_nBarCount,
        int p_nZeroSkip, int p_nOneSkip, int p_nTwoSkip, int p_nItemGet, int p_nItemMissGet, int p_nDefeats)
    {

        // リソースの読み込みとインスタンス化 obj_prefab変数に作られる
        GameObject obj_prefab = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "wnd_result", ResourceManager.eGroup.EXTERNAL, Vector3.zero);
        // ウィンドウ初期化
        Result result = obj_prefab.GetComponent<Result>();

        result.m_nMileNum = p_nMileNum;

        float f_rate = 0;

        // A percentage is computed only for a positive count; otherwise the field keeps its
        // default 0. For example, 7 of 20 bars gives 35.0, which rounds to 35.
        if (p_nZeroSkip > 0)
        {
            f_rate = ((float)p_nZeroSkip / (float)p_nBarCount) * 100;
            result.m_nZeroSkip_Average = Mathf.RoundToInt(f_rate);
        }

        if (p_nOneSkip > 0)
        {
            f_rate = ((float)p_nOneSkip / (float)p_nBarCount) * 100;
            result.m_nOneSkip_Average = Mathf.RoundToInt(f_rate);
        }

        if (p_nTwoSkip > 0)
        {
            f_rate = ((float)p_nTwoSkip / (float)p_nBarCount) * 100;
            result.m_nTwoSkip_Average = Mathf.RoundToInt(f_rate);
        }

        int n_total = result.m_nZeroSkip_Average + result.m_nOneSkip_Average + result.m_nTwoSkip_Average;
        int[] n_skip = new int[3] { result.m_nZeroSkip_Average,result.m_nOneSkip_Average, result.m_nTwoSkip_Average };
        int n_maxnum = Mathf.Max(n_skip);


        // Separate rounding can make the three add to 99 or 101. For example, 1 of 3 bars in each
        // category gives 33, 33, 33, a total of 99, so zero-skip becomes 34. Ties go to zero, then
        // one, then two skips. A total of 0 is left alone.
        if (n_total < 100 && n_total != 0)
        {
            if (result.m_nZeroSkip_Average == n_maxnum)
            {
                result.m_nZeroSkip_Average += 1;
            }
            else if (result.m_nOneSkip_Average == n_maxnum)
            {
                result.m_nOneSkip_Average += 1;
            }
            else if (result.m_nTwoSkip_Average == n_maxnum)
            {
                result.m_nTwoSkip_Average += 1;
            }

        }
        else if (n_total > 100 && n_total != 0)
        {
            if (result.m_nZeroSkip_Average == n_maxnum)
            {
                result.m_nZeroSkip_Average -= 1;
            }
            else if (result.m_nOneSkip_Average == n_maxnum)
            {
                result.m_nOneSkip_Average -= 1;
            }
            else if (result.m_nTwoSkip_Average == n_maxnum)
            {
                result.m_nTwoSkip_Average -= 1;
            }
        }

        // The flags are checked in order, so only one branch runs. Fields not set here stay 0 and
        // Start still shows them as "0". Moving the retry button to x 0 keeps its y, and z becomes
        // 0.
        if (def.isEndlessJourney) // リザルト遷移がエンドレス経由の場合
        {
            result.m_nItemGet = p_nItemGet;
            result.m_nItemMissGet = p_nItemMissGet;
            result.btn_retry.transform.localPosition = new Vector3(0.0f, result.btn_retry.transform.localPosition.y);
        }
        else if (def.isBurarinpic) // リザルト遷移がぶらり経由の場合
        {
            result.m_nDefeats = p_nDefeats;
            result.btn_retry.transform.localPosition = new Vector3(0.0f, result.btn_retry.transform.localPosition.y);
        }
        else if (def.isRanking && !Application.isEditor && !def.c_bAUSmartPass)
        {
            AdManager.instance.googleAdsManager.RequestInterstitial();
        }

        // The evaluation text is read once here, when the window is created.
        result.m_EvaluateText = Evaluate.EvaluateText_Get();


        return result;
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after Create has returned, so every label shows the value stored there.
        def.DrawNumber(this.milenum, 5, m_nMileNum, "num_m", true, false); // 里数

        zeroskip_label.text = m_nZeroSkip_Average.ToString(); // ０スキップ達成率
        oneskip_label.text = m_nOneSkip_Average.ToString(); // 1スキップ達成率
        twoskip_label.text = m_nTwoSkip_Average.ToString(); // 2スキップ達成率

        itemget_label.text = m_nItemGet.ToString(); // アイテム成功数
        itemmissget_label.text = m_nItemMissGet.ToString(); // アイテム失敗数

        defeats_label.text = m_nDefeats.ToString();

        evaluate_label.text = m_EvaluateText;
    }

    // Update is called once per frame
    void Update()
    {
    }

    // ランキング
    public void RankingDidPush()
    {
        // The game scene object is found through scn_game's tag each time, and the press is
        // forwarded to it.
        scn_game scn_game = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
        scn_game.RankingDidPush();
    }

    // ゲームに戻る
    public void RetryDidPush()
    {
        // コンティニュー処理
        RecordData.PlayCount_Update();

        // コンティニューフラグを FALSE
        scn_game.s_bContinued = false;

        // サウンド止める
        SoundHelper.instance.StopAll();

        // Uses the same conditions as the ad request in Create. The flag is static, so it survives
        // the scene reload below.
        if (def.isRanking && !def.c_bAUSmartPass && !Application.isEditor)
        {
            scn_game.s_bInterstitialShow = true;
        }
            

        // ゲーム画面を読み込み直す
        UnityEngine.SceneManagement.SceneManager.LoadScene(def.c_SceneName_Game);
    }

    // ボタンが押された時に通知を受け取る
    public void onButtonDidPush(GameObject p_Sender)
    {
        //各GameObjectにScriptを追加してGeInspectorウィンドウ上でvalueを設定しておく
        GeneralData generalData = p_Sender.GetComponent<GeneralData>();

        //ボタンを探す
        int nButton = -1;
        // If the sender has no GeneralData, nButton stays -1, matches no case, and the press is
        // ignored.
        if (generalData != null)
        {
            nButton = generalData.intValue;
        }

        switch (nButton)
        {
            // The enum order makes intValue 0 mean retry and 1 mean ranking.
            case (int)eButton.Retry:
                SoundHelper.instance.SePlay
                    (SoundHelper.eNo.se_ok);
                RetryDidPush();
                break;

            case (int)eButton.Ranking:
                SoundHelper.instance.SePlay
                    (SoundHelper.eNo.se_ok);
                RankingDidPush();
                break;
        }
    }
}
