using UnityEngine;

/// <summary>
/// Shown after joining a community: offers to open its page.
/// </summary>
public class JoinToCommunityViewController : UIViewController
{
    string url;

    public void Init(string url)
    {
        this.url = url;
        navigationController.Push(this);
    }

    public void OnOpenBtn()
    {
        Application.OpenURL(url);
        Back();
    }

    public void OnCloseBtn()
    {
        Back();
    }
}
