/*
 * Maps each ball color to its sprite through an asset-defined list, looked up through a dictionary
 * built on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSpritesConfig : ScriptableObject
{
    public List<BallColorSprite> colorSprites;

    private Dictionary<BallColor, Sprite> colorSpritesDict;

    private Dictionary<BallColor, Sprite> ColorSpritesDict
    {
        get
        {
            if (colorSpritesDict == null)
            {
                // Built once from colorSprites. Later list edits are not reflected, and
                // Dictionary.Add throws if two entries share a color.
                colorSpritesDict = new Dictionary<BallColor, Sprite>();
                foreach (var item in colorSprites)
                {
                    colorSpritesDict.Add(item.color, item.sprite);
                }
            }
            return colorSpritesDict;
        }
    }

    public Sprite GetSpriteByColor(BallColor color)
    {
        Sprite sprite = null;
        // A color with no entry returns null.
        ColorSpritesDict.TryGetValue(color, out sprite);
        return sprite;
    }
}
