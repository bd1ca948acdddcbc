using UnityEngine;

/// <summary>
/// The first play of the first level shows a hint to tap a ball; the first combo completes the
/// tutorial, which is then never shown again.
/// </summary>
public class TutorialController : MonoBehaviour
{
    const string COMPLETED_KEY = "User.Player.Tutorial.Completed";

    public GameObject hintView;

    private Game game;

    public void InitWithGame(Game game)
    {
        hintView.SetActive(false);
        Level firstLevel = User.Player.GameScenario.ScenarioLevels[0];
        if (PlayerPrefs.GetInt(COMPLETED_KEY, 0) == 1 || game.currentLevel.ID != firstLevel.ID || game.currentLevel.IsCompleted)
        {
            return;
        }
        this.game = game;
        hintView.SetActive(true);
        game.Progress.onScoreChanged += OnScoreChanged;
        ExternalAnalytics.LogEventTutorialBegin();
    }

    public void Terminate()
    {
        if (game != null)
        {
            game.Progress.onScoreChanged -= OnScoreChanged;
            game = null;
        }
        hintView.SetActive(false);
    }

    void OnScoreChanged(GameProgress progress, int score)
    {
        PlayerPrefs.SetInt(COMPLETED_KEY, 1);
        PlayerPrefs.Save();
        ExternalAnalytics.LogEventTutorialComplete();
        Terminate();
    }
}
