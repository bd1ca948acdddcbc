using UnityEngine;

/// <summary>
/// A saved stack of one booster type. Selected marks it for the next level and is not saved.
/// </summary>
public class ConsumableItem
{
    private ConsumableItem(string id, int count)
    {
        ID = id;
        Count = count;
    }

    public static ConsumableItem LoadFromPrefs(string id)
    {
        ConsumableItem item = new ConsumableItem(id, PlayerPrefs.GetInt(GetPPrefsKey(id), 0));
        if (!PlayerPrefs.HasKey(GetPPrefsKey(id)))
        {
            item.Save();
        }
        return item;
    }

    private static string GetPPrefsKey(string id)
    {
        return "User.Player.Inventory.Consumables." + id;
    }

    public string ID { get; private set; }
    public int Count { get; private set; }
    public bool Selected { get; set; }

    /// <summary>
    /// Returns false and changes nothing when there are fewer than n items.
    /// </summary>
    public bool Spend(int n)
    {
        if (n > Count)
        {
            return false;
        }
        Count -= n;
        Save();
        return true;
    }

    public void Add(int n)
    {
        Count += n;
        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetInt(GetPPrefsKey(ID), Count);
        PlayerPrefs.Save();
    }
}
