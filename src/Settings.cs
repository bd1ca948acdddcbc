/*
 * Holds player settings backed by PlayerPrefs: music, sound, notifications, the app version at
 * which the rate prompt was shown, and whether ads are on. LoadFromPrefs first moves values from
 * the older "Music" and "Sound" keys to the "Settings." keys, then builds the object. Each setter
 * acts only on an actual change, writes and flushes the pref, and, except for
 * RateWasShownAtVersion, invokes updated. Ads are off when the stored string equals an MD5 of the
 * first-run date plus a fixed suffix.
 */
using UnityEngine;
using System; 
using System.Security.Cryptography;
using System.Text;

public class Settings
{
    public Action<Settings> updated;
    Settings()
    {         
    }
    public static Settings LoadFromPrefs(DateTime firstAppRunDate)
    {

        if (PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Settings.Music", PlayerPrefs.GetInt("Music", 1));
            PlayerPrefs.DeleteKey("Music");
        }

        if (PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Settings.Sound", PlayerPrefs.GetInt("Sound", 1));
            PlayerPrefs.DeleteKey("Sound");
        }

        // Sound, Music and Notifications are assigned through their setters. Because the fields
        // start false, a true value is written and flushed back to PlayerPrefs, while updated is
        // still null here, so no listener is notified.
        return new Settings()
        {
            firstRunDate = firstAppRunDate,
            Sound = PlayerPrefs.GetInt("Settings.Sound", 1) == 1,
            Music = PlayerPrefs.GetInt("Settings.Music", 1) == 1,
            Notifications = PlayerPrefs.GetInt("Settings.Notifications", 1) == 1,
            advertisement = PlayerPrefs.GetString("Settings.Advertisement", string.Empty),
            rateWasShownAtVersion = PlayerPrefs.GetInt("Settings.RateWasShownAtVersion", 0)
        };
    }

    private bool music;
    public bool Music
    {

        get
        {
            return music;
        }
        set
        {
            if (music != value)
            {
                music = value;
                PlayerPrefs.SetInt("Settings.Music", music ? 1 : 0);
                PlayerPrefs.Save();

                if (updated != null)
                    updated(this);
            }
        }
    }

    private bool sound;
    public bool Sound {

        get
        {
            return sound;
        }
        set
        {
            if (sound != value)
            {
                sound = value;
                PlayerPrefs.SetInt("Settings.Sound", sound ? 1 : 0);
                PlayerPrefs.Save();
                if (updated != null)
                    updated(this);
            }
        }
    }

    private bool notifications;
    public bool Notifications
    {

        get
        {
            return notifications;
        }
        set
        {
            if (notifications != value)
            {
                notifications = value;
                PlayerPrefs.SetInt("Settings.Notifications", notifications ? 1 : 0);
                PlayerPrefs.Save();
                if (updated != null)
                    updated(this);
            }
        }
    }

    private int rateWasShownAtVersion;
    public int RateWasShownAtVersion
    {
        get
        {
            return rateWasShownAtVersion;
        }
        set
        {
            if(rateWasShownAtVersion!=value)
            {
                rateWasShownAtVersion = value;
                PlayerPrefs.SetInt("Settings.RateWasShownAtVersion", rateWasShownAtVersion);
                PlayerPrefs.Save();
            }
        }
    }

    private DateTime firstRunDate;
    private string advReferenceString;
    private string AdvReferenceString
    {
        get
        {
            // The hash is computed once and cached; GenerateMD5 always returns 32 hex characters,
            // so the cached value is never empty.
            if (string.IsNullOrEmpty(advReferenceString))
            {
                string value = firstRunDate.ToString() + "advTurnOff";
                advReferenceString = GenerateMD5(value);
            }
            return advReferenceString;
        }
    }

    private string advertisement;
    public bool Advertisement {

        get
        {
            // Ads count as enabled for any stored value other than the reference hash, including
            // the empty default.
            return advertisement != AdvReferenceString;
        }
        set
        {
            // Only switching off is handled: assigning true, or assigning false when ads are
            // already off, does nothing.
            if(!value && Advertisement)
            {
                advertisement = AdvReferenceString;
                PlayerPrefs.SetString("Settings.Advertisement", advertisement);
                PlayerPrefs.Save();
                Debug.Log("adv: "+ advertisement);
                if (updated != null)
                    updated(this);
            }
        }
    }

    private string GenerateMD5(string text)
    {

        byte[] textBytes = Encoding.UTF8.GetBytes(text);

        MD5 md5 = MD5.Create();

        byte[] hashBytes = md5.ComputeHash(textBytes);

        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two uppercase hex digits, so the 16-byte MD5 yields a 32-character
            // string.
            sb.Append(hashBytes[i].ToString("X2")); 
        }
        return sb.ToString();
    }

    public bool IsSilent {
        get
        {
            return !Sound && !Music;
        }
    }
     
}
