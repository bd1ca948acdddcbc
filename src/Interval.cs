using System;

[Serializable]
public class Interval
{
    public int min;
    public int max;

    /// <summary>
    /// Both bounds are inclusive.
    /// </summary>
    public bool Include(int value)
    {
        return value >= min && value <= max;
    }
}
