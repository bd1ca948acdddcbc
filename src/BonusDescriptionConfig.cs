using UnityEngine;
using I2.Loc;

/// <summary>
/// Help text for one ball type. Title and Description are looked up as "&lt;asset name&gt;_Title" and
/// "&lt;asset name&gt;_Description", falling back to the inspector text.
/// </summary>
public class BonusDescriptionConfig : ScriptableObject
{
    public BallType ballType;
    public Sprite image;
    public string title;
    public string description;

    public string Title
    {
        get
        {
            string text = string.Empty;
            if (LocalizationManager.TryGetTermTranslation(string.Format("{0}_Title", name), out text))
                return text;
            return title;
        }
    }

    public string Description
    {
        get
        {
            string text = string.Empty;
            if (LocalizationManager.TryGetTermTranslation(string.Format("{0}_Description", name), out text))
                return text;
            return description;
        }
    }
}
