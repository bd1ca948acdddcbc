using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flags laid over the cup in world space, one per Europe ball colour.
/// </summary>
public class CountryFlagConfigs : ScriptableObject
{
    public List<CountryFlagConfig> flags;

    /// <summary>
    /// The colour of the flag's stripe at the position, or NOColor outside the flag or for an
    /// unknown flag.
    /// </summary>
    public BallColor GetBallColor(BallColor flag, Vector3 worldPos)
    {
        foreach (CountryFlagConfig config in flags)
        {
            if (config.flagColor == flag)
            {
                return config.GetStripeColor(worldPos);
            }
        }
        return BallColor.NOColor;
    }
}

[Serializable]
public class CountryFlagConfig
{
    public BallColor flagColor;
    public float xMin;
    public float yMin;
    public float xMax;
    public float yMax;
    /// <summary>
    /// Horizontal stripes run from the top down, vertical ones from the left.
    /// </summary>
    public bool horizontalStripes;
    public List<BallColor> stripes;

    public BallColor GetStripeColor(Vector3 worldPos)
    {
        if (stripes.Count == 0 || worldPos.x < xMin || worldPos.x >= xMax || worldPos.y < yMin || worldPos.y >= yMax)
        {
            return BallColor.NOColor;
        }
        float part = horizontalStripes ? (yMax - worldPos.y) / (yMax - yMin) : (worldPos.x - xMin) / (xMax - xMin);
        int index = Mathf.Clamp(Mathf.FloorToInt(part * stripes.Count), 0, stripes.Count - 1);
        return stripes[index];
    }
}
