using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin balance of the main menu, redrawn when it changes, and the button to the shop.
/// </summary>
public class WalletController : MonoBehaviour
{
    public Text coinsText;
    public ShopViewController shopViewController;

    PlayerMoney coins;
    float shownAmount;

    public void Init(Player player)
    {
        coins = player.Wallet.Get(MoneyType.Coins);
        ShowBalance();
    }

    public void Terminate()
    {
        coins = null;
    }

    void Update()
    {
        // Nothing raises an event when the wallet changes, so the balance is polled.
        if (coins != null && coins.amount != shownAmount)
            ShowBalance();
    }

    void ShowBalance()
    {
        shownAmount = coins.amount;
        coinsText.text = coins.FullAmountText;
    }

    public void OnShopBtn()
    {
        // Opened without a price to reach, so it stays until closed.
        shopViewController.Init(null, true, null);
    }
}
