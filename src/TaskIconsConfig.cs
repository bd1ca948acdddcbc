using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icons of tasks and multiplier targets by ball type and colour.
/// </summary>
public class TaskIconsConfig : ScriptableObject
{
    public List<TaskIcon> icons;

    /// <summary>
    /// An exact match first, then the type's icon for any colour, then the default ball of that
    /// colour; null when none exists.
    /// </summary>
    public Sprite GetSpriteByType(BallType ballType, BallColor ballColor)
    {
        TaskIcon icon = Find(ballType, ballColor);
        if (icon == null)
        {
            icon = Find(ballType, BallColor.AnyColor);
        }
        if (icon == null)
        {
            icon = Find(BallType.Default, ballColor);
        }
        return icon != null ? icon.sprite : null;
    }

    private TaskIcon Find(BallType ballType, BallColor ballColor)
    {
        foreach (TaskIcon icon in icons)
        {
            if (icon.ballType == ballType && icon.ballColor == ballColor)
            {
                return icon;
            }
        }
        return null;
    }
}

[Serializable]
public class TaskIcon
{
    public BallType ballType;
    public BallColor ballColor;
    public Sprite sprite;
}
