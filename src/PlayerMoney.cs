
/// <summary>
/// Holds the wallet balance for one currency, stored as an int under
/// "Player.Wallet.&lt;currency&gt;.Amount" with a default of 30. Withdrawal throws
/// InvalidOperationException when the value exceeds the balance. Both Withdrawal and Deposit update
/// the display text and write the pref, and Deposit also flushes PlayerPrefs and reports the earned
/// amount to analytics.
/// </summary>
public class PlayerMoney : Money
{
    public PlayerMoney(float amount, MoneyType currency) : base(amount, currency, string.Empty){}

    public static PlayerMoney LoadFromPrefs(MoneyType moneyType)
    {
        //Default coins count
        return new PlayerMoney(UnityEngine.PlayerPrefs.GetInt(GetPPrefsKey(moneyType), 30), moneyType);
    }

    private static string GetPPrefsKey(MoneyType currency)
    {
        return "Player.Wallet." + currency.ToString() + ".Amount";
    }

    public void Withdrawal(int value)
    {
        if (value > amount )
        {
            throw new System.InvalidOperationException("Not enough money: + " + currency.ToString());
        }
        amount -= value;            
        amountText = amount.ToString();
        UnityEngine.PlayerPrefs.SetInt(GetPPrefsKey(currency), (int)amount);
    }

    public void Deposit(int value)
    {
        amount += value;
        amountText = amount.ToString();
        UnityEngine.PlayerPrefs.SetInt(GetPPrefsKey(currency), (int)amount);
        UnityEngine.PlayerPrefs.Save();
		ExternalAnalytics.LogEventEarnVirtualCurrency(currency.ToString(), value);
    }
}
