/*
 * A bomb ball that chains to every ball except Europe balls, scores a flat score with no combo
 * factor, ignores color changes, and loads its replace effect from
 * Effects/<ballType>/Replace/<ballColor>.
 */
using UnityEngine;

public class BallBomb : Ball
{
    public override GameObject replaceEffect
    {
        get
        {
            return Resources.Load("Effects/" + ballType.ToString() + "/Replace/" + ballColor.ToString(), typeof(GameObject)) as GameObject;
        }
    }

    public override bool CheckEmission(Ball ball)
    {
        // Bomb can activate all elements except Europe balls
        return ball.ballType != BallType.Europe;
    }

    public override int GetScoreWithComboNum(int comboNum)
    {
        return isActivated ? score : 0;
    }

    public override void SetColor(BallColor color)
    {
        // no color changes permitted
    }
}
