using UnityEngine;

/// <summary>
/// Part of a ball's destroy effect: shows the popped ball's score.
/// </summary>
public class BallCrackEffect : MonoBehaviour
{
    public ScoreCountLabel scoreLabel;

    public void Setup(int score)
    {
        scoreLabel.SetScore(score);
    }
}
