/*
 * A Europe ball activates only itself and recolors each ball it reaches, using the flag colors for
 * its own color and that ball's position; a ball is left alone when the lookup gives NOColor. It
 * reaches every ball except AnyColor and NOColor ones, scores a flat score, and grows its
 * activation delay on each read as the crop ball does.
 */
using UnityEngine;

public class BallEurope : Ball
{
    private int activationCount = 0;
    public CountryFlagConfigs flagColors;

    public float addActivationDelay = 0.005f;
    
    private BallColor effectColor;

	public override float ActivationDelay
	{
		get
		{
            activationCount++;
            return base.ActivationDelay + addActivationDelay * activationCount;
		}
	}

    public override bool CheckEmission(Ball ball)
    {
        // Europe Ball ignores AnyColor balls
        return ball.ballColor != BallColor.AnyColor 
            && ball.ballColor != BallColor.NOColor;
    }

    public override GameObject destroyEffect
    {
        get
        {
            return Resources.Load("Effects/" + ballType.ToString() + "/Destroy/" + effectColor.ToString(), typeof(GameObject)) as GameObject;
        }
    }

    public override void ActivateEmissionBall(Ball ball)
    {
        if(ball == this)
        {
            ball.Activate();
        }
    }

    public override void PerformEmissionBall(Ball ball, int emissionNum, int comboNum, int scoreMultiplier)
    {
        if(ball == this)
        {
            Bang(emissionNum, comboNum, scoreMultiplier);
        }
        else
        {
            BallColor color = flagColors.GetBallColor(this.ballColor, ball.GoTransform.position);
            if (color != BallColor.NOColor)
            {
                ball.SetColor(color);
            }
        }
    }

    public override int GetScoreWithComboNum(int comboNum)
    {
        return isActivated ? score : 0;
    }

    public override void SetColor(BallColor color) 
    {
        // The color can be set only while it is still NOColor, and that first color is also kept
        // in effectColor to pick the destroy effect.
        if (ballColor == BallColor.NOColor)
        {
            effectColor = color;
            base.SetColor(color); 
        }
        // no color changes permitted
    }
}
