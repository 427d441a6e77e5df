/*
 * Returns Unix time from the UTC clock, cut down to whole seconds or whole milliseconds.
 */
using System;

public class TimeMgr
{
    /// <summary>
    /// 时间戳（1970年起），millisecond 为 true 时为毫秒，否则为秒
    /// </summary>
    public static long GetTimeStamp(bool millisecond)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return millisecond ? (long)ts.TotalMilliseconds : (long)ts.TotalSeconds;
    }
}
