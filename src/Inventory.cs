using System.Collections.Generic;

/// <summary>
/// Followers, lives and booster stacks of the player.
/// </summary>
public class Inventory
{
    private Dictionary<string, ConsumableItem> consumableItems = new Dictionary<string, ConsumableItem>();

    public Inventory()
    {
        Followers = Followers.LoadFromPrefs();
        Lives = Lives.LoadFromPrefs();
    }

    public Followers Followers { get; private set; }
    public Lives Lives { get; private set; }

    /// <summary>
    /// Never null: an unknown id gets an empty stack, saved at once. The id is a BallType name.
    /// </summary>
    public ConsumableItem GetConsumableItem(string id)
    {
        ConsumableItem item;
        if (!consumableItems.TryGetValue(id, out item))
        {
            item = ConsumableItem.LoadFromPrefs(id);
            consumableItems.Add(id, item);
        }
        return item;
    }
}
