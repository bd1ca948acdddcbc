/*
 * Shows the no-ads purchase item and closes itself once advertising is turned off in the player's
 * settings, which is checked every frame. Restore runs behind the optional loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoAdsViewController : UIViewController
{
	public ShopItemController shopItemController;
	public LoadingViewController loadingViewController;

	public override void ViewWillAppear()
	{
		shopItemController.Init(User.Player);
		base.ViewWillAppear();
	}

	public override void ViewDidAppear()
	{
		StartCoroutine("UpdateState");
		base.ViewDidAppear();
	}

	IEnumerator UpdateState()
	{
		while(true)
		{
			// Closes only while visible and current, so nothing happens while another view is on
			// top.
			if (!User.Player.Settings.Advertisement && IsVisible && navigationController.current == this)
				Back();
			yield return null;
		}
	}

	public override void ViewWillDisappear()
	{
		shopItemController.Terminate();
		StopAllCoroutines();
		base.ViewWillDisappear();
	}

	public void OnRestoreBtn()
	{
		if (loadingViewController != null)
			loadingViewController.StartLoading();
		IAPService.Instance.RestorePurchases(OnRestoredFinished);
	}

	private void OnRestoredFinished(bool status)
	{
		// The restore status is ignored; the loading screen closes either way.
		if (loadingViewController != null)
			loadingViewController.FinishLoading();
	}
}
