using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One PlayerMoney balance per currency, loaded on first use. Amounts are whole numbers.
/// </summary>
public class Wallet
{
    private Dictionary<MoneyType, PlayerMoney> balances = new Dictionary<MoneyType, PlayerMoney>();

    public PlayerMoney Get(MoneyType currency)
    {
        PlayerMoney balance;
        if (!balances.TryGetValue(currency, out balance))
        {
            balance = PlayerMoney.LoadFromPrefs(currency);
            balances.Add(currency, balance);
        }
        return balance;
    }

    /// <summary>
    /// When short, shortage is the missing amount in the price's currency; otherwise null.
    /// </summary>
    public bool Enough(Money price, out Money shortage)
    {
        int missing = Mathf.RoundToInt(price.amount) - Mathf.RoundToInt(Get(price.currency).amount);
        if (missing > 0)
        {
            shortage = new Money(missing, price.currency);
            return false;
        }
        shortage = null;
        return true;
    }

    public void Withdrawal(Money price)
    {
        Get(price.currency).Withdrawal(Mathf.RoundToInt(price.amount));
    }

    public void Deposit(Money amount)
    {
        Get(amount.currency).Deposit(Mathf.RoundToInt(amount.amount));
    }
}
