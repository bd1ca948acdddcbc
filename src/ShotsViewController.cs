using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when no life is left: sells lives (pack, unlimited, one for a video) and counts down to
/// the next free one. It closes itself as soon as a life is back.
/// </summary>
public class ShotsViewController : UIViewController
{
    public List<ShopItemController> shopItemControllers;
    public Text timeToNextShotText;

    public override void ViewWillAppear()
    {
        foreach (var c in shopItemControllers)
            c.Init(User.Player);
        base.ViewWillAppear();
    }

    public override void ViewDidAppear()
    {
        StartCoroutine("UpdateState");
        base.ViewDidAppear();
    }

    public override void ViewWillDisappear()
    {
        StopAllCoroutines();
        foreach (var c in shopItemControllers)
            c.Terminate();
        base.ViewWillDisappear();
    }

    IEnumerator UpdateState()
    {
        Lives lives = User.Player.Inventory.Lives;
        while (true)
        {
            timeToNextShotText.text = lives.TimeToNextLifeString;
            // Only while on top, so a purchase screen or the loader over it is not popped.
            if (lives.IsAnyLives && navigationController.current == this)
            {
                Back();
                yield break;
            }
            yield return null;
        }
    }
}
