/*
 * A booster slot cloned from a prefab. ShowBooster activates it and sets the icon and count.
 * ResetAndHide clears those, removes the selected mark and deactivates the slot. OnBoosterClick
 * passes a tap on to onClicked subscribers and does nothing when there are none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A booster icon with its count and a selected mark. A tap raises onClicked.
/// </summary>
public class BoosterItemView : MonoBehaviour
{
    public Image iconImage;
    public Text countText;
    public GameObject selectedView;

    public event Action<BoosterItemView> onClicked;

    public void ShowBooster(Sprite icon, int count)
    {
        gameObject.SetActive(true);
        iconImage.sprite = icon;
        countText.text = count.ToString();
    }

    public void SetSelected(bool selected)
    {
        // selectedView is optional; without it, selection is simply not shown.
        if (selectedView != null)
            selectedView.SetActive(selected);
    }

    public void ResetAndHide()
    {
        iconImage.sprite = null;
        countText.text = string.Empty;
        SetSelected(false);
        gameObject.SetActive(false);
    }

    public void OnBoosterClick()
    {
        if (onClicked != null)
            onClicked(this);
    }
}
