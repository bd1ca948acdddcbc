using System;

namespace RalmeNex.RealDateTime
{
    /// <summary>
    /// A known UTC time and the device uptime at that moment, saved with JsonUtility (which cannot
    /// store System.DateTime, so the time is kept as ticks).
    /// </summary>
    [Serializable]
    public class DateTimeData
    {
        public long lastSystemUptimeTicks;
        public long lastDateTimeTicks;

        private DateTimeData()
        {
        }

        public DateTimeData(long uptimeTicks, System.DateTime utc)
        {
            lastSystemUptimeTicks = uptimeTicks;
            lastDateTimeTicks = utc.Ticks;
        }

        public System.DateTime LastDateTime
        {
            get { return new System.DateTime(lastDateTimeTicks, DateTimeKind.Utc); }
        }
    }
}
