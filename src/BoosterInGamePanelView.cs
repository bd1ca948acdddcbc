using System;
using UnityEngine;

/// <summary>
/// The in-game boosters panel. Listeners hear when it opens or closes; the game screen pauses the
/// game while it is open.
/// </summary>
public class BoosterInGamePanelView : MonoBehaviour
{
    public event Action<bool> onShowStateChanged;

    public GameObject panel;

    private bool isShown;

    public void Show()
    {
        SetShown(true);
    }

    public void Close()
    {
        SetShown(false);
    }

    private void SetShown(bool shown)
    {
        panel.SetActive(shown);
        if (isShown == shown)
        {
            return;
        }
        isShown = shown;
        if (onShowStateChanged != null)
        {
            onShowStateChanged(shown);
        }
    }
}
