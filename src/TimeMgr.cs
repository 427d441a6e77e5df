using System;

public class TimeMgr
{
    /// <summary>
    /// 时间戳（1970年起），bflag 为 true 时为毫秒，否则为秒
    /// </summary>
    public static long GetTimeStamp(bool bflag)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return bflag ? (long)ts.TotalMilliseconds : (long)ts.TotalSeconds;
    }
}
