/*
 * Manages a pool of ten life slots that refill on a queue, plus a timed unlimited mode. Slots are
 * loaded lazily from PlayerPrefs on first use and compared against RealDateTime.DateTime.UtcNow.
 * Spending a slot schedules its refill twenty minutes after the latest pending refill, so lives
 * come back one at a time. While UnlimitedTo lies in the future, SpendLife consumes nothing.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using RalmeNex;
using RealDateTime = RalmeNex.RealDateTime;

public class Lives
{

    const int LIVES_COUNT = 10;
    const int REFILL_TIME_IN_MINUTES = 20;

    private Lives()
    {
      
    }

    public static Lives LoadFromPrefs()
    {
        string key = "Lives.UnlimitedTo";
        DateTime defaultValue = DateTime.MinValue;
        // The initializer goes through the UnlimitedTo setter, so an expired stored value has its
        // key deleted at load.
        return new Lives() { UnlimitedTo = DateTime.Parse(PlayerPrefs.GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture) };
    }

    private DateTime unlimitedTo;

    public DateTime UnlimitedTo
    {
        get
        {
            return unlimitedTo;
        }
        private set
        {
            unlimitedTo = value;
            // IsUnlimited reads the value just assigned, so assigning a past time removes the key
            // instead of storing it.
            if (!IsUnlimited)
            {
                PlayerPrefs.DeleteKey("Lives.UnlimitedTo");
            }
            else
            {
                PlayerPrefs.SetString("Lives.UnlimitedTo", unlimitedTo.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public bool IsUnlimited
    {
        get
        {
            return UnlimitedTo.CompareTo(RealDateTime.DateTime.UtcNow) > 0;
        }
    }

    public int AvailableLivesCount
    {
        get
        {
            int count = 0;
            DateTime dt = new DateTime(RealDateTime.DateTime.UtcNow.Ticks);
            foreach (Life item in LivesList)
            {
                if (item.GetIsAvailable(dt))
                {
                    count++;
                }

            }
            return count;
        }
    }

    public TimeSpan TimeToNextLife
    {
        get
        {
            DateTime res = DateTime.MaxValue;
            if (AvailableLivesCount >= LIVES_COUNT)
            {
                return TimeSpan.Zero;
            }
            DateTime dt = RealDateTime.DateTime.UtcNow;
            foreach (Life item in LivesList)
            {
                if (!item.GetIsAvailable(dt))
                {
                    if (item.AvailableTime.CompareTo(res) < 0)
                    {
                        res = item.AvailableTime;
                    }
                }
            }
            // Returns the earliest refill among unavailable slots, minus now, and returns zero
            // when all ten slots are available.
            return res.Subtract(RealDateTime.DateTime.UtcNow);
        }
    }

    public string TimeToNextLifeString
    {
        get
        {
            var ts = TimeToNextLife;

            // Only the Minutes and Seconds components are shown, so hours are dropped, and minus
            // signs are stripped for overdue values. For example, 1h 5m 7s shows as "05:07".
            return string.Format("{0}:{1}", ts.Minutes.ToString("D2").Replace("-",string.Empty), ts.Seconds.ToString("D2").Replace("-",string.Empty));
        }
    }

    public bool IsFull
    {
        get
        {
            return AvailableLivesCount == LIVES_COUNT;
        }
    }
        
    /// <summary>
    /// Returns the latest refill moment among all slots, or now if none lies in the future. This is
    /// the time at which every slot is full again.
    /// </summary>
    public DateTime RefillTime
    {
        get
        {
            DateTime res = RealDateTime.DateTime.UtcNow;
            foreach (Life item in LivesList)
            {
                if (item.AvailableTime.CompareTo(res) == 1)
                    res = item.AvailableTime;
            }
            return res;
        }

    }

    private Life AvailableLife
    {
        get
        {
            DateTime dt = RealDateTime.DateTime.UtcNow;
            foreach (Life item in LivesList)
            {
                if (item.GetIsAvailable(dt))
                {
                    return item;
                }
            }

            return null;
        }
    }

    private List<Life> livesList;

    private List<Life> LivesList
    {
        get
        {
            if (livesList == null)
            {
                livesList = new List<Life>();

                for (int i = 0; i < LIVES_COUNT; i++)
                {
                    livesList.Add(Life.LoadFromPrefs(i));
                }

            }
            return livesList;
        }
    }

    public void AddLife()
    {
        if (IsFull)
        {
            return;
        }
        Life resultLife = null;
        DateTime nearistRestoredTime = RealDateTime.DateTime.UtcNow;
        foreach (Life item in LivesList)
        {
            // Keeps the slot with the latest future refill. For example, with slots due at now+5
            // and now+25 minutes, the +25 slot is reset, so the earlier queued refill still
            // arrives on schedule.
            if (item.AvailableTime.CompareTo(nearistRestoredTime) > 0)
            {
                resultLife = item;
                nearistRestoredTime = resultLife.AvailableTime;
            }
        }
        if (resultLife != null)
            resultLife.Reset();
    }

    public bool IsAnyLives
    {
        get
        {
            return IsUnlimited || AvailableLivesCount > 0;
        }
    }

    /// <returns>real spend flag</returns>
    public bool SpendLife()
    {
        if (IsUnlimited)
        {
            return true;
        }
        Life spentLife = AvailableLife;
        if (spentLife == null)
        {
            return false;
        }
    
        DateTime dt = RealDateTime.DateTime.UtcNow;
        foreach (Life item in LivesList)
        {
            // dt ends as the later of now and every slot's refill time. For example, at 12:00 with
            // one slot due at 12:15, the new refill is set for 12:35; with no refill pending, it
            // is 12:20.
            if (dt.CompareTo(item.AvailableTime) < 1)
            {
                dt = item.AvailableTime;
            }
        }
        spentLife.Spend(dt.AddMinutes(REFILL_TIME_IN_MINUTES));
        return true;

    }

    public void MakeUnlimited(int hours)
    {

        TimeSpan duration = new TimeSpan(hours, 0, 0);

        // Stacks onto the remaining time: with 2 hours left, MakeUnlimited(3) gives 5 hours. Once
        // the period has expired, the new one starts from now.
        UnlimitedTo = IsUnlimited ? UnlimitedTo.Add(duration) : 
            RealDateTime.DateTime.UtcNow.Add(duration);

    }

    public void Refill()
    {
        foreach (Life item in LivesList)
        {
            item.Reset();
        }
    }
}
