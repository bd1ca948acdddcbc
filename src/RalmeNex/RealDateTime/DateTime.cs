using System;
using UnityEngine;

namespace RalmeNex.RealDateTime
{
    /// <summary>
    /// Keeps a reference UTC time paired with the device uptime at that moment; current time is the
    /// reference plus the uptime elapsed since.
    /// </summary>
    public class DateTime
    {
        /** 
        
        * DateTime Singleton pattern https://en.wikipedia.org/wiki/Singleton_pattern

        **/
        
        private const string PLAYER_PREFS_KEY = "RalmeNex.RealDateTime.Data";
        private static DateTime instance;



        DateTimeData Data;
        DateTime()
        {
            // On first time Load Data Takes NetworkTime Include  User Change SystemTime After reboot 
            long utime = SystemUptime.UptimeTicks;
            if (PlayerPrefs.HasKey(PLAYER_PREFS_KEY))
            {
                string json = PlayerPrefs.GetString(PLAYER_PREFS_KEY);
                Data = JsonUtility.FromJson<DateTimeData>(json);
                // Uptime restarts at boot, so a stored count not below the current one means the
                // saved pair is stale; fall back to the device clock.
                if (Data.lastSystemUptimeTicks >= utime) //System is restarted
                    ResetData(System.DateTime.UtcNow, utime);
            }
            else
            {
                ResetData(System.DateTime.UtcNow, utime);
            }
            // after updating data from File Youb Need TO get New DateTime From NTPServer
            NTP.NTPServer.GetUtcNow((dt,error) =>
            {
                if (string.IsNullOrEmpty(error) && dt.CompareTo(System.DateTime.MinValue) > 0)
                {
                    Debug.Log("Got NTP time: " + dt);
                    // Read uptime again rather than reusing utime, since the reply arrives later.
                    ResetData(dt, SystemUptime.UptimeTicks);
                }
                else
                {
                    Debug.Log("Got NTP time error: " + error);
                }
                    
            });
        }
        /// <summary> Get Actual Date Time It's Calculating By Using Data File </summary>
        public static System.DateTime UtcNow
        {
            get
            {
                return Instance.utcNow;
            }
        }
        private static DateTime Instance
        {
            get
            {
                if (instance == null)
                    instance = new DateTime();
                return instance;
            }
        }
        private System.DateTime utcNow
        {
            get
            {
                // calculating Now Time using last knowen DateTime Or last NetworkTime And Uptime(Ticks)
                long diff = SystemUptime.UptimeTicks - Data.lastSystemUptimeTicks;
                // diff goes to AddTicks, so UptimeTicks must count 100 ns ticks: 600,000,000
                // elapsed adds one minute.
                return Data.LastDateTime.AddTicks(diff);
            }
        }
        private void ResetData(System.DateTime dt, long upTime)
        {
            Data = new DateTimeData(upTime, dt);
            SaveData();
        }
        private void SaveData()
        {
            PlayerPrefs.SetString(PLAYER_PREFS_KEY, JsonUtility.ToJson(Data));
            PlayerPrefs.Save();            
        }

      


    }

}
