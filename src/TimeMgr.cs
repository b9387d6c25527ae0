/*
 * Runs a once-per-second loop for the life of the component: it counts elapsed seconds, saves the
 * player's last time mark every ten seconds, refreshes a seconds-based tick and then calls the
 * subscriber. Awake publishes the instance before the Start coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeMgr : MonoBehaviour
{
    static public TimeMgr Instance;

    public Action ActionTimeCall;
    public int GameTime;
    public long CurTick;
    /// <summary> 時間單位 1秒</summary>
    public int Tick_Unit = 10000000;
    /// <summary> 恢復1體力單位 900 秒 = 15 分 </summary>
    public int RecoverTime = 900;

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            yield return new WaitForSeconds(1);

            GameTime++;
            if (GameTime % 10 == 0)
            {
                // CurTick still holds the value from the previous pass here, so the saved mark
                // trails the current second by one.
                GameData.PlayerData.LastTimeMark = CurTick;
                GameData.StoreData();
            }

            // DateTime ticks are 100 ns each, so dividing by 10,000,000 gives whole seconds.
            CurTick = System.DateTime.Now.Ticks / Tick_Unit;
            if (ActionTimeCall != null)
                ActionTimeCall();
        }
    }
}
