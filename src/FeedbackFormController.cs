using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After the stars: a positive rating asks for a store review, a negative one for a feedback text.
/// Either ends with onCompleted.
/// </summary>
public class FeedbackFormController : MonoBehaviour
{
    public GameObject positiveView;
    public GameObject negativeView;
    public Text feedbackText;
    /// <summary>
    /// The app id for the store review page.
    /// </summary>
    public string storeAppId;

    public event Action onCompleted;

    public void Init(bool positive)
    {
        gameObject.SetActive(true);
        positiveView.SetActive(positive);
        negativeView.SetActive(!positive);
        feedbackText.text = string.Empty;
    }

    public void Terminate()
    {
        gameObject.SetActive(false);
    }

    public void OnRateBtn()
    {
        ExternalAnalytics.LogRateUsButtonPressed(User.Player.GameScenario.CompletedScenarioLevelsCount, User.Player.Inventory.Followers.Count);
        RalmeNex.EtceteraMetro.EtceteraMetro.OpenWindowsStoreReviewPage(storeAppId);
        Complete();
    }

    /// <summary>
    /// There is no feedback service, so the text goes to the log.
    /// </summary>
    public void Send()
    {
        Debug.Log("Feedback: " + feedbackText.text);
        Complete();
    }

    void Complete()
    {
        if (onCompleted != null)
            onCompleted();
    }
}
