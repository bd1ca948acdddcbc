/*
 * Shows a label with the number of unlimited-shot hours, using the localized
 * "UnlimitedShots_Label" term when a translation exists and an English format string otherwise.
 * ResetAndHide clears the text and hides the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlimitedShotsLabelView : MonoBehaviour {
	public GameObject mainView;
	public Text labelText;

	public void Show(int hours)
	{
		mainView.SetActive(true);
		string resultUnlimittedShotsLabel = "Unlimited shots {0}h.";
		string unlimittedShotLabelKey = "UnlimitedShots_Label";
		string translation;
		if (I2.Loc.LocalizationManager.TryGetTermTranslation(unlimittedShotLabelKey, out translation))
			resultUnlimittedShotsLabel = translation;

		labelText.text = string.Format(resultUnlimittedShotsLabel, hours);
	}

	public void ResetAndHide()
	{
		mainView.SetActive(false);
		labelText.text = string.Empty;
	}
}
