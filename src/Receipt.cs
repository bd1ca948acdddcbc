/// <summary>
/// Result of one ShopItem.BeginBuy. Price and Shortage are set only by wallet purchases;
/// Shortage stays null unless money was short.
/// </summary>
public class Receipt
{
    public Receipt(string productID, string itemID)
    {
        ProductID = productID;
        ItemID = itemID;
        // Failed until the item marks it otherwise.
        Status = PurchaseStatus.Failed;
    }

    public string ProductID { get; private set; }
    public string ItemID { get; private set; }

    public PurchaseStatus Status { get; set; }
    public string ErrorMessage { get; set; }
    public Money Price { get; set; }
    public Money Shortage { get; set; }
}
