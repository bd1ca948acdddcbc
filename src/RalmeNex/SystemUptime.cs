using System;
using System.Diagnostics;

namespace RalmeNex
{
    /// <summary>
    /// Time since the device booted, unaffected by changes to the user's clock.
    /// </summary>
    public static class SystemUptime
    {
        /// <summary>
        /// 100 ns ticks of the monotonic clock; it restarts at reboot.
        /// </summary>
        public static long UptimeTicks
        {
            get
            {
                long timestamp = Stopwatch.GetTimestamp();
                long frequency = Stopwatch.Frequency;
                // Split so the multiplication cannot overflow.
                return timestamp / frequency * TimeSpan.TicksPerSecond
                    + timestamp % frequency * TimeSpan.TicksPerSecond / frequency;
            }
        }
    }
}
