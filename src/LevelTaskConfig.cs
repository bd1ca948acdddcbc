using System;

/// <summary>
/// Count this many activated balls of the type and/or colour that are checked.
/// </summary>
[Serializable]
public class LevelTaskConfig
{
    public bool checkType;
    public BallType ballType;
    public bool checkColor;
    public BallColor ballColor;
    public int count;
}
