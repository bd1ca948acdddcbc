using UnityEngine;

/// <summary>
/// The score panel over the result photo.
/// </summary>
public class ScorePhotoPanelView : MonoBehaviour
{
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
