using System;

/// <summary>
/// count balls spread evenly over the score range [minScore, maxScore].
/// </summary>
[Serializable]
public class SpecialBall
{
    public BallType ballType;
    public BallColor color;
    public int count;
    public int minScore;
    public int maxScore;
}
