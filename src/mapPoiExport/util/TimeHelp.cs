using System;

namespace mapPoiExport.util
{
    public class TimeHelp
    {
        /// <summary>
        /// Milliseconds since the Unix epoch (UTC), the unit of the licence's ExpireTime.
        /// </summary>
        public static long ConvertDateTimeToInt(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeMilliseconds();
        }
    }
}
