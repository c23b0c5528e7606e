using System;

namespace TelviLix.Utils
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Returns the current East-coast US time, which is used for most
        /// server activities
        /// </summary>
        public static DateTime GetServerTime()
        {
            var deviceTimeZone = TimeZoneInfo.Local;
            var serverTimeZone = TimeZoneInfo.FindSystemTimeZoneById("US/Eastern");
            return TimeZoneInfo.ConvertTime(DateTime.Now, deviceTimeZone, serverTimeZone);
        }

        /// <summary>
        /// Converts the provided datetime based on the eastern US TZ Info
        /// to the device's local timezone
        /// </summary>
        public static DateTime ConvertFromServerToLocalTime(DateTime inputTime)
        {
            var deviceTimeZone = TimeZoneInfo.Local;

            TimeZoneInfo serverTimeZone = null;
            try { serverTimeZone = TimeZoneInfo.FindSystemTimeZoneById("US/Eastern"); }
            catch (TimeZoneNotFoundException) { }
            if (serverTimeZone == null)
                serverTimeZone = TimeZoneInfo.Local;
            
            return TimeZoneInfo.ConvertTime(inputTime, serverTimeZone, deviceTimeZone);
        }
    }
}
