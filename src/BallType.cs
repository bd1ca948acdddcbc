/// <summary>
/// Kinds of ball. The host builds one prefab and one set of effects for each kind.
/// </summary>
public enum BallType
{
    Default,
    Normal,
    Bomb,
    Crop,
    Dislike,
    Europe,
    ChristmasLight,
    StoneLight,
    StoneMedium,
    StoneHard,
    StepsBonus
}
