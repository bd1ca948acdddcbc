using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin balance of the main menu, redrawn when it changes, and the button to the shop.
/// </summary>
public class WalletController : MonoBehaviour
{
    public Text coinsText;
    public ShopViewController shopViewController;

    Player player;
    float shownAmount = -1f;

    public void Init(Player player)
    {
        this.player = player;
        UpdateBalance();
    }

    public void Terminate()
    {
        player = null;
        shownAmount = -1f;
    }

    void Update()
    {
        // Nothing raises an event when the wallet changes, so the balance is polled.
        if (player != null)
            UpdateBalance();
    }

    void UpdateBalance()
    {
        PlayerMoney coins = player.Wallet.Get(MoneyType.Coins);
        if (coins.amount != shownAmount)
        {
            shownAmount = coins.amount;
            coinsText.text = coins.FullAmountText;
        }
    }

    public void OnShopBtn()
    {
        // Opened without a price to reach, so it stays until closed.
        shopViewController.Init(null, true, null);
    }
}
