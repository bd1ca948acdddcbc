/// <summary>
/// One ball handled by a combo and the score it added (0 for balls that were only recoloured or
/// replaced).
/// </summary>
public class ComboItem
{
    public Ball ball;
    public int score;

    public ComboItem(Ball ball, int score)
    {
        this.ball = ball;
        this.score = score;
    }
}
