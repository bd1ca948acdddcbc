using System;
using UnityEngine;

/// <summary>
/// Offered when the steps run out before the level is complete. Buying the play-on adds steps and
/// goes on (callback false); declining gives up (callback true). The game is paused meanwhile.
/// </summary>
public class PlayOnViewController : UIViewController
{
    public ShopItemController shopItemController;
    public PlayOnShopItem playOnShopItem;

    Game game;
    Action<bool> callback;
    bool isQuit;

    public void InitWithGame(Game game, Action<bool> isQuitCallback)
    {
        this.game = game;
        callback = isQuitCallback;
        isQuit = true;
        game.Pause(true);
        shopItemController.InitWithShopItem(playOnShopItem, User.Player);
        shopItemController.ReceiptReceived += OnReceiptHandler;
        navigationController.Push(this);
    }

    void OnReceiptHandler(Receipt receipt)
    {
        if (receipt.Status == PurchaseStatus.OK)
        {
            game.Progress.PlayOn();
            Finish(false);
        }
    }

    public void OnGiveUpBtn()
    {
        Finish(true);
    }

    public override void Back()
    {
        Finish(true);
    }

    void Finish(bool quit)
    {
        shopItemController.ReceiptReceived -= OnReceiptHandler;
        isQuit = quit;
        base.Back();
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        Action<bool> handler = callback;
        callback = null;
        game = null;
        if (handler != null)
        {
            handler(isQuit);
        }
    }
}
