using System;

/// <summary>
/// One pending call of Timer: the callback runs once Delay seconds have passed.
/// </summary>
public class Schedule
{
    public float Delay;
    public float Elapsed;
    public Action<Schedule> Callback;
}
