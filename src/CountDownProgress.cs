using UnityEngine;
using System.Timers;

/// <summary>
/// Drains a sprite's fill over CountDownTime seconds, then sends a restart event.
/// </summary>
public class CountDownProgress : MonoBehaviour
{
    /// <summary>
    /// 倒计时时间，以秒为单位
    /// </summary>
    public int CountDownTime;

    public UISprite mProgress;
    /// <summary>
    /// 进度条比率
    /// </summary>
    float rate = 0.01f;
    /// <summary>
    /// 每次tick减少的值
    /// </summary>
    float fillPerTick;
    /// <summary>
    /// 计时器
    /// </summary>
    System.Timers.Timer timer;

    void Start()
    {
        // Ticks every 10 ms on a System.Timers thread; each tick's work is queued to the main
        // thread.
        timer = new System.Timers.Timer(10);
        timer.Elapsed += new ElapsedEventHandler(this.UpdateProgress);
        timer.AutoReset = true;
        timer.Enabled = true;
        StartCountDown();
    }

    void OnDestroy()
    {
        if (timer != null)
            timer.Dispose();
    }

    /// <summary>
    /// 处理计时器超时事件  
    /// </summary>
    private void UpdateProgress(object source, ElapsedEventArgs e)
    {
        Game.Singleton.QueueOnMainThread(() =>
        {
            mProgress.fillAmount -= fillPerTick;
            if (mProgress.fillAmount <= 0)
            {
                StopCountDown();
            }
        });
    }


    public void StartCountDown()
    {
        // Each tick removes 0.01/CountDownTime of fill. With 5 s that is 0.002 per tick, so 500
        // ticks of 10 ms give 5 s. A CountDownTime of 0 gives infinity and empties the bar on the
        // first tick.
        fillPerTick = rate / CountDownTime;
        timer.Start();
    }

    /// <summary>
    /// Stopping also refills the bar and always fires a RestartEvent with actionType 1.
    /// </summary>
    public void StopCountDown()
    {
        timer.Stop();
        mProgress.fillAmount = 1f;
        RestartEvent re = new RestartEvent();
        re.actionType = 1;
        Game.Singleton.CurrentState.EventProc.SendEvent(re, null, 0f);
    }



}
