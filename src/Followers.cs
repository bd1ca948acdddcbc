/*
 * Keeps a per-source tally of followers and persists it to PlayerPrefs as JSON under one key.
 * LoadFromPrefs restores the tally or starts empty. Add merges into an existing source's entry or
 * appends a new one, and each mutation rewrites the whole JSON through Save. FromList and ToList
 * convert to and from a list of string-keyed dictionaries with "sourceId" and "count" entries, and
 * Count sums every entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Followers
{
    public List<FollowersTransaction> transactions = new List<FollowersTransaction>();

    private Followers()
    {
    }

    public static Followers LoadFromPrefs()
    {
        Followers followers = JsonUtility.FromJson<Followers>(PlayerPrefs.GetString("User.Player.Inventory.Followers"));

        if (followers == null)
            followers = new Followers();
        return followers;
    }

    public int Count
    {
        get
        {
            int count = 0;
            foreach (var item in transactions)
            {
                count += item.count;
            }
            return count;
        }
    }

    /// <summary>
    /// Entries are unique per sourceId, so a repeat source increments its count: calling Add("x")
    /// twice yields one entry with count 2. Save writes the pref but does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public void Add(string sourceId, int count = 1)
    {
        foreach (var element in transactions)
        {
            if (element.sourceId == sourceId)
            {
                element.count += count;
                this.Save();
                return;
            }
        }

        transactions.Add(new FollowersTransaction(sourceId, count));
        this.Save();
    }

    public static Followers FromList(List<object> list)
    {
        if (list == null)
            return null;
        Followers followers = new Followers();

        foreach (var item in list)
        {
            Dictionary<string, object> dict = item as Dictionary<string, object>;
            // Items that are not dictionaries or that lack either key are skipped silently.
            if (dict != null && dict.ContainsKey("count") && dict.ContainsKey("sourceId"))
                followers.transactions.Add(new FollowersTransaction(Convert.ToString(dict["sourceId"]), Convert.ToInt32(dict["count"])));
        }

        return followers;
    }

    public List<object> ToList()
    {
        List<object> list = new List<object>();

        foreach (var item in transactions)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("sourceId", item.sourceId);
            dict.Add("count", item.count);
            list.Add(dict);
        }

        return list;
    }

    public void Save()
    {
        PlayerPrefs.SetString("User.Player.Inventory.Followers", JsonUtility.ToJson(this));
    }

    public void ReplaceValues(Followers newFollowers)
    {
        // Adopts the other instance's list object rather than copying it, so both instances share
        // the same entries afterwards.
        transactions = newFollowers.transactions;
        Save();
    }
}

[Serializable]
public class FollowersTransaction
{
    public string sourceId;
    public int count;

    public FollowersTransaction(string sourceId, int count)
    {
        this.sourceId = sourceId;
        this.count = count;
    }
}
