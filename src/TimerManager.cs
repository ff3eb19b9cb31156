/*
 * Named one-shot timers on the game clock. AddTimer(key, seconds, callback) starts (or restarts)
 * the timer of that key; when the time has passed the callback runs once and the timer is gone.
 * BreakTimer stops a timer so it never fires; Destroy forgets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerManager : SingleMonoBehaviour<TimerManager>
{
    class Timer
    {
        public float remain;
        public Action<object[]> callback;
        public bool stopped;
    }

    readonly Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

    public static TimerManager Instance
    {
        get { return Ins; }
    }

    public void AddTimer(string key, float time, Action<object[]> callback)
    {
        timers[key] = new Timer { remain = time, callback = callback };
    }

    public void BreakTimer(string key)
    {
        Timer timer;
        if (timers.TryGetValue(key, out timer))
        {
            timer.stopped = true;
        }
    }

    public void Destroy(string key)
    {
        timers.Remove(key);
    }

    void Update()
    {
        foreach (var key in new List<string>(timers.Keys))
        {
            Timer timer;
            if (!timers.TryGetValue(key, out timer) || timer.stopped)
            {
                continue;
            }
            timer.remain -= Time.deltaTime;
            if (timer.remain <= 0)
            {
                // 先に消してから呼ぶ（コールバック内で同じキーを登録できるように）
                timers.Remove(key);
                if (timer.callback != null)
                {
                    timer.callback(new object[0]);
                }
            }
        }
    }
}
