/*
 * Reports local wall-clock time in seconds (ticks are 100 ns, hence the 1e-7 factor), and seconds
 * elapsed since static initialisation.
 */
using System;


/// <summary>
/// 获取系统时间
/// </summary>
public static class SystemTime
{
    private static double _timeAtLaunch = SystemTime.time;
    public static double time
    {
        get
        {
            long ticks = DateTime.Now.Ticks;
            double time = ticks * .0000001;
            return time;
        }
    }

    public static double timeSinceLaunch
    {
        get
        {
            return SystemTime.time - _timeAtLaunch;
        }
    }
}
