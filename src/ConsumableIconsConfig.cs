/*
 * Maps booster ball types to sprites through a serialized list searched in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Booster icons by ball type.
/// </summary>
public class ConsumableIconsConfig : ScriptableObject
{
    public List<ConsumableIcon> icons;

    /// <summary>
    /// First matching entry wins, so later duplicates are ignored; returns null when none matches.
    /// </summary>
    public Sprite GetSpriteByType(BallType ballType)
    {
        foreach (ConsumableIcon icon in icons)
        {
            if (icon.ballType == ballType)
            {
                return icon.sprite;
            }
        }
        return null;
    }
}

[Serializable]
public class ConsumableIcon
{
    public BallType ballType;
    public Sprite sprite;
}
