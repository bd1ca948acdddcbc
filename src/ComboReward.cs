using System;

/// <summary>
/// The ball spawned for a combo of at least ballsInCombo balls.
/// </summary>
[Serializable]
public class ComboReward
{
    public int ballsInCombo;
    public BallType ballType;
}
