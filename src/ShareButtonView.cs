/*
 * Switches a share button between three display states: ready (button enabled, award shown),
 * loading, and already shared (button disabled, award hidden in both). loadingView and sharedView
 * are optional and null-checked, while the button, award view and award widgets must be assigned.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ShareButtonView : MonoBehaviour {
	public Button shareButton;
	public GameObject loadingView;
	public GameObject sharedView;
	public GameObject awardView;
	public Text awardAmountText;
	public Image awardCurrencyIcon;

	[ContextMenu("ShowReadyState")]
	public void ShowReadyState(Money award)
	{
		if (loadingView != null)
			loadingView.SetActive(false);
		if (sharedView != null)
			sharedView.SetActive(false);
		shareButton.enabled = true;
        awardAmountText.text = string.Format("+{0}", award.FullAmountText);
		// The icon object is hidden when the award has no currency icon, and the amount above is
		// shown with a leading plus sign.
		awardCurrencyIcon.gameObject.SetActive(award.CurrencyIcon != null);
		awardCurrencyIcon.sprite = award.CurrencyIcon;
		awardView.SetActive(true);
	}

	[ContextMenu("ShowLoadingState")]
	public void ShowLoadingState()
	{
		if (loadingView != null)
			loadingView.SetActive(true);
		if (sharedView != null)
			sharedView.SetActive(false);
		shareButton.enabled = false;
		awardView.SetActive(false);
	}

	[ContextMenu("ShowSharedState")]
	public void ShowSharedState()
	{
		if (loadingView != null)
			loadingView.SetActive(false);
		if (sharedView != null)
			sharedView.SetActive(true);
		shareButton.enabled = false;
		awardView.SetActive(false);
	}
}
