using UnityEngine;

/// <summary>
/// Base of every screen. A screen is a GameObject: the navigation controller activates it when it
/// becomes visible and deactivates it when it is hidden, and calls the appear and disappear methods
/// around that.
/// </summary>
public class UIViewController : MonoBehaviour
{
    public UINavigationController navigationController;
    public AudioSource audioSource;
    public AudioClip disappearSFX;
    /// <summary>
    /// An overlay (dialog, loading) leaves the screen under it visible and does not make it
    /// disappear.
    /// </summary>
    public bool isOverlay;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    public virtual void ViewWillAppear()
    {
    }

    public virtual void ViewDidAppear()
    {
        ExternalAnalytics.LogCurrentScreen(name, GetType().Name);
    }

    public virtual void ViewWillDisappear()
    {
        // Played while the screen is still active.
        if (audioSource != null && disappearSFX != null)
            audioSource.PlayOneShot(disappearSFX);
    }

    public virtual void ViewDidDisappear()
    {
    }

    public virtual void Back()
    {
        navigationController.Pop();
    }
}
