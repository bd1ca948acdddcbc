/// <summary>
/// Ball colors. The host scene gives special balls NOColor and all other balls AnyColor.
/// </summary>
public enum BallColor
{
    AnyColor,
    NOColor,
    Red,
    Yellow,
    Green,
    Blue,
    Purple,
    Brown,
    White,
    GreyForCrop
}
