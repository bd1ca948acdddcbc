/// <summary>
/// Outcome of a purchase; a new Receipt starts as Failed.
/// </summary>
public enum PurchaseStatus
{
    OK,
    Failed,
    Cancelled
}
