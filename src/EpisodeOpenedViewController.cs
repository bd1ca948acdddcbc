using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces an opened episode. Its first level is unlocked once the dialog is gone, so the
/// dialogs that the unlock raises show after it.
/// </summary>
public class EpisodeOpenedViewController : UIViewController
{
    public Text titleText;

    Episode episode;

    public void InitWithEpisode(Episode episode)
    {
        this.episode = episode;
        titleText.text = "Episode " + episode.Config.episodeID;
        navigationController.Push(this);
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        if (episode != null)
        {
            Episode e = episode;
            episode = null;
            e.Unlock();
        }
    }

    public void OnOkBtn()
    {
        Back();
    }
}
