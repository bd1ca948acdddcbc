using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for an episode that waits for followers: shows how many are still needed and sells the
/// unlock. The callback runs once the dialog is gone.
/// </summary>
public class EpisodeAvailableViewController : UIViewController
{
    public Text titleText;
    public Text followersText;
    public Text followersNeededText;
    public Image followersProgressImage;
    /// <summary>
    /// Its shopItem is the UnlockEpisodeShopItem.
    /// </summary>
    public ShopItemController unlockShopItemController;

    Episode episode;
    Action<Episode> callback;

    public void Init(Episode episode, GameScenario gameScenario, Action<Episode> callback)
    {
        this.episode = episode;
        this.callback = callback;
        int followers = User.Player.Inventory.Followers.Count;
        int needed = episode.Config.followersToUnlock;
        titleText.text = "Episode " + episode.Config.episodeID;
        followersText.text = string.Format("{0}/{1}", followers, needed);
        followersNeededText.text = Mathf.Max(0, needed - followers).ToString();
        followersProgressImage.fillAmount = needed > 0 ? Mathf.Clamp01((float)followers / needed) : 1f;
        navigationController.Push(this);
    }

    public override void ViewWillAppear()
    {
        unlockShopItemController.Init(User.Player);
        unlockShopItemController.ReceiptReceived += OnReceiptHandler;
        base.ViewWillAppear();
    }

    public override void ViewWillDisappear()
    {
        unlockShopItemController.ReceiptReceived -= OnReceiptHandler;
        unlockShopItemController.Terminate();
        base.ViewWillDisappear();
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        Action<Episode> c = callback;
        callback = null;
        if (c != null)
            c(episode);
    }

    public void OnCloseBtn()
    {
        Back();
    }

    void OnReceiptHandler(Receipt receipt)
    {
        // The shop item has opened the episode.
        if (receipt.Status == PurchaseStatus.OK)
            Back();
    }
}
