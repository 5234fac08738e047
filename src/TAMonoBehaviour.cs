/*
 * Gives components a shared, group-based pause. Pause sets and Continue clears static flags, one
 * per group index, for one group or all four. Each instance belongs to one group, Player by
 * default. The _sync overloads start a coroutine that waits a given number of seconds, counting
 * time only over fixed steps during which the chosen group is not paused.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// !  Monobehaviour 拡張クラス
/// </summary>
public class TAMonoBehaviour : MonoBehaviour
{
	public enum eGroup
	{
		Player = 0,
		Enemy,
		Timer,
	};

	private const int c_ProcessGroupNum = 4;

	//プロセス中断フラグ
	static bool[] s_Pause = new bool[ c_ProcessGroupNum ];
	

	int m_ProcessGroup;
	
	public static void Pause()
    {
		for(int i = 0;i < c_ProcessGroupNum;i++)
		{
	        Pause(i);
		}
    }

	public static void Pause(eGroup p_ProcessGroup)
	{
        Pause((int)p_ProcessGroup);
	}

    public static void Pause(int p_nProcessGroup)
    {
        // Indexes outside 0 to 3 throw IndexOutOfRangeException.
        s_Pause[p_nProcessGroup] = true;
    }

    public static void Continue()
	{
		for(int i = 0;i < c_ProcessGroupNum;i++)
		{
			Continue(i);
		}	
	}

	public static void Continue(eGroup  p_ProcessGroup)
	{
        Continue((int)p_ProcessGroup);
	}

    public static void Continue(int p_nProcessGroup)
    {
        s_Pause[p_nProcessGroup] = false;
    }

    public eGroup processGroup
    {
        get { return (eGroup)m_ProcessGroup; }
        set { m_ProcessGroup = (int)value; }
    }

    /// <summary>
    /// pause中かどうか
    /// </summary>
    public bool isPausing
    {
        // This reads the flag of this instance's group, so pausing that group is seen by every
        // member.
        get { return s_Pause[m_ProcessGroup]; }
    }

    /// <summary>
    /// waiting until pause end
    /// </summary>
    /// <param name="p_fWaitSeconds">Wait seconds.</param>
    /// <param name="p_ProcessGroup">Process group.</param>
    public Coroutine _sync(float p_fWaitSeconds,eGroup p_ProcessGroup)
    {
        return StartCoroutine(PauseRoutine(p_fWaitSeconds, (int)p_ProcessGroup));
    }

    public Coroutine _sync(float p_fWaitSeconds)
    {
        return StartCoroutine(PauseRoutine(p_fWaitSeconds, m_ProcessGroup));
    }

    public Coroutine _sync()
    {
        return StartCoroutine(PauseRoutine(0, m_ProcessGroup));
    }


    // pauseグループに渡された経過時間を渡して、自分はyield に戻していく。
    private IEnumerator PauseRoutine(float p_fWaitSeconds, int p_ProcessGroup)
    {
        // The do-while waits at least one fixed step even for zero seconds. With 0.5 seconds and
        // 0.25 added per step, it ends after two unpaused steps, plus any steps spent paused.
        float a_fWaitingTime = 0;

        // Updateの更新LOOPで回して、WaitingTimeの累積が、p_fWaitSeconds以上になったら抜ける。
        // PAUSEで止まっていたらSTOPしていた時間は経過に含めないように。
		do {
			while( s_Pause[ p_ProcessGroup ] == true )
	        {
	            yield return new WaitForFixedUpdate(); // 一時停止中無限ループ
	        }

			yield return new WaitForFixedUpdate();
	        a_fWaitingTime += Time.deltaTime;
		} while (a_fWaitingTime < p_fWaitSeconds);
	}
}
