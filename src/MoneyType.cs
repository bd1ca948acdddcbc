/// <summary>
/// Kinds of money a price can be in: Coins, Real, Free.
/// </summary>
public enum MoneyType
{
    Coins,
    Real,
    Free
}
