using System;

/// <summary>
/// Clock for timeouts.
/// </summary>
public class TimeKeeper : SingletonMonoBehaviour<TimeKeeper>
{
    public static DateTime Now
    {
        get { return DateTime.Now; }
    }
}
