/*
 * Persists one life slot's refill moment in PlayerPrefs under "Lives.<id>" as an invariant-culture
 * date.
 */
using System;
using System.Globalization;
using UnityEngine;

public class Life
{
   
    private Life()
    {
        
    }

    private int index;

    public static Life LoadFromPrefs(int id)
    {
        if (PlayerPrefs.HasKey("Lives." + id + ".availableTime"))
        {
            PlayerPrefs.DeleteKey("Lives." + id + ".availableTime");
        }

        if (PlayerPrefs.HasKey("Lives." + id + ".availableDateTime"))
        {
            PlayerPrefs.DeleteKey("Lives." + id + ".availableDateTime");
        }
        // Two older per-slot keys are deleted first. index must be set before AvailableTime in
        // this initializer, because the setter writes to the key built from index and also
        // re-saves the loaded value.
        return new Life() { index = id, AvailableTime = DateTime.Parse(PlayerPrefs.GetString("Lives." + id, DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture) };
    }

    private DateTime availableTime;

    public DateTime AvailableTime
    {
        get
        {
            return availableTime;
        }
        private set
        {
            availableTime = value;
            PlayerPrefs.SetString("Lives." + index, availableTime.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }


    public bool GetIsAvailable(DateTime dt)
    {
        // The comparison is strict, so a slot refilling exactly at dt is still unavailable.
        // Reset's DateTime.MinValue makes the slot available for any later time.
        return AvailableTime.CompareTo(dt) < 0;
    }


    public void Spend(DateTime refillTime)
    {
        AvailableTime = refillTime;
    }

    public void Reset()
    {
        AvailableTime = DateTime.MinValue;
    }

}
