/*
 * Asks the player for a star rating, then shows the feedback form, logging the rating. Back is
 * blocked until a rating is given.
 */
using UnityEngine;

public class RateViewController : UIViewController
{
	public RateStarsView rateView;
	public FeedbackFormController feedbackView;

	/// <summary>
	/// Reset on each appearance and set only by OnRateHandler.
	/// </summary>
	private bool backEanbled = false;

	public override void ViewWillAppear()
	{
		backEanbled = false;
		rateView.Init();
		rateView.onRate += OnRateHandler;
		feedbackView.onCompleted += OnFeedbackCompleted;

		base.ViewWillAppear();
	}

	public override void ViewDidAppear()
	{
		ExternalAnalytics.LogShowRateUsScreen(User.Player.GameScenario.CompletedScenarioLevelsCount, User.Player.Inventory.Followers.Count);
		base.ViewDidAppear();
	}

	public override void ViewWillDisappear()
	{
		rateView.onRate -= OnRateHandler;
		feedbackView.onCompleted -= OnFeedbackCompleted;
		base.ViewWillDisappear();
	}

	public override void ViewDidDisappear()
	{
		rateView.Terminate();
		feedbackView.Terminate();
		base.ViewDidDisappear();
	}

	public override void Back()
	{
		if (backEanbled)
			base.Back();
	}

	private void OnRateHandler(int stars)
	{
		rateView.Terminate();
		// More than 4 stars passes true, e.g. 5 passes true and 4 passes false.
		feedbackView.Init(stars > 4);
		backEanbled = true;
		ExternalAnalytics.LogRateStars(stars, User.Player.GameScenario.CompletedScenarioLevelsCount, User.Player.Inventory.Followers.Count);
	}

	private void OnFeedbackCompleted()
	{
		// Recording the revision stops LevelResultViewController from pushing this screen again
		// within the same GameVersion.Revision.
		User.Player.Settings.RateWasShownAtVersion = RalmeNex.GameVersion.Revision;
		Back();
	}
}
