/*
 * Shop item that locks for a cooldown after each receipt. Every receipt moves the next available
 * time availableIntervalInSeconds ahead, which is 300 by default. While the item is locked, a
 * coroutine disables the buy button, hides the price and updates an mm:ss countdown every frame.
 * Once the time has passed, the coroutine runs UpdatePrice again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FreeShopItemController : ShopItemController
{
    public GameObject disableView;
    public Text disableForSecondsText;
    public int availableIntervalInSeconds = 300;

    DateTime availableTime = DateTime.UtcNow;
    bool IsAvailable
    {
        get
        {
            // The item is available once the stored UTC time is now or in the past; the time
            // starts at creation, so the item is available at first.
            return availableTime.CompareTo(DateTime.UtcNow) <= 0;
        }
    }

    public override void Terminate()
    {
        base.Terminate();
        StopAllCoroutines();
    }

    protected override void UpdatePrice()
    {
        if(IsAvailable)
        {
            disableView.SetActive(false);
            base.UpdatePrice();
            Debug.Log("video ads available");
        }
        else
        {
            Debug.Log("disable ads");
            StartCoroutine("UpdateDisableState");
        }
    }

    protected override void OnReceipt(Receipt r)
    {
        // The cooldown is set before the base handler runs, because the base handler ends by
        // calling UpdatePrice, which then sees the item as locked.
        availableTime = DateTime.UtcNow.AddSeconds(availableIntervalInSeconds);
        base.OnReceipt(r);
    }

    IEnumerator UpdateDisableState()
    {
        buyButton.enabled = false;
        priceView.HideAllViews();
        disableView.SetActive(true);
        while (!IsAvailable)
        {
            yield return null;
            TimeSpan remainingTime = availableTime.Subtract(DateTime.UtcNow);
            // Minus signs are stripped, so a slightly negative remainder on the final frame still
            // shows as plain digits.
            disableForSecondsText.text = string.Format("{0}:{1}",  remainingTime.Minutes.ToString("D2").Replace("-", string.Empty), remainingTime.Seconds.ToString("D2").Replace("-", string.Empty));
        }
        UpdatePrice();
    }
}
