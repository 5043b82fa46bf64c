/*
 * Runs delayed calls: SetSchedule(delay, callback) calls back once after delay seconds of frame
 * time. Lives on its own object that survives scene loads, made on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{
    static Timer msSingleton;

    public static Timer Singleton
    {
        get
        {
            if (msSingleton == null)
            {
                GameObject go = new GameObject("Timer");
                DontDestroyOnLoad(go);
                msSingleton = go.AddComponent<Timer>();
            }
            return msSingleton;
        }
    }

    private List<Schedule> mSchedules = new List<Schedule>();

    public Schedule SetSchedule(float delay, Action<Schedule> callback)
    {
        Schedule s = new Schedule();
        s.Delay = delay;
        s.Callback = callback;
        mSchedules.Add(s);
        return s;
    }

    void Update()
    {
        List<Schedule> due = null;
        for (int i = 0; i < mSchedules.Count; )
        {
            Schedule s = mSchedules[i];
            s.Elapsed += Time.deltaTime;
            if (s.Elapsed >= s.Delay)
            {
                mSchedules.RemoveAt(i);
                (due = due ?? new List<Schedule>()).Add(s);
            }
            else
            {
                i++;
            }
        }
        if (due != null)
        {
            foreach (Schedule s in due)
                s.Callback(s);
        }
    }
}
