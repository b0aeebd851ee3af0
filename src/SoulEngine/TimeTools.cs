/*
 * Converts between DateTime and a string of whole seconds since the Unix epoch. GetTimeStamp goes
 * through UTC and drops fractions of a second; ConvertStringToDateTime returns local time and
 * throws on non-numeric text.
 */
using System;

namespace SoulEngine
{
    /// <summary>
    /// 时间与时间戳（Unix 秒，字符串）互转。
    /// </summary>
    public static class TimeTools
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string GetTimeStamp(DateTime time)
        {
            return ((long)(time.ToUniversalTime() - Epoch).TotalSeconds).ToString();
        }

        public static DateTime ConvertStringToDateTime(string timeStamp)
        {
            return Epoch.AddSeconds(long.Parse(timeStamp)).ToLocalTime();
        }
    }
}
